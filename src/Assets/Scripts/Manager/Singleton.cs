/// <summary>
/// 싱글톤 : 처음 쓸 때 하나 만든다
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance = null;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }

            return _instance;
        }
    }
}
