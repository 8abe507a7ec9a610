/*
 * On every scheduled update, copies the player's position onto this object so it follows the
 * player; the player transform is fetched once in Awake.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの位置と同期させるクラス。
/// </summary>
public class SyncPlayerPosition : MonoBehaviourEx {

    // プレイヤーのトランスフォーム。
    private Transform m_playerTrans;
    private Transform m_transform;

    void Awake()
    {
        m_transform = GetComponent<Transform>();
        m_playerTrans = Singleton<GameManager>.Instance.playerTransform;
        AddSchedule();
    }

    public override void ScheduleUpdate(float deltaTime)
    {
        // Only position is copied; rotation and scale stay as they are.
        m_transform.position = m_playerTrans.position;
    }
}
