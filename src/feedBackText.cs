/*
 * Nudges a feedback text object to a random spot above where it was spawned and lets other code
 * remove it through DestroyThisText.
 */
using UnityEngine;

public class feedBackText : MonoBehaviour 
{
    private Vector3 newPos;
    
	private void Awake () 
    {
        newPos = transform.position;
        // The x offset is between -0.75 and 0.75 and the y offset is between 2.3 and 2.7, so each
        // text appears above its spawn point with a slight horizontal scatter.
        newPos.x += Random.Range(-0.75f, 0.75f);
        newPos.y += Random.Range(2.3f, 2.7f);
        transform.position = newPos;
	}

    public void DestroyThisText()
    {
        Destroy(gameObject);
    }


}
