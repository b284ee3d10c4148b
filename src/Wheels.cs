/*
 * Holds a vehicle's wheel upgrade as an asset. Init derives grip, deceleration and the next
 * upgrade cost from the saved level. IncreaseLevel pays, saves the raised level and reruns Init.
 * TrackLogic scales tire friction by grip.
 */
using UnityEngine;

public class Wheels : ScriptableObject 
{
	public int initialCost;
	public int costArithInc;
	public float costGeoInc;
	[HideInInspector] public int cost;
	public int level;
	public int maxLevel;
	public float initialGrip;
	public float gripArithInc;
	public float gripGeoInc;
	public float initialDeceleration;
	public float decelerationArithInc;
	public float decelerationGeoInc;
	[HideInInspector] public float grip;
	[HideInInspector] public float deceleration;
	public float maxBarSize;
	
	public void Init(string displayName)
	{
		level = GameSerializer.LoadComponent(displayName + "Wheels");
		grip = initialGrip + ((level - 1) * gripArithInc * (1 + gripGeoInc * (level - 1)));
		// Deceleration falls as the level rises: initial 10, arith 3, geo 0.5 at level 3 gives 10
		// - 2*3*2 = -2, which the clamp below turns into 0.
		deceleration = initialDeceleration - ((level - 1) * decelerationArithInc * (1 + decelerationGeoInc * (level - 1)));
		cost = (int)(initialCost + ((level - 1) * costArithInc * (1 + costGeoInc * (level - 1))));

		// The clamp keeps deceleration from going negative at high levels.
		if(deceleration < 0)
		{
			deceleration = 0;
		}
	}

	public void IncreaseLevel(string displayName)
	{
		if(level < maxLevel && GameGlobals.coins >= cost)
		{
			level += 1;
			// The save must come before Init, which reads the level back from storage.
			GameSerializer.SaveComponent(displayName + "Wheels", level);
			GameGlobals.coins -= cost;
			GameSerializer.SaveGlobals();
			Init(displayName);
		}
	}
}
