/// <summary>
/// State context whose only member is Dispose; it does not extend IDisposable.
/// </summary>
public interface IStateContext
{
    void Dispose();
}
