/*
 * Runs a boss conversation as coroutines. StartDialogue shows the box, freezes the player and
 * picks which side speaks first. PlayDialogue walks the lines and WriteText types each one out,
 * while Update turns submit presses into flags that those coroutines poll. Sides alternate each
 * line, and the portrait, text field and continue button of one side always switch together.
 * thisBoss and dialogueStartingCharacter must be set before StartDialogue; after the last line the
 * box hides and the object destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using Utility.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BossDialogue : MonoBehaviour
{
	/// <summary>
	/// GetPortraitSprite maps BOMBSLINGER to bossFaces slot 7 and the others to slots 0–6 in their
	/// order here, so bossFaces needs eight sprites.
	/// </summary>
	public enum CHARACTER { BOMBSLINGER, RANCHER, ELSKULLO, BIGBERTHA, GUNSLINGER, EVILGOAT, GOLDDIGGER, SHAMAN }

	/// <summary>
	/// Index 0 pairs with textField1 and continueButton1. Index 1 pairs with textField2 and
	/// continueButton2 and gets the boss face.
	/// </summary>
	public List<Image> portraitContainers;
	public List<Sprite> bossFaces;

	public GameObject UIContainer;

	public GameObject continueButton1;
	public GameObject continueButton2;

	private GameObject activeContinueButton;
	private GameObject passiveContinueButton;

	List<string> dialogue;

	public Text textField1;
	public Text textField2;

	private Text activeTextField;
	private Text passiveTextField;

	/// <summary>
	/// The first submit press on a line sets this, so WriteText shows the rest of the line at once.
	/// </summary>
	bool completeTextLine;

	/// <summary>
	/// Set once a line is fully shown; only after that does a submit press set skipToNextLine.
	/// </summary>
	bool lineCompleted;

	bool skipToNextLine;

	bool dialogueFinished;

	InControl.InControlInputModule inputModule;

	[HideInInspector]
	public CHARACTER dialogueStartingCharacter;

	[HideInInspector]
	public CHARACTER thisBoss;

	Player Player;

	void Awake()
	{
		UIContainer.SetActive(false);

		continueButton1.SetActive(false);
		continueButton2.SetActive(false);

		textField1.text = string.Empty;
		textField2.text = string.Empty;

		textField1.gameObject.SetActive(true);
		textField2.gameObject.SetActive(true);

		completeTextLine = false;
		skipToNextLine = false;
		lineCompleted = false;
		dialogueFinished = false;
	}

	public IEnumerator StartDialogue(Player player, int boss_id, List<string> dialogue_text)
	{
		UIContainer.SetActive(true);

		player.DisableMovement(Player.InputFlags.All, false);

		Player = player;
		dialogue = dialogue_text;
		portraitContainers[1].sprite = GetPortraitSprite(thisBoss);

		// BOMBSLINGER opens on side 0; any other starting character opens on side 1.
		if (dialogueStartingCharacter == CHARACTER.BOMBSLINGER)
		{
			ChooseCharacter(0);
		}
		else
		{
			ChooseCharacter(1);
		}

		// Needs at least one line. WriteText then retypes this first line from its first
		// character.
		activeTextField.text = dialogue[0];

		yield return StartCoroutine(PlayDialogue(player));

		Player.enabled = true;
		Player.ReactivateMovement(Player.InputFlags.All);
	}

	private Sprite GetPortraitSprite(CHARACTER character)
	{
		switch(character)
		{
			case CHARACTER.RANCHER:
				return bossFaces[0];
			case CHARACTER.ELSKULLO:
				return bossFaces[1];
			case CHARACTER.BIGBERTHA:
				return bossFaces[2];
			case CHARACTER.GUNSLINGER:
				return bossFaces[3];
			case CHARACTER.EVILGOAT:
				return bossFaces[4];
			case CHARACTER.GOLDDIGGER:
				return bossFaces[5];
			case CHARACTER.SHAMAN:
				return bossFaces[6];
			case CHARACTER.BOMBSLINGER:
				return bossFaces[7];
			default:
				return bossFaces[7];
		}
	}

	/// <summary>
	/// Exactly one container is active, so toggling every one of them swaps the speaker.
	/// </summary>
	private void SwitchPortrait()
	{
		for (int i = 0; i < portraitContainers.Count; i++)
		{
			if(!portraitContainers[i].gameObject.activeSelf)
			{
				portraitContainers[i].gameObject.SetActive(true);
			}
			else
			{
				portraitContainers[i].gameObject.SetActive(false);
			}
		}
	}

	private void ChooseCharacter(int index)
	{
		for (int i = 0; i < portraitContainers.Count; i++)
		{
			portraitContainers[i].gameObject.SetActive(index == i);
		}

		if (index == 0)
		{
			activeTextField = textField1;
			passiveTextField = textField2;

			activeContinueButton = continueButton1;
			passiveContinueButton = continueButton2;
		}
		else
		{
			activeTextField = textField2;
			passiveTextField = textField1;

			activeContinueButton = continueButton2;
			passiveContinueButton = continueButton1;
		}

		passiveContinueButton.SetActive(false);
	}

	private IEnumerator PlayDialogue(Player player)
	{
		for (int i = 0; i < dialogue.Count; ++i)
		{
			yield return StartCoroutine(WriteText(dialogue[i], 0.08f, activeTextField));

			while (!skipToNextLine)
			{
				yield return null;
			}

			// The flags are reset before the next WriteText, because a leftover completeTextLine
			// would show the next line instantly. The field just left becomes passive and is
			// cleared.
			if (i < dialogue.Count -1)
			{
				activeContinueButton.SetActive(false);
				SwitchPortrait();
				skipToNextLine = false;
				lineCompleted = false;
				completeTextLine = false;

				if (activeTextField == textField1)
				{
					activeTextField = textField2;
					passiveTextField = textField1;
				}
				else
				{
					activeTextField = textField1;
					passiveTextField = textField2;
				}

				passiveTextField.text = string.Empty;

				if(activeContinueButton == continueButton1)
				{
					activeContinueButton = continueButton2;
					passiveContinueButton = continueButton1;
				}
				else
				{
					activeContinueButton = continueButton1;
					passiveContinueButton = continueButton2;
				}

				passiveContinueButton.SetActive(false);
			}
		}

		dialogueFinished = true;

		// The last line stays up for half a second, then the box stays hidden for half a second
		// before the object is destroyed.
		yield return new WaitForSeconds(0.5f);

		UIContainer.SetActive(false);

		yield return new WaitForSeconds(0.5f);

		Destroy(gameObject);
	}

	void Update()
	{
		if (inputModule == null && EventSystem.current != null)
		{
			inputModule = EventSystem.current.GetComponent<InControl.InControlInputModule>();
		}

		// Keeps the player disabled on every frame until the last line is done.
		if (Player.enabled && !dialogueFinished)
		{
			Player.DisableMovement(Player.InputFlags.All, false);
			Player.enabled = false;
		}

		// Example: a press while a line is typing sets completeTextLine, so the line completes. A
		// press after the line is shown sets skipToNextLine, so the dialogue advances.
		if (inputModule.SubmitAction.WasPressed)
		{
			//if current line isn't completed...
			if(!completeTextLine)
			{
				//...set it to complete...
				completeTextLine = true;
			}
			//...if it is completed...
			if(lineCompleted)
			{
				//...go to next line
				skipToNextLine = true;
			}
		}
	}

	/// <summary>
	/// Reveals one character per interval; spaces get no sound and no delay. At 0.08 s, "Hi there"
	/// takes seven steps, about 0.56 s. The completeTextLine check comes after the sound, so one
	/// more blip plays before the full line appears.
	/// </summary>
	private IEnumerator WriteText(string text, float interval, Text target)
	{
		// buffer interval
		float original_interval = interval;
		// for loop with SubString
		for (int i = 0; i < text.Length; i++)
		{
			// increase substring
			target.text = text.Substring(0, i + 1);

			// if spaces are encountered, skip them
			if (text[i] == ' ') { continue; }

			// SFX
			AudioManager.Instance.Play(AudioTrigger.BOSSDIALOG_TEXT);

			// when completeTextLine, complete text and break
			if (completeTextLine)
			{
				target.text = text;
				break;
			}
			// yield until next
			yield return new WaitForSeconds(interval);
		}
		
		//set Continue Button active
		lineCompleted = true;
		activeContinueButton.SetActive(true);

		interval = original_interval;
	}
}
