// Base of the game's plain (non-component) singletons.
public class Singleton<T> where T : class
{
}
