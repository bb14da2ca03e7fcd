/*
 * Plays a 2D intro. StartIntro shows a skip prompt after one second and scrolls the background
 * into place, then the character slides down and a closeup animation plays. A shared speed factor
 * scales every coroutine step and the animator. Pressing submit or calling Skip while the prompt
 * is visible therefore runs the rest ten times faster instead of cutting it. The prompt's
 * visibility also gates the horse sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using InControl;
using Utility.Audio;

[RequireComponent(typeof(RectTransform))]
public class IntroAnimation : MonoBehaviour {

	public RectTransform background;
	public RectTransform character;
	public GameObject skipIntroUI;
	

	/// <summary>
	/// Time multiplier for both coroutines: 1 normally, 10 once skipped.
	/// </summary>
	private float speed;
	private SimpleAnimatorController animatorController;
	private InControlInputModule inputModule;

	
	// Use this for initialization
	void Start () {
		this.speed = 1.0f;
		animatorController = GetComponent<SimpleAnimatorController>();
		AudioManager.Instance.Initialize(null);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(this.skipIntroUI.activeSelf && this.inputModule != null && this.inputModule.SubmitAction.WasPressed == true)
		{
			this.speed = 10.0f;
			this.animatorController.Speed = 10.0f;
			this.skipIntroUI.SetActive(false);
		}
	}

	public void StartIntro()
	{
		StartCoroutine(ActivateSkipUI(1.0f));
		StartCoroutine(ScrollBackground(5.0f));
		this.inputModule = EventSystem.current.GetComponent<InControlInputModule>();
	}


	public void Skip()
	{
		if(this.skipIntroUI.activeSelf)
		{
			this.speed = 10.0f;
			this.animatorController.Speed = 10.0f;
			this.skipIntroUI.SetActive(false);
		}
	}
	
	private IEnumerator ActivateSkipUI(float duration)
	{
		yield return new WaitForSeconds(duration);
		this.skipIntroUI.SetActive(true);
	}
	
	private IEnumerator ScrollBackground(float duration)
	{
		this.background.anchorMin = new Vector2(0, 0);
		this.background.anchorMax = new Vector2(1, 0);
		this.background.pivot = new Vector2((float)0.5, 0);

		float time = 0.0f;
		Vector2 anchored_position = this.background.anchoredPosition;
		// With bottom anchors and a bottom pivot, this offset puts the image's top at the screen's
		// top. A 1080-high screen and a 3000-high background give -1920, which lerps to 0 so the
		// view ends on the image's bottom edge.
		float position_y =  (Screen.height - this.background.sizeDelta.y);


		while(time < duration)
		{
			anchored_position.y = Mathf.Lerp(position_y, 0.0f, (time/duration));
			this.background.anchoredPosition = anchored_position;
			yield return null;
			// Time advances after the frame's yield and is scaled by speed, so at speed 10 the
			// five-unit scroll takes half a second.
			time += Time.deltaTime * this.speed;
		}
		
		// The loop exits before t reaches 1, so the position is snapped to its end value.
		anchored_position.y = 0.0f;
		this.background.anchoredPosition = anchored_position;
		// Chaining here keeps the character hidden until the scroll has finished.
		StartCoroutine(MoveCharacter(5.0f));
	}

	private IEnumerator MoveCharacter(float duration)
	{	
		this.character.gameObject.SetActive(true);
		float time = 0.0f;
		// Integer division: a 1081-high screen starts the character at 540.
		float position_y = Screen.height/2;

		Vector2 anchored_position = this.character.anchoredPosition;
		while(time < duration)
		{
			anchored_position.y = Mathf.Lerp(position_y, 0.0f, (time/duration));
			this.character.anchoredPosition = anchored_position;
			yield return null;
			time += Time.deltaTime * this.speed;
		}
		
		anchored_position.y = 0.0f;
		this.character.anchoredPosition = anchored_position;
		animatorController.Play("closeup", 0, float.NegativeInfinity);
	}

	public void PlayEagleSFX()
	{
		AudioManager.Instance.Play(AudioTrigger.MISC_EAGLE);
	}

	public void PlayHorseSFX()
	{
		// Plays only while the prompt is visible, so neither before it appears nor after a skip.
		if(this.skipIntroUI.activeSelf)
		{
			AudioManager.Instance.Play(AudioTrigger.MISC_HORSE);
		}
	}
	
	public void StartGame()
	{
		SceneManager.LoadScene("IntermissionScreen");
	}
}
