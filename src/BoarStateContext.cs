using UnityEngine;

/// <summary>
/// Holds nothing beyond what StateContext&lt;Boar&gt; provides.
/// </summary>
public class BoarStateContext : StateContext<Boar>
{
    public BoarStateContext()
    {
    }
}
