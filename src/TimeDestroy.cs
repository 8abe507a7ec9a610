/*
 * Destroys its game object through DestroyEx once m_destroyTime seconds of scheduled updates have
 * accumulated since Awake; with the default 1.0, that is the first update reaching one second.
 */
using UnityEngine;

/// <summary>
/// 一定時間でオブジェクトを削除するクラス
/// </summary>
public class TimeDestroy : MonoBehaviourEx
{
    [SerializeField]
    private float m_destroyTime = 1.0f;
    private float m_timeCount = 0.0f;

    private void Awake()
    {
        this.AddSchedule();
    }

    public override void ScheduleUpdate(float deltaTime)
    {
        m_timeCount += deltaTime;
        if (m_timeCount >= m_destroyTime)
        {
            MonoBehaviourEx.DestroyEx(gameObject);
            m_timeCount = 0.0f;
        }
    }

}
