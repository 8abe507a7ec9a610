/*
 * Gives a MonoBehaviour type a single scene instance. Instance returns the cached object or
 * searches the scene for one. Awake registers the first instance to wake and destroys the game
 * object of any later duplicate. Init runs only on the instance that is kept.
 */
using UnityEngine;

/// <summary>
/// Mono専用のSingleton
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    protected static T g_instance;

    public static T Instance
    {
        get
        {
            if (g_instance == null)
            {
                // インスタンスがなければComponentから探す
                g_instance = (T)FindObjectOfType(typeof(T));

                if (g_instance == null)
                {
                    // 警告
                    Debug.LogWarning(typeof(T) + "SingletonMonoBehaviour : is nothing");
                }
            }

            return g_instance;
        }
    }

    // コンストラクタ
    public SingletonMonoBehaviour()
    {
    }

    // Start()は子に任せる
    protected virtual void Init()
    {
    }

    // Awake()は子に任せる
    protected virtual void Awake()
    {
        // クラスチェック
        if (!CheckInstance())
        {
            // The whole game object is destroyed, not just this component. Unity finishes Destroy
            // later in the frame, so subclass code after base.Awake() still runs on a duplicate
            // unless it checks first.
            Destroy(gameObject);
        }
        else
        {
            // Initの呼び出し
            Init();
        }
    }

    /// <summary>
    /// Singletonのチェック
    /// 子で使用する場合はbase.Awake()より上で　if(SingletonMonoBehaviour.Instance!=this){return;}　を記述
    /// 例　：	if (!CheckInstance())
    ///			{
    ///				return;
    ///			}
    /// </summary>
    /// <returns>インスタンスだったら true.</returns>
    protected bool CheckInstance()
    {
        if (g_instance == null)
        {
            // If Instance was read before this Awake and found another object, that object already
            // holds the slot and this one counts as a duplicate.
            g_instance = (T)this;
            return true;
        }
        else if (g_instance == this)
        {
            return true;
        }
        return false;
    }
}
