/*
 * Turns on GameManager's slow-motion flag once m_startTime seconds have accumulated, holds it for
 * a set number of updates, then clears it and leaves the scheduler; destruction also clears the
 * flag.
 */
using UnityEngine;
using Manager;

public class TimeSlow : MonoBehaviourEx
{
    [SerializeField]
    private float m_startTime = 5.0f;
    [SerializeField]
    private float m_slowTime = 3.0f;

    private TimeManager m_timeMgr;
    private float m_timeCount = 0.0f;
    private float m_slowTimeCount = 0.0f;

    private void Awake()
    {
        m_timeMgr = SingletonMonoBehaviour<TimeManager>.Instance; 
        this.AddSchedule();
    }

    protected override void OnDestroyEx()
    {
        GameManager.Instance.OffFlags(GameManager.GameFlags.SlowMotionFlag);
    }

    public override void ScheduleUpdate(float deltaTime)
    {
        m_timeCount += deltaTime;
        if (m_timeCount >= m_startTime)
        {
            GameManager.Instance.OnFlags(GameManager.GameFlags.SlowMotionFlag);
            // The slow phase adds a fixed 0.0166 per update instead of deltaTime, so the default
            // 3.0 ends after about 181 updates whatever their length.
            m_slowTimeCount += 0.0166f;
            if (m_slowTimeCount >= m_slowTime)
            {
                GameManager.Instance.OffFlags(GameManager.GameFlags.SlowMotionFlag);
                m_slowTimeCount = 0.0f;
                m_timeCount = 0.0f;
                this.RemoveSchedule();
            }
        }
    }
}
