/*
 * Pressing C toggles the first child camera between orthographic and perspective, and each switch
 * into perspective sets a 30-degree field of view.
 */
using UnityEngine;

public class CameraPerspective : MonoBehaviour
{
	private Camera myCam;

	private void Start()
	{
		myCam = GetComponentInChildren<Camera>();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.C))
			if (myCam.orthographic) {
				myCam.orthographic = false;
				myCam.fieldOfView = 30;
			} else {
				myCam.orthographic = true;
			}
	}
}
