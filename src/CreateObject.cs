/*
 * Spawns copies of a prefab at its own position on a fixed delay and stops after a set number. It
 * joins the update schedule in Awake, does its timing in ScheduleUpdate, and removes itself from
 * the schedule after the last copy.
 */
using UnityEngine;

/** プレハブからオブジェクト生成を生成
*/
public class CreateObject : MonoBehaviourEx
{
    [SerializeField]
    private GameObject m_prefab;    // 生成するプレハブ
	[SerializeField]
	private float m_delay;			// 遅延
    [SerializeField]
    private int m_count = 1;        // 生成数
    private float m_timeCount;      // 時間カウント
    private int m_createCount;      // 生成数

    protected void Awake()
	{
        this.AddSchedule();
	}

    public override void ScheduleUpdate(float deltaTime)
    {
        m_timeCount += deltaTime;
        if (m_timeCount >= m_delay)
        {
            // The timer resets to zero instead of subtracting the delay, so overshoot is dropped:
            // a delay of 0.5 with 0.2-second steps spawns on every third update, at 0.6, 1.2 and
            // 1.8 seconds.
            m_timeCount = 0.0f;
            ++m_createCount;

            GameObject.Instantiate(this.m_prefab, transform.position, Quaternion.identity);

            // Checked after spawning, so a count of zero or less still spawns once.
            if (m_createCount >= m_count)
            {
                this.RemoveSchedule();
            }
        }
    }
}
