/*
 * Holds a vehicle's transmission upgrade as an asset. Init derives performance, top speed and the
 * next upgrade cost from the saved level. IncreaseLevel pays, saves the raised level and reruns
 * Init.
 */
using UnityEngine;

public class Transmission : ScriptableObject
{
	public int initialCost;
	public int costArithInc;
	public float costGeoInc;
	[HideInInspector] public int cost;
	public int level;
	public int maxLevel;
	public float initialPerformance;
	public float initialMaxSpeed;
	public float maxSpeedArithInc;
	public float maxSpeedGeoInc;
	[HideInInspector] public float performance;
	[HideInInspector]public float maxSpeed;
	public float maxBarSize;

	public void Init(string displayName)
	{
		level = GameSerializer.LoadComponent(displayName + "Transmission");
		// Performance rises linearly from initialPerformance at level 1 to 100 at maxLevel. With
		// initial 40 and maxLevel 4 each step adds 20, so level 3 gives 80. Mathf.Max avoids
		// dividing by zero when maxLevel is 1.
		performance = initialPerformance + ((level - 1)*((100-initialPerformance)/Mathf.Max(maxLevel-1, 1)));
		maxSpeed = initialMaxSpeed + ((level - 1) * maxSpeedArithInc * (1 + maxSpeedGeoInc * (level - 1)));
		cost = (int)(initialCost + ((level - 1) * costArithInc * (1 + costGeoInc * (level - 1))));
	}

	public void IncreaseLevel(string displayName)
	{
		// The check uses the current level's cost, and the same value is deducted below.
		if(level < maxLevel && GameGlobals.coins >= cost)
		{
			level += 1;
			// The save must come before Init, which reloads the level from storage.
			GameSerializer.SaveComponent(displayName + "Transmission", level);
			GameGlobals.coins -= cost;
			GameSerializer.SaveGlobals();
			Init(displayName);
		}
	}
}
