/*
 * Holds one vehicle's battery upgrade as an asset. Init loads the saved level and derives capacity
 * and the next upgrade cost from it. IncreaseLevel spends coins, saves the new level, then calls
 * Init again to recompute both.
 */
using UnityEngine;

public class Battery : ScriptableObject 
{
	public int initialCost;
	public int costArithInc;
	public float costGeoInc;
	[HideInInspector] public int cost;
	public int level;
	public int maxLevel;
	public float initialCapacity;
	public float capacityArithInc;
	public float capacityGeoInc;
	[HideInInspector]public float capacity;
	public float maxBarSize;

	public void Init(string displayName)
	{
		level = GameSerializer.LoadComponent(displayName + "Battery");
		// Level 1 gives initialCapacity, and each later level adds capacityArithInc scaled by
		// capacityGeoInc: initial 10, arith 5, geo 0.1 at level 3 gives 10 + 2*5*1.2 = 22.
		capacity = initialCapacity + ((level - 1) * capacityArithInc * (1 + capacityGeoInc * (level - 1)));
		cost = (int)(initialCost + ((level - 1) * costArithInc * (1 + costGeoInc * (level - 1))));
	}

	public void IncreaseLevel(string displayName)
	{
		if(level < maxLevel && GameGlobals.coins >= cost)
		{
			level += 1;
			// The level is saved before Init runs because Init reloads it from GameSerializer
			// rather than using the field.
			GameSerializer.SaveComponent(displayName + "Battery", level);
			GameGlobals.coins -= cost;
			GameSerializer.SaveGlobals();
			Init(displayName);
		}
	}
}
