/*
 * Star icon shown either as an empty slot or as an earned star; Award plays the award clip, waits
 * for its length, hides the slot and starts the rotate clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleStar : MonoBehaviour
{
  public Image slot;
  public Image star;

  public SimpleAnimatorController starAnimator;

  public bool ItIsAwarded { get; private set; }

  public void Initialize(bool it_is_awarded)
  {
    ItIsAwarded = it_is_awarded;

    if (slot != null)
      slot.gameObject.SetActive(it_is_awarded == false);

    star.gameObject.SetActive(it_is_awarded == true);
  }

  public IEnumerator Award(int count)
  {
    ItIsAwarded = true;
    star.gameObject.SetActive(true);

    starAnimator.Play("sheriff_star_award", 0, float.NegativeInfinity);
    float award_duration = starAnimator.CurrentAnimationClip.length;

    yield return new WaitForSeconds(award_duration);

    if (slot != null)
      slot.gameObject.SetActive(false);

    AnimationClip rotate_clip;
    if (starAnimator.TryGetAnimationClip("sheriff_star_rotate_2", out rotate_clip) == true)
      starAnimator.Play("sheriff_star_rotate_2", 0, count * (award_duration / rotate_clip.length));
    else
      starAnimator.Play("sheriff_star_rotate_2", 0, float.NegativeInfinity);
  }
}
