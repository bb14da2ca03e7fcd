using UnityEngine;

public class IntroClouds : MonoBehaviour {
	public float speed;

	private RectTransform rect;
	// Use this for initialization
	void Start () {
		this.rect = this.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 v = this.rect.anchoredPosition;
		// Moves by speed per frame, not per second, so the drift rate depends on frame rate.
		v.x += speed;
		this.rect.anchoredPosition = v;
	}
}
