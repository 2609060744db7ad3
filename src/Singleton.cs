/// <summary>
/// Lazily creates one shared T on first Instance read; the lock keeps concurrent first reads from
/// creating two.
/// </summary>
public class Singleton<T> where T : class, new() {

	private static T _instance = null;
	private static object _lock = new object ();

	public static T Instance {
		get {
            lock (_lock)
            {
                if (_instance == null) {
                    _instance = new T();
                }
                return _instance;
            }
		}
	}
}
