/*
 * Shakes the object by setting its local position each LateUpdate to a random point in the unit
 * sphere, scaled by the intensity gathered that frame and capped at shakeClamp, and then zeroes
 * that total. Each Shake call runs its own coroutine that adds to the total every frame, so
 * overlapping shakes add up.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
	public float shakeClamp;
	public float defaultIntensity;
	public float defaultDissipationTime;
	
	private float shakeIntensity = 0;
	
	private void Update()
	{
		
	}
	
	private void LateUpdate()
	{
		transform.localPosition = Random.insideUnitSphere * Mathf.Min(shakeClamp, shakeIntensity);
		shakeIntensity = 0;
	}
	
	public void Shake()
	{
		Shake(defaultIntensity, defaultDissipationTime);
	}
	
	public void Shake(float intensity)
	{
		Shake(intensity, defaultDissipationTime);
	}
	
	public void Shake(float intensity, float dissipation_time, float dissipation_delay = 0)
	{
		StartCoroutine(ShakeRoutine(intensity, dissipation_time, dissipation_delay));
	}
	
	private IEnumerator ShakeRoutine(float intensity, float dissipation_time, float dissipation_delay)
	{
		while (dissipation_delay > 0) {
			// During the delay the intensity is raised to at least this value rather than added
			// to.
			if (shakeIntensity < intensity) {
				shakeIntensity = intensity;
			}

			yield return null;
			dissipation_delay -= Time.deltaTime;
		}

		float shake_time = 0;
		while (shake_time < dissipation_time) {
			// Fades linearly to zero: intensity 2 over 0.5 s adds 2 in the first frame and 1 at
			// 0.25 s.
			shakeIntensity += Mathf.Lerp(intensity, 0, shake_time / dissipation_time);

			yield return null;
			shake_time += Time.deltaTime;
		}
	}
}
