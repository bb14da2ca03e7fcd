/*
 * Shows one entry of modes as the label of a selectable UI element and keeps its index in the
 * inherited setting. Start loads the stored index, resets it to 0 if it is outside modes and saves
 * that back. Increment and Decrement wrap around at either end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Utility.Setting;

[RequireComponent(typeof(Selectable))]
public class StringSetting : SettingBehaviourBase {
	private Selectable modeSelector;
	private Text modeTitle;
	
	public string[] modes = new string[]{"Mode1", "Mode2", "Mode3", "Mode4"};
	private int currentMode;
	
	protected override void Start()
	{
		base.Start();
		
		modeSelector = gameObject.GetComponent<Selectable>();
		modeTitle = gameObject.transform.Find("Text").GetComponent<Text>();
		
		currentMode = setting.GetValueAsInt();
		
		if (currentMode < 0 || currentMode >= modes.Length)
		{
			currentMode = 0;
			setting.SetValue(currentMode);
		}
		
		modeTitle.text = modes[currentMode];
	}
	
	public override void Increment()
	{
		currentMode++;
		if (currentMode >= modes.Length)
		{
			currentMode = 0;
		}
		
		StartCoroutine(UpdateSetting());
	}
	
	public override void Decrement()
	{
		currentMode--;
		if (currentMode < 0)
		{
			currentMode = modes.Length-1;
		}
		
		StartCoroutine(UpdateSetting());
	}
	
	IEnumerator UpdateSetting()
	{
		modeTitle.text = modes[currentMode];
		setting.SetValue(currentMode);
		// Waits one frame before reselecting the control, so the selection happens after the label
		// and setting change.
		yield return null;
		modeSelector.Select();
	}
}
