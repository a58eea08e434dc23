using System;
using UnityEngine;

/// <summary>
/// Marked Serializable so its settings can be stored and edited with the ability.
/// </summary>
[Serializable]
public class AbilityAdapater 
{
    public bool useAdapter = false;
	public AbilityAdapater()
	{
		
	}
}

[Serializable]
public class ClimbAbilityAdapter : AbilityAdapater
{
    // Per-character hang offset; only its y replaces the climb ability's.
    public Vector3 hangOffset;

    public ClimbAbilityAdapter()
    {

    }
}
