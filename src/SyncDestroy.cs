/*
 * When this object is destroyed, also destroys the target object through DestroyEx, except while
 * the application is quitting.
 */
using UnityEngine;

/// <summary>
/// ゲームオブジェクトが破壊されたときに同時に対象のゲームオブジェクトも破壊するクラス。
/// </summary>
public class SyncDestroy : MonoBehaviourEx
{
    /// <summary>
    /// 破壊の対象となるゲームオブジェクト。
    /// </summary>
    [SerializeField]
    private GameObject m_destroyTargetObject;

    protected override void OnDestroyEx()
    {
        // アプリケーションが終了しなくて自身の対象がnullでなければ。
        if (!isAppQuit && m_destroyTargetObject != null)
        {
            DestroyEx(m_destroyTargetObject);
        }
    }
}
