/*
 * Specialises the generic StateContext for FirePatch without adding any members.
 */
using UnityEngine;

public class FirePatchStateContext : StateContext<FirePatch>
{
    public FirePatchStateContext()
    {
    }
}
