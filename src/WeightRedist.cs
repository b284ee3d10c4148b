/*
 * Holds a vehicle's weight-redistribution upgrade as an asset. Init derives balance, mass and the
 * next upgrade cost from the saved level. IncreaseLevel pays, saves the raised level and reruns
 * Init.
 */
using UnityEngine;

public class WeightRedist : ScriptableObject 
{
	public int initialCost;
	public int costArithInc;
	public float costGeoInc;
	[HideInInspector] public int cost;
	public int level;
	public int maxLevel;
	public float initialBalance;
	public float balanceArithInc;
	public float balanceGeoInc;
	public float initialMass;
	public float massArithInc;
	public float massGeoInc;
	[HideInInspector] public float balance;
	[HideInInspector] public float mass;
	public float maxBarSize;

	public void Init(string displayName)
	{
		level = GameSerializer.LoadComponent(displayName + "WeightRedist");
		balance = initialBalance + ((level - 1) * balanceArithInc * (1 + balanceGeoInc * (level - 1)));
		// Mass follows the same growth rule as balance: initial 50, arith 5, geo 0.2 at level 3
		// gives 50 + 2*5*1.4 = 64.
		mass = initialMass + ((level - 1) * massArithInc * (1 + massGeoInc * (level - 1)));
		cost = (int)(initialCost + ((level - 1) * costArithInc * (1 + costGeoInc * (level - 1))));
	}

	public void IncreaseLevel(string displayName)
	{
		if(level < maxLevel && GameGlobals.coins >= cost)
		{
			level += 1;
			// The level is saved first because Init reloads it from GameSerializer.
			GameSerializer.SaveComponent(displayName + "WeightRedist", level);
			GameGlobals.coins -= cost;
			GameSerializer.SaveGlobals();
			Init(displayName);
		}
	}
}
