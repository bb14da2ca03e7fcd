/*
 * Specialises the generic StateContext for EvilGoat without adding any members.
 */
using UnityEngine;

public class EvilGoatStateContext : StateContext<EvilGoat>
{ 
    public EvilGoatStateContext()
    {

    }
}
