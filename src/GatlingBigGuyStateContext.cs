/*
 * Specialises the generic StateContext for GatlingBigGuy without adding any members.
 */
using UnityEngine;

public class GatlingBigGuyStateContext : StateContext<GatlingBigGuy>
{
    public GatlingBigGuyStateContext()
    {
    }
}
