/*
 * Specialises the generic StateContext for EnemyStub without adding any members.
 */
using UnityEngine;

public class EnemyStubStateContext : StateContext<EnemyStub>
{
    public EnemyStubStateContext()
    {
    }
}
