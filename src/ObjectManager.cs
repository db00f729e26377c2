/*
 * Singleton manager with only an empty constructor and no state.
 */
using CyvaNor.Pattern;
using CyvaNor.Declarations;

public sealed class ObjectManager : CyvaNor.Pattern.Singleton<ObjectManager>
{
    public ObjectManager() {
		

	}
};
