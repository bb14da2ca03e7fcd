/// <summary>
/// Receivers of paired pause and unpause notifications.
/// </summary>
public interface IPausable
{
    void OnPause();

    void OnUnpause();
}
