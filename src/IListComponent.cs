/// <summary>
/// A list of IconButtons; a button calls back with its key.
/// </summary>
public interface IListComponent
{
    void Click(int key);
    void Click(string key);
}
