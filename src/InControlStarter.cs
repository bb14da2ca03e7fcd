using UnityEngine;

/// <summary>
/// Reference this script in a game scene to start InControl
/// </summary>
public class InControlStarter : MonoBehaviour {
    /// <summary>
    /// Reading Instance creates the singleton and its manager when the scene starts.
    /// </summary>
    private void Awake() {
        if (InControlSingleton.Instance.IsInitialized) {
            Debug.Log("InControlManager started");
        }
    }
}
