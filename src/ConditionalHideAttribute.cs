using UnityEngine;

/// <summary>
/// This is a PropertyAttribute to be used for creating dependance of one property on another in the inspector.
/// 
/// Use :
/// [ConditionalHide(string responsable_for_hide_name)]
/// 
/// [ConditionalHide("IsHide", false)]
/// [ConditionalHide("IsHide", true)]
/// </summary>

public class ConditionalHideAttribute : PropertyAttribute 
{
    //The name of the bool field that will be in control
    public string FieldName;
    //TRUE = Hide in inspector / FALSE = Disable in inspector 
    public bool Hide = false;

    /// <summary>
    /// The one-argument form disables the field rather than hiding it.
    /// </summary>
    public ConditionalHideAttribute(string responsable_for_hide_name)
    {
        FieldName = responsable_for_hide_name;
        this.Hide = false;
    }

    /// <summary>
    /// hide true hides the field, false only disables it. FieldName must name a bool field.
    /// </summary>
    public ConditionalHideAttribute(string responsable_for_hide_name, bool hide)
    {
        FieldName = responsable_for_hide_name;
        this.Hide = hide;
    }
}
