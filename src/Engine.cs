/*
 * Holds one vehicle's engine upgrade as an asset. Init derives acceleration and the next upgrade
 * cost from the saved level. IncreaseLevel charges that cost, stores the raised level and reruns
 * Init.
 */
using UnityEngine;

public class Engine : ScriptableObject 
{
	public int initialCost;
	public int costArithInc;
	public float costGeoInc;
	[HideInInspector] public int cost;
	public int level;
	public int maxLevel;
	public float initialAcceleration;
	public float accelerationArithInc;
	public float accelerationGeoInc;
	[HideInInspector] public float acceleration;
	public float maxBarSize;

	public void Init(string displayName)
	{
		level = GameSerializer.LoadComponent(displayName + "Engine");
		acceleration = initialAcceleration + ((level - 1) * accelerationArithInc * (1 + accelerationGeoInc * (level - 1)));
		// The cost is truncated to int. With initialCost 100, costArithInc 50 and costGeoInc 0.5,
		// level 3 gives 100 + 2*50*2 = 300 for the next upgrade.
		cost = (int)(initialCost + ((level - 1) * costArithInc * (1 + costGeoInc * (level - 1))));
	}

	public void IncreaseLevel(string displayName)
	{
		if(level < maxLevel && GameGlobals.coins >= cost)
		{
			level += 1;
			GameSerializer.SaveComponent(displayName + "Engine", level);
			// The coins deducted are the cost of the level just left; Init then computes the price
			// of the following step.
			GameGlobals.coins -= cost;
			GameSerializer.SaveGlobals();
			Init(displayName);
		}
	}
}
