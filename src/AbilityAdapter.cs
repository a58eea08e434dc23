using System;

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
    public ClimbAbilityAdapter()
    {

    }
}
