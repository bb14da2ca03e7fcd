/*
 * Settings row that steps an integer setting between minValue and maxValue and shows it as label
 * followed by the value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Utility.Setting
{
    [RequireComponent(typeof(Selectable))]
    public class RangeSetting : SettingBehaviourBase
    {
        public int minValue;
        public int maxValue;
        public string label;

        private Selectable selectorButton;
        private Text selectorTitle;

        private int currentValue;

        protected override void Start()
        {
            base.Start();
            currentValue = setting.GetValueAsInt();
            selectorButton = gameObject.GetComponent<Selectable>();
            // Expects a child named "Text" that holds a Text component.
            selectorTitle = gameObject.transform.Find("Text").GetComponent<Text>();

            selectorTitle.text = label + currentValue;
        }

        public override void Increment()
        {
            // The value is clamped at the ends, e.g. with maxValue 10 a value of 10 stays 10, but
            // the setting is still written and the text refreshed.
            currentValue = Mathf.Min(maxValue, currentValue + 1);
            StartCoroutine(UpdateSetting());
        }

        public override void Decrement()
        {
            currentValue = Mathf.Max(minValue, currentValue - 1);
            StartCoroutine(UpdateSetting());
        }

        private IEnumerator UpdateSetting()
        {
            selectorTitle.text = label + currentValue;
            setting.SetValue(currentValue);
            // The button is selected again one frame after the change.
            yield return null;
            selectorButton.Select();
        }
    }
}
