/*
 * Pairs an icon Image with a Text. Awake, which also runs in the editor, finds them among the
 * children when they are not assigned. The Icon and Text properties do nothing, or return null,
 * when a part is missing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Field : MonoBehaviour
{
    public Image iconContainer;
    public Text textField;

    public Sprite Icon
    {
        get
        {
            return (this.iconContainer != null) ? this.iconContainer.sprite : null;
        }
        set
        {
            if (this.iconContainer != null)
            {
                this.iconContainer.sprite = value;
            }
        }
    }

    public string Text
    {
        get
        {
            return (this.textField != null) ? this.textField.text : null;
        }
        set
        {
            if (this.textField != null)
            {
                this.textField.text = value;
            }
        }
    }

    void Awake()
    {
        if (this.iconContainer == null)
        {
            // GetComponentInChildren also searches this object, so an Image on the object itself
            // is found first.
            this.iconContainer = this.GetComponentInChildren<Image>();
        }

        if (this.textField == null)
        {
            this.textField = this.GetComponentInChildren<Text>();
        }
    }

    public void Set(Sprite icon, string text)
    {
        this.Icon = icon;
        this.Text = text;
    }
}
