/// <summary>
/// Marks an action state, the argument of Changeable.
/// </summary>
public interface IAction
{
}
