/*
 * Fades the overlay image's alpha as a coroutine, one step per frame, over the given duration.
 */
using UnityEngine;
using System.Collections;

public class DeathMatchUIManager : MonoBehaviour {
	

	public UnityEngine.UI.Image overlay;

	public GameObject gameOverPanel;

	public IEnumerator Fade (float fade_duration, float endAlpha) 
	{
		float time = 0f;
		Color color = overlay.color;
		color.a = Mathf.Abs(color.a - endAlpha);

		while (time < fade_duration) {
			
			time += Time.deltaTime;
			// Alpha is |t/d − endAlpha|: with endAlpha 0 it rises from 0 toward 1, and with
			// endAlpha 1 it falls from 1 toward 0.
			color.a = Mathf.Abs(time/fade_duration - endAlpha);

			overlay.color = color;

			yield return null;
		}
	}
}
