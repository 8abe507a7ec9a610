/*
 * Keeps a single scene instance of a MonoBehaviourEx type. Instance returns the cached object or
 * finds one in the scene. Awake keeps the first instance to register and destroys the game object
 * of any duplicate, calling Init only on the kept one.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviourExを継承したSingleton。
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonMonoBehaviourEx<T> : MonoBehaviourEx where T : SingletonMonoBehaviourEx<T>
{
    /// <summary>
    /// This slot is separate from SingletonMonoBehaviour's, and separate for each T.
    /// </summary>
    protected static T g_instance;

    public static T Instance
    {
        get
        {
            if (g_instance == null)
            {
                // インスタンスがなければComponentから探す
                g_instance = (T)FindObjectOfType(typeof(T));

                // A failed search logs a warning and returns null, and the next access searches
                // again.
                if (g_instance == null)
                {
                    // 警告
                    Debug.LogWarning(typeof(T) + "SingletonMonoBehaviourEx : is nothing");
                }
            }

            return g_instance;
        }
    }

    // コンストラクタ
    public SingletonMonoBehaviourEx()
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
            // Destroying the game object removes every component on it. Because Unity finishes the
            // removal later in the frame, subclass Awake code after this still runs on the
            // duplicate.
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
            // Whichever instance registers first keeps the slot, including one already found by an
            // earlier Instance read.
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
