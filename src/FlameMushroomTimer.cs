/*
 * Destroys its GameObject once the child animator's first layer has played its current state
 * through once.
 */
using UnityEngine;

public class FlameMushroomTimer : MonoBehaviour
{
    private Animator animator;

    private void Awake()
    {
        this.animator = GetComponentInChildren<Animator>();
    }

    private void Update()
    {
        if (this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            Destroy(gameObject);
        }
    }
}
