using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Screen fade between rooms: fadeIn clears the screen from black as a room starts, fadeOut
/// darkens it while the next room loads. The fade amount (0 clear, 1 black) goes to the
/// down-sampling material's "_Fade". OnFadeCompleted is raised when either fade ends.
/// </summary>
public class DownSampleFade : MonoBehaviour
{
	public float duration = 1.0f;
	public Material material;
	public UnityEvent OnFadeCompleted = new UnityEvent();

	public bool IsFading { get; private set; }

	public void fadeIn()
	{
		StartFade(1.0f, 0.0f);
	}

	public void fadeOut()
	{
		StartFade(0.0f, 1.0f);
	}

	/// <summary>
	/// A new fade replaces one still running.
	/// </summary>
	private void StartFade(float from, float to)
	{
		StopAllCoroutines();
		this.IsFading = true;
		StartCoroutine(Fade(from, to));
	}

	private IEnumerator Fade(float from, float to)
	{
		for (float time = 0.0f; time < this.duration; time += Time.deltaTime)
		{
			SetFade(Mathf.Lerp(from, to, time / this.duration));
			yield return null;
		}
		SetFade(to);

		this.IsFading = false;
		this.OnFadeCompleted.Invoke();
	}

	private void SetFade(float fade)
	{
		if (this.material != null)
		{
			this.material.SetFloat("_Fade", fade);
		}
	}
}
