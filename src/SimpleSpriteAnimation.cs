/*
 * Cycles a SpriteRenderer through a sprite array at a fixed frame rate, picking each frame from
 * the elapsed time.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleSpriteAnimation : MonoBehaviour 
{
	public int framesPerSecond = 24;
    public Sprite[] spriteTable;
    public bool loop = true;

    private SpriteRenderer spriteRenderer;
    private float time;
	private float frameTime;

	void Start ()
    {
        this.spriteRenderer = this.GetComponent<SpriteRenderer>();
        this.time = 0;
		this.frameTime = 1f/this.framesPerSecond;
	}

    void Update()
    {
        this.time += Time.deltaTime;
		// The modulo wraps the index, so with 10 sprites at 24 fps, 0.5 s gives frame 12 and shows
		// sprite 2.
		this.spriteRenderer.sprite = this.spriteTable[Mathf.FloorToInt(this.time/this.frameTime) % this.spriteTable.GetLength(0)];
    }
}
