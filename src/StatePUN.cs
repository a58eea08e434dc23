/// <summary>
/// A state sent over the network with a teleport.
/// </summary>
public class StatePUN
{
}
