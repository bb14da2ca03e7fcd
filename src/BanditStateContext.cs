/*
 * State machine component for Bandit; Bandit requires it on its object.
 */
using UnityEngine;

public class BanditStateContext : StateContext<Bandit> { }
