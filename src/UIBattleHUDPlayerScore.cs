using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the shown score up one point per star animation instead of jumping to the new total.
/// </summary>
public class UIBattleHUDPlayerScore : MonoBehaviour
{
    public SimpleAnimatorController starAnimator;
    public Text scoreText;

    private int score;
    private int scoreToAdd;
    private bool isAddingScore;

    //==========================================================================
    // Public Methods
    //==========================================================================

    public void Initialize(Player player)
    {
        player.Data.PropertyChanged.AddListener(this.OnPropertyChanged);

        this.score = (int)player.Data.Score;
        this.scoreToAdd = 0;

        // Re-initializing stops any running count-up, drops pending points and shows the current
        // score.
        if (this.isAddingScore)
        {
            this.isAddingScore = false;
            this.StopAllCoroutines();
        }

        this.scoreText.text = this.score.ToString();
        this.scoreText.color = PlayerDataAsset.Instance.GetPlayerColor(player.Id);
        this.starAnimator.gameObject.SetActive(false);
    }

    //==========================================================================
    // Private Methods
    //==========================================================================

    private void OnPropertyChanged(PropertyType property_type, int original_value, int current_value)
    {
        if (property_type == PropertyType.SCORE)
        {
            // Only increases are counted: 3 to 5 adds 2, and 5 to 4 adds 0. Points arriving while
            // the count-up runs are picked up by the same loop.
            this.scoreToAdd += Mathf.Max(0, current_value - original_value);

            if (!this.isAddingScore)
            {
                this.StartCoroutine(this.IncrementScore());
            }
        }
    }

    /// <summary>
    /// Each point waits one full clip length; 3 points with a 0.5 s clip take 1.5 s. The star is
    /// hidden when the count-up finishes.
    /// </summary>
    private IEnumerator IncrementScore()
    {
        this.isAddingScore = true;

        while (0 < this.scoreToAdd)
        {
            this.starAnimator.gameObject.SetActive(true);

            this.starAnimator.Play("sheriff_star_award", 0, float.NegativeInfinity);
            yield return new WaitForSeconds(this.starAnimator.CurrentAnimationClip.length);

            // NOTE: The animation is not synchronized with the text to save duration of the equals of animation's total length
            this.score++;
            --(this.scoreToAdd);
            this.scoreText.text = this.score.ToString();
        }

        this.isAddingScore = false;
        this.starAnimator.gameObject.SetActive(false);
    }
}
