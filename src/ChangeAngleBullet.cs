/*
 * After m_changeTime seconds from Awake, re-aims the bullet once toward the first object found
 * with m_targetTag.
 */
using UnityEngine;
using System.Collections;

public class ChangeAngleBullet : Bullet {

    //タイマー
    private float m_timeCount;
    private float m_changeCount;

    //この時間分経過したら変更
    public float m_changeTime = 2;

    //ターゲットのタグ
    public string m_targetTag = "Player";

    //ターゲットの方を向かせる
    private Transform m_targetTrans;
    //フラグ
    private bool m_oneTimeFlag = true;

    public ChangeAngleBullet() {
    }

    protected override void Awake() {
        base.Awake();
        GameObject target = GameObject.FindWithTag(m_targetTag);

        m_targetTrans = target.GetComponent<Transform>();
        StartCoroutine("ChangeAngle");
    }


    public override void ScheduleUpdate(float deltaTime) {
        base.ScheduleUpdate(deltaTime);

        m_timeCount += deltaTime;

        // The timer lives in ScheduleUpdate, so time spent in waitTime also counts, and
        // m_oneTimeFlag allows a single turn.
        if (m_timeCount >= m_changeTime && m_oneTimeFlag) {
            m_oneTimeFlag = false;

            m_timeCount = 0;
            //方向変更

            if (m_targetTrans != null) {
                // Aims from the bullet's current position at the target's position at that moment.
                shotAngle = GetAimAngle(m_transform.position, m_targetTrans.position);
            }
        }
    }

    IEnumerator ChangeAngle() {
        yield return new WaitForSeconds(m_changeTime);
    }
}
