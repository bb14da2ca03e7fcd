/*
 * Lazily created singleton that builds a noise texture: each pixel independently gets a color
 * chosen at random, weighted by the color table's chances.
 */
using UnityEngine;

public class TextureGenerator
{
	private static TextureGenerator instance;

	public static TextureGenerator Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TextureGenerator();
			}

			return instance;
		}
	}

	public Texture2D GenerateTexture(int width, int height, TextureGeneratorColor[] color_table)
	{
		Texture2D texture = new Texture2D(width, height);

		float total_chance = 0f;
		for (int i = 0; i < color_table.Length; ++i)
		{
			total_chance += color_table[i].chance;
		}

		for (int y = 0; y < height; ++y)
		{
			for (int x = 0; x < width; ++x)
			{

				// With chances 3 and 1, pick falls in 0 to 4; below 3 gives the first color, so
				// about three pixels in four get it.
				float pick = Random.Range(0f, total_chance);
				float passed_total_chance = 0f;
				for (int i = 0; i < color_table.Length; ++i)
				{
					passed_total_chance += color_table[i].chance;
					if (pick < passed_total_chance)
					{
						texture.SetPixel(x, y, color_table[i].color);
						break;
					}
				}
			}
		}

		texture.Apply();
		// Point filtering keeps pixels hard-edged when the texture is scaled.
		texture.filterMode = FilterMode.Point;

		return texture;
	}
}
