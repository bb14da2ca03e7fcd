namespace Utility.Audio
{
    /// <summary>
    /// Mixer channels. ToString() prefixes the channel's mixer parameter names.
    /// </summary>
    public enum AudioChannelID
    {
        Master,
        Music,
        Ambience,
        SFX
    }
}
