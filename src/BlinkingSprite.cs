/*
 * Flashes a UI Image: each time the countdown from timeToBlink runs out, Update flips its alpha
 * between 0 and 1, keeping the RGB that Start read.
 */
using UnityEngine;

public class BlinkingSprite : MonoBehaviour
{
	private float currentTime;
	UnityEngine.UI.Image mySprite;
	public float timeToBlink;

	public Color myColor;

	// Use this for initialization
	void Start()
	{
		mySprite = GetComponent<UnityEngine.UI.Image>();
		myColor = mySprite.color;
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
			// Any alpha other than exactly 0 counts as visible.
			if (mySprite.color.a == 0)
			{
				myColor.a = 1;
			}
			else
			{
				myColor.a = 0;
			}
			mySprite.color = myColor;
			currentTime = timeToBlink;
		}
	}
}
