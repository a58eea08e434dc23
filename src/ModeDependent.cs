/// <summary>
/// A part of a map that only one game mode uses: the mode initializes it, the others destroy it.
/// </summary>
public interface ModeDependent
{
    void Initialize();
    void DestroyMode();
}
