using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBattleLastManStanding : MonoBehaviour
{
    public Image background;
    public Text lineText;
    public Text punksText;
    public Text winnerText;
    public UIBattleStar starLeft;
    public UIBattleStar starRight;
    public Button btnContinue;

    private void Awake()
    {
        this.lineText.gameObject.SetActive(false);
        this.punksText.gameObject.SetActive(false);
        this.background.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the background to the player's colour, types lineText, pauses 0.5 s, then shows
    /// punksText. Callers can yield on it to wait for the whole sequence.
    /// </summary>
    public IEnumerator Activate(Player last_man_standing)
    {
        this.gameObject.SetActive(true);

        yield return this.FadeInBackground(last_man_standing);

        this.lineText.gameObject.SetActive(true);
        yield return this.WriteText(this.lineText.text, 0.05f, this.lineText);

        yield return new WaitForSeconds(0.5f);

        this.punksText.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// With no winner, lineText and punksText fade out over 0.16 s and the background from Activate
    /// stays. With a winner, the background fades in that player's colour.
    /// </summary>
    public void Winner(Player winner = null)
    {
        this.gameObject.SetActive(true);
        this.StartCoroutine(this.WinnerRoutine(winner));
    }

    private IEnumerator WinnerRoutine(Player winner)
    {
        if (winner == null)
        {
            Color to_color = this.lineText.color;
            to_color.a = 0.0f;

            yield return this.Fade(this.lineText.color, to_color, 0.16f, this.lineText, this.punksText);

            this.lineText.gameObject.SetActive(false);
            this.punksText.gameObject.SetActive(false);
        }
        else
        {
            yield return this.FadeInBackground(winner);
        }

        this.winnerText.gameObject.SetActive(true);
        yield return this.WriteText(this.winnerText.text, 0.05f, this.winnerText);

        this.starLeft.gameObject.SetActive(true);
        // The left star runs alongside; only the right star is awaited before the continue button
        // appears.
        this.StartCoroutine(this.starLeft.Award(0));

        this.starRight.gameObject.SetActive(true);
        yield return this.starRight.Award(0);

        this.btnContinue.gameObject.SetActive(true);
        // OnContinue removes this listener again.
        this.btnContinue.onClick.AddListener(this.OnContinue);

        // SetSelectedGameObject is refused while the EventSystem is already selecting, so this
        // waits for that to finish.
        while(EventSystem.current.alreadySelecting)
        {
            yield return null;
        }

        EventSystem.current.SetSelectedGameObject(this.btnContinue.gameObject);
    }

    private IEnumerator FadeInBackground(Player player)
    {
        Color background_color = PlayerDataAsset.Instance.GetPlayerColor(player.Id);
        Color from_color = background_color;
        from_color.a = 0.0f;

        this.background.gameObject.SetActive(true);
        yield return this.Fade(from_color, background_color, 0.25f, this.background);
    }

    private void OnContinue()
    {
        this.btnContinue.onClick.RemoveAllListeners();

        this.btnContinue.gameObject.SetActive(false);
        GameManager.Instance.End();
    }

    /// <summary>
    /// Applies from at once, lerps every frame, then sets the exact target. Lerp clamps t, so
    /// overshooting on the last frame is harmless, and a zero duration jumps straight to the
    /// target. For example, 0.25 s at 60 fps is about 15 steps.
    /// </summary>
    private IEnumerator Fade(Color from, Color to, float duration, params Graphic[] target_table)
    {
        float time = 0.0f;

        foreach (Graphic target in target_table)
        {
            target.color = from;
        }

        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;

            foreach (Graphic target in target_table)
            {
                target.color = Color.Lerp(from, to, time / duration);
            }
        }

        foreach (Graphic target in target_table)
        {
            target.color = to;
        }
    }

    /// <summary>
    /// Reveals one character at a time and waits only after non-space characters: "A B" at 0.05 s
    /// takes 0.10 s. An empty string leaves target unchanged. The full string is read before
    /// target.text is overwritten.
    /// </summary>
    private IEnumerator WriteText(string text, float interval, Text target)
    {
        for (int i = 0; i < text.Length; i++)
        {
            target.text = text.Substring(0, (i + 1));

            if (text[i] == ' ')
            {
                continue;
            }
            else
            {
                yield return new WaitForSeconds(interval);
            }
        }
    }
}
