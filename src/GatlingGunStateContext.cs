/*
 * Specialises the generic StateContext for GatlingGun without adding any members.
 */
using UnityEngine;

public class GatlingGunStateContext : StateContext<GatlingGun>
{
    public GatlingGunStateContext()
    {

    }
}
