/*
 * Shows a whole-second countdown on its Text, then "START", then fades the text out.
 * StartCountdown stops any running countdown before it starts a new one, so only one routine
 * writes the text. OnCountdownComplete fires when "START" appears, before the fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility.Audio;

[RequireComponent(typeof(Text))]
public class Countdown : MonoBehaviour
{
    public UnityEvent OnCountdownComplete { get; private set; }
    
    Text text;

    private void Awake()
    {
        this.text = this.GetComponent<Text>();
        this.text.text = string.Empty;
        this.OnCountdownComplete = new UnityEvent();
    }
    
    private void Update()
    {
        // Left Control plus C restarts a three-second countdown.
        if(Input.GetKey(KeyCode.LeftControl))
        {
            if(Input.GetKeyDown(KeyCode.C))
            {
                this.StopAllCoroutines();
                this.StartCountdown(3);
            }
        }
    }

    private void OnDestroy()
    {
        if(this.OnCountdownComplete != null)
        {
            this.OnCountdownComplete.RemoveAllListeners();
        }
    }

    public void StartCountdown(int count)
    {
        this.StopAllCoroutines();
        this.StartCoroutine(CountdownRoutine(count));
    }

    IEnumerator CountdownRoutine(float time)
    {
        int count = 0;
        while (time > 0.0f)
        {
            // The number shown is the time rounded up: from 3.0 down to just above 2.0 it shows
            // "3", and it shows "2" once the time reaches 2.0. The sound plays only when that
            // number changes.
            int new_count = Mathf.CeilToInt(time);
            if(new_count != count)
            {
                count = new_count;
                // Resets alpha to full, since the previous fade leaves it near zero.
                this.text.color = Color.white;
                this.text.text = count.ToString();

                AudioManager.Instance.Play(AudioTrigger.UI_COUNTDOWN);
            }

            yield return null;
            // Clamped at zero so the loop ends exactly when the time runs out; a count of 0 goes
            // straight to "START".
            time = Mathf.Max(0.0f, time - Time.deltaTime);
        }

        this.text.text = "START";

        AudioManager.Instance.Play(AudioTrigger.MISC_WHISTLE);
        if (this.OnCountdownComplete != null)
        {
            this.OnCountdownComplete.Invoke();
        }

        yield return new WaitForSeconds(1.0f);

        time = 1.0f;
        Color text_color = this.text.color;
        while (time > 0.0f)
        {
            // Alpha follows the remaining time, falling from 1 to 0 over one second.
            text_color.a = time;
            this.text.color = text_color;
            yield return null;
            time -= Time.deltaTime;
        }

        this.text.text = string.Empty;
    }
}
