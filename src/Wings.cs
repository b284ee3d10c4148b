/*
 * Holds a vehicle's wing upgrade as an asset. Init derives glide rest angle, glide top speed,
 * aerodynamics and the next upgrade cost from the saved level. IncreaseLevel pays, saves the
 * raised level and reruns Init.
 */
using UnityEngine;

public class Wings : ScriptableObject 
{
	public int initialCost;
	public int costArithInc;
	public float costGeoInc;
	[HideInInspector] public int cost;
	public int level;
	public int maxLevel;
	public float initialGlideRelaxAngle;
	public float glideRestAngleArithInc;
	public float glideRestAngleGeoInc;
	public float initialGlideMaxSpeed;
	public float glideMaxSpeedArithInc;
	public float glideMaxSpeedGeoInc;
	public float initialAeroDynamics;
	public float aerodynamicsArithInc;
	public float aerodynamicsGeoInc;
	[HideInInspector] public float glideRestAngle;
	[HideInInspector] public float glideMaxSpeed;
	[HideInInspector] public float aerodynamics;
	public float maxBarSize;

	public void Init(string displayName)
	{
		level = GameSerializer.LoadComponent(displayName + "Wings");
		// The rest angle starts from initialGlideRelaxAngle and falls as the level rises: 30,
		// arith 4, geo 0.25 at level 3 gives 30 - 2*4*1.5 = 18. Unlike Wheels there is no clamp,
		// so the angle can go below zero.
		glideRestAngle = initialGlideRelaxAngle - ((level - 1) * glideRestAngleArithInc * (1 + glideRestAngleGeoInc * (level - 1)));
		glideMaxSpeed = initialGlideMaxSpeed + ((level - 1) * glideMaxSpeedArithInc * (1 + glideMaxSpeedGeoInc * (level - 1)));
		// Aerodynamics and glide top speed both grow: initial 1, arith 0.5, geo 0 at level 3 gives
		// 2.
		aerodynamics = initialAeroDynamics + ((level - 1) * aerodynamicsArithInc * (1 + aerodynamicsGeoInc * (level - 1)));
		cost = (int)(initialCost + ((level - 1) * costArithInc * (1 + costGeoInc * (level - 1))));
	}

	public void IncreaseLevel(string displayName)
	{
		if(level < maxLevel && GameGlobals.coins >= cost)
		{
			level += 1;
			// The level is saved before Init reloads it.
			GameSerializer.SaveComponent(displayName + "Wings", level);
			GameGlobals.coins -= cost;
			GameSerializer.SaveGlobals();
			Init(displayName);
		}
	}
}
