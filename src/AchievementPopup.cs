/*
 * Shows one achievement at a time in a popup and queues any that arrive while one is on screen.
 * Awake puts this instance in the static AchievementBase.Popup slot, and OnDestroy clears it. Show
 * either fills the icon and texts and starts PopupRoutine, or queues the achievement. PopupRoutine
 * plays the in clip, holds, plays the out clip, then passes the next queued achievement back to
 * Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SimpleAnimatorController))]
public class AchievementPopup : MonoBehaviour {
    public Image iconImage;
    public Text nameText;
    public Text descriptionText;
    public float popupDuration = 5f;

    SimpleAnimatorController animatorController;
    Queue<AchievementBase> achievementQueue;
    bool itIsPopping;

    void Awake() {
        animatorController = GetComponent<SimpleAnimatorController>();

        // Only the first popup to wake takes the static slot; any later one logs an error and
        // stays unregistered.
        if (AchievementBase.Popup == null) {
            AchievementBase.Popup = this;
        }
        else {
            Debug.LogError("Multiple achievement popups in the scene!");
        }
    }

    void OnDestroy() {
        if (AchievementBase.Popup == this) {
            AchievementBase.Popup = null;
        }
    }

    public void Show(AchievementBase achievement) {
        // While itIsPopping is set, the UI fields belong to the achievement on screen, so new ones
        // wait in a queue that is created on first use.
        if (itIsPopping) {
            if (achievementQueue == null) {
                achievementQueue = new Queue<AchievementBase>();
            }

            achievementQueue.Enqueue(achievement);
        }
        else {
            iconImage.sprite = achievement.Icon;
            nameText.text = achievement.Name;
            descriptionText.text = achievement.Description;

            StartCoroutine(PopupRoutine());
        }
    }

    System.Collections.IEnumerator PopupRoutine() {
        itIsPopping = true;

        // The length of the playing clip sets the wait, so the popupDuration hold starts only
        // after the in animation has finished.
        animatorController.Play("achievement_in", 0, float.NegativeInfinity);
        yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);
        yield return new WaitForSeconds(popupDuration);

        animatorController.Play("achievement_out", 0, float.NegativeInfinity);
        yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);

        // Cleared before dequeuing so that the Show call below displays the next achievement
        // instead of queuing it again.
        itIsPopping = false;

        if (achievementQueue != null && achievementQueue.Count > 0) {
            Show(achievementQueue.Dequeue());
        }
    }
}
