/*
 * Runs a 3D intro. Start loops an idle animation. StartIntro launches the day-night sequence and
 * the UI transition, and shows a skip prompt half a second later. A submit press while that prompt
 * is visible goes straight to the Loadout scene. Other public methods are hooks that set the
 * character pose, swap full-screen cut objects and play audio triggers.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using InControl;

public class Intro3DAnimation : MonoBehaviour {
	public SimpleAnimatorController uiAnimator;
	SimpleAnimatorController animator;
	public GameObject skipIntroUI;
	private InControlInputModule inputModule;
	public GameObject gibsonCharacter;
	public GameObject[] fullScreenCuts;
	public GameObject[] cloudColorAnimators;
	
	// Use this for initialization
	void Start () {
		this.animator = this.GetComponent<SimpleAnimatorController>();
		animator.Play("Intro3D_idle", 0, float.NegativeInfinity);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// inputModule stays null until StartIntro runs, so submit presses before then are ignored.
		if(this.skipIntroUI.activeSelf && this.inputModule != null && this.inputModule.SubmitAction.WasPressed == true)
		{
			this.skipIntroUI.SetActive(false);
			StartGame();
		}
	}
	
	public void StartIntro()
	{
		StartCoroutine(ActivateSkipUI(0.5f));
		this.inputModule = EventSystem.current.GetComponent<InControlInputModule>();
		animator.Play("Intro3D_daynightAnimation", 0, float.NegativeInfinity);
		uiAnimator.Play("Transition", 0, float.NegativeInfinity);
	}

	public void GibsonStand()
	{
		SimpleAnimatorController sac = gibsonCharacter.GetComponentInChildren<SimpleAnimatorController>();
		sac.Play("GibsonStanding", 0, float.NegativeInfinity);
	}

	/// <summary>
	/// Cuts are shown in index order: enabling cut 2 hides cut 1, while cut 0 hides nothing.
	/// </summary>
	public void EnableFullScreenCut(int i)
	{
		fullScreenCuts[i].SetActive(true);
		if(i != 0)
		{
			fullScreenCuts[i-1].SetActive(false);
		}
	}

	public void EnableCloudColorChange()
	{
	}
	
	public void Skip()
	{
		// Only hides the prompt; unlike the submit path in Update, it does not load the next
		// scene.
		if(this.skipIntroUI.activeSelf)
		{
			this.skipIntroUI.SetActive(false);
		}
	}
	
	
	private IEnumerator ActivateSkipUI(float duration)
	{
		yield return new WaitForSeconds(duration);
		this.skipIntroUI.SetActive(true);
	}

	public void PlayIntroSound(AudioTrigger trigger)
	{
		AudioManager.Instance.Play(trigger);
	}
	
	public void StartGame()
	{
		SceneManager.LoadScene("Loadout");
	}
}
