/*
 * Reads a named Unity input button and hands it to InControl as a binding source, so
 * InControlPlayerActions can bind arcade cabinet buttons alongside joystick and keyboard input.
 * Every instance reports the same fixed device name and uses its button identifier as its name.
 */
using InControl;
using System.IO;
using UnityEngine;

public class ArcadeButton : BindingSource {
    private string buttonIdentifier;

    public ArcadeButton(string button_identifier) {
        this.buttonIdentifier = button_identifier;
    }

    // Device name for this input
    public override string DeviceName {
        get { return "Bombslinger Arcade"; }
    }

    // Human-readable form for this input
    public override string Name {
        get { return buttonIdentifier; }
    }

    // Used for generic binding source
    public override BindingSourceType BindingSourceType {
        get { return BindingSourceType.UnknownDeviceBindingSource; }
    }

    /// <summary>
    /// Two sources match when both device name and name are equal, so two ArcadeButtons with the
    /// same identifier count as the same binding.
    /// </summary>
    public override bool Equals(BindingSource other) {
        if (other == null)
            return false;

        if (this.DeviceName == other.DeviceName &&
            this.Name == other.Name) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The InputDevice argument is ignored; the state comes straight from Unity's legacy Input
    /// button of that name.
    /// </summary>
    public override bool GetState(InputDevice inputDevice) {
        return Input.GetButton(buttonIdentifier);
    }

    /// <summary>
    /// Digital only: pressed gives 1.0 and released gives 0.0.
    /// </summary>
    public override float GetValue(InputDevice inputDevice) {
        return Input.GetButton(buttonIdentifier) ? 1.0f : 0.0f;
    }

    internal override void Load(BinaryReader reader) {
    }

    internal override void Save(BinaryWriter writer) {
    }
}
