/*
 * Asset that keeps one atlas texture together with a table of named UV rectangles inside it.
 */
using System;
using UnityEngine;

public class AtlasData : ScriptableObject
{
	public Texture2D atlas;
	public Texture[] textureTable;

	[Serializable]
	public struct Texture
	{
		public string name;
		public Rect uvRect;

		public Texture(string name, Rect uv_rect)
		{
			this.name = name;
			this.uvRect = uv_rect;
		}
	}
}
