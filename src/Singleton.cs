/*
 * Creates one shared instance of T through Activator the first time Instance is read, and keeps it
 * in a static field. FindInstance reports whether it exists without creating one.
 */
using System;

/// <summary>
///汎用シングルトンクラス
///</summary>
public class Singleton<T> where T : Singleton<T>, new()
{
    //インスタンス
    protected static T g_instance;

    // コンストラクタ
    public Singleton()
    {
    }

    /// <summary>
    ///インスタンス取得
    ///</summary>
    public static T Instance
    {
        get
        {
            if( g_instance == null )
            {
                // The new() constraint guarantees a public parameterless constructor for this
                // call.
                g_instance = Activator.CreateInstance<T>();
                if( g_instance == null  )
                {
                    UnityEngine.Debug.LogWarning( "Singleton Instance creation failed." );
                }
            }

            return g_instance;
        }
    }

    /// <summary>
    ///存在チェック
    ///</summary>
    public bool FindInstance()
    {
        if( g_instance != null )
        {
            return true;
        }
        return false;
    }
}
