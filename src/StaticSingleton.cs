/// <summary>
/// Lazily builds one shared T on first access, and ReleaseInstance makes the next access build a
/// fresh one.
/// </summary>
public class StaticSingleton<T> where T : class, new() {
    private static T _instance;

    public static T Instance {
        get { return _instance ?? (_instance = new T()); }
    }

    public static void ReleaseInstance() {
        _instance = null;
    }
}
