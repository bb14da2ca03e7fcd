/*
 * Flashes a UI Text every half second by switching the alpha of a cached copy of its starting
 * color between 0 and 1 and writing that copy back.
 */
using UnityEngine;

public class BlinkingText : MonoBehaviour
{
	UnityEngine.UI.Text myText;
	private Color textColor;
	private float currentTime;
	private float timeToBlink = 0.5f;

	// Use this for initialization
	void Start()
	{
		myText = GetComponent<UnityEngine.UI.Text>();
		textColor = myText.color;
		currentTime = timeToBlink;
	}

	// Update is called once per frame
	void Update()
	{
		if (currentTime > 0)
		{
			currentTime -= Time.deltaTime;
		}
		else
		{
			// Checks the cached copy, not the live text color.
			if (textColor.a == 0)
			{
				textColor.a = 1;
			}
			else
			{
				textColor.a = 0;
			}
			myText.color = textColor;
			currentTime = timeToBlink;
		}
	}
}
