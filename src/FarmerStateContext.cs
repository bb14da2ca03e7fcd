/*
 * Specialises the generic StateContext for Farmer without adding any members.
 */
using UnityEngine;

public class FarmerStateContext : StateContext<Farmer>
{
    public FarmerStateContext()
    {
        
    }
}
