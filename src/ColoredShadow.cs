/*
 * Finds the sprite renderer that draws an object's shadow and keeps its colour in step with the
 * current tileset's shadow colour. Start takes the colour from the tileset. Update pushes any
 * change made to the public color back to the tileset and broadcasts UPDATE_SHADOW_COLOR.
 * UpdateShadowColor has the GameEvent listener signature and pulls the tileset colour back in.
 */
using UnityEngine;

public class ColoredShadow : MonoBehaviour {
    public Color color;

    private SpriteRenderer shadowRenderer;
    /// <summary>
    /// Last colour known to match the tileset; Update compares color against it to detect edits,
    /// and UpdateShadowColor resyncs it.
    /// </summary>
    private Color tilesetColor;

    private void Start() {
        SpriteRenderer[] sprite_renderers = GetComponentsInChildren<SpriteRenderer>();
        color = LevelManager.Instance.Tileset.shadowColor;
        tilesetColor = color;

        foreach (SpriteRenderer sr in sprite_renderers) {
            // The search looks for "shadow" in the object name or the sprite name, ignoring case,
            // and the first match wins.
            if (sr.gameObject.name.ToLower().Contains("shadow") || 
                (sr.sprite != null && sr.sprite.name.ToLower().Contains("shadow"))) {
                    shadowRenderer = sr;
                    shadowRenderer.color = color;
                    break;
            }
        }

        // With no shadow renderer found, Update is switched off.
        enabled = shadowRenderer != null;
    }

    private void Update() {
        if (color != tilesetColor) {
            LevelManager.Instance.Tileset.shadowColor = color;
            GameManager.Instance.HandleGameEvent(GameEventType.UPDATE_SHADOW_COLOR, null);
        }
    }

    private void UpdateShadowColor(GameEventType event_type, GameEventMessage msg) {
        if (event_type == GameEventType.UPDATE_SHADOW_COLOR) {
            color = LevelManager.Instance.Tileset.shadowColor;
            tilesetColor = color;
            shadowRenderer.color = color;
        }
    }
}
