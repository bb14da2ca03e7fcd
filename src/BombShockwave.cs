using UnityEngine;

public class BombShockwave : MonoBehaviour {

    private float currentTime = 0f;
    private float timeToLive = 2f; // Seconds to kill

	// Use this for initialization
	void Start () {
        // Both values are absolute times, so the object is destroyed 2 s after Start.
        currentTime = Time.time;
        timeToLive += Time.time;
    }
	
	// Update is called once per frame
	void Update () {
        currentTime += Time.deltaTime;
		if( currentTime >= timeToLive){
            Destroy(this.gameObject);
        }
	}
}
