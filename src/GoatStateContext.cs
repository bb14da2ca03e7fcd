/*
 * Specialises the generic StateContext for Goat without adding any members.
 */
using UnityEngine;

public class GoatStateContext : StateContext<Goat>
{
    public GoatStateContext()
    {
    }
}
