/*
 * Spawns floating text. The public overload picks the combo or normal prefab and plays the combo
 * sound for combos; the private overload instantiates that prefab at the position and writes the
 * text into it.
 */
using UnityEngine;

public class FeedbackManager : MonoBehaviour {

    public GameObject feedbackTextPrefab;
    public GameObject comboTextPrefab;
    public void SpawnFeedbackText(string text, Vector3 position, GameObject parent_object, bool isCombo = false)
    {
        GameObject objectToSpawn;
        if (!isCombo)
            objectToSpawn = feedbackTextPrefab;

        else
        {
            objectToSpawn = comboTextPrefab;
            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.PLAYER_COMBO);
        }
        SpawnFeedbackText(text, position, parent_object, objectToSpawn);        
    }

    void SpawnFeedbackText(string text, Vector3 position, GameObject parent_object, GameObject object_to_spawn)
    {
		//instantiate prefab in world space
		var canvasText = Instantiate(object_to_spawn, position, transform.rotation) as GameObject;
		// The Canvas is switched to world space so the text appears at the given scene position
		// rather than over the screen.
		canvasText.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		canvasText.GetComponentInChildren<UnityEngine.UI.Text>().text = text;
    }
}
