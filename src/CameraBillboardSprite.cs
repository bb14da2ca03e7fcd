/*
 * Mirrors a target SpriteRenderer on layer 17 with its own copy of the material and passes a V
 * cutoff to the shader's _UvYCutoff so that only part of the sprite height is drawn. LateUpdate
 * reapplies the cutoff whenever the target swaps sprites.
 */
using UnityEngine;

public class CameraBillboardSprite : MonoBehaviour
{
	private SpriteRenderer target;
	private SpriteRenderer spriteRenderer;
	private Sprite currentSprite;
	private float angle;
	private float cutoff;

	private TileBehaviour owner;

	public void Initialize(SpriteRenderer target, float angle, Vector3 top)
	{
		this.target = target;
		spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		spriteRenderer.material = Object.Instantiate(target.material);
		spriteRenderer.sprite = currentSprite = target.sprite;
		gameObject.layer = 17;

		UpdateAngle(angle, top);
		SetSprite(currentSprite);
	}

	public void UpdateAngle(float angle, Vector3 top)
	{
		if (target == null || this.angle == angle)
			return;

		this.angle = angle;
		// For example, top.z = 1.53 gives 1/1.53 - 0.15 ≈ 0.50 of the sprite height.
		cutoff = (1 / top.z) - 0.15f;

		SetSprite(currentSprite);
	}

	public void LateUpdate()
	{
		if (currentSprite == target.sprite)
			return;

		SetSprite(target.sprite);
	}

	private void SetSprite(Sprite sprite)
	{
		currentSprite = sprite;

		// Maps the cutoff fraction into texture V space: a sprite on rows 64–128 of a 256-high
		// texture with cutoff 0.5 gives 0.25 + 0.25·0.5 = 0.375.
		float yMin = sprite.rect.yMin / sprite.texture.height;
		float yMax = sprite.rect.yMax / sprite.texture.height;

		float cut = yMin + (yMax - yMin) * cutoff;

		spriteRenderer.sprite = currentSprite = sprite;
		spriteRenderer.material.SetFloat("_UvYCutoff", cut);
	}
}
