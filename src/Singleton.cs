using UnityEngine;

/// <summary>
/// The first instance wins; any later copy destroys its whole GameObject in Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected static T instance;

    protected virtual void Awake()
    {
        if (!instance)
        {
            instance = (T)this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
