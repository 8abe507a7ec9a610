/*
 * Makes a bullet weave. Each update overwrites shotAngle with a value swept linearly between the
 * starting angle plus and minus m_waveAngle over m_time seconds, flips the sweep direction, and
 * then lets the base bullet update run.
 */
using UnityEngine;

public class BBullet : Bullet {

    float m_t = 0;
    float m_add;
    float m_angleBackup;

    [SerializeField]
    float m_time = 1;
    [SerializeField]
    float m_waveDir = 1;
    [SerializeField]
    float m_waveAngle = 0;

    bool m_oneTime = true;

    protected override void BulletUpdate(float deltaTime) {

        if (m_oneTime) {
            m_oneTime = false;
            m_angleBackup = shotAngle;
            // A zero or negative period would divide by zero, so it falls back to one second.
            if (m_time <= 0) {
                m_time = 1;
            }
            m_add = 1 / m_time;
        }

        float angle = shotAngle;

        // Example with start 90, wave 30 and dir 1: t 0 gives 120, t 0.5 gives 90, t near 1 gives
        // 60; then dir becomes -1 and it swings back.
        angle = Mathf.Lerp(m_angleBackup + m_waveAngle * m_waveDir, m_angleBackup - m_waveAngle * m_waveDir, m_t);
        shotAngle = angle;
        m_t += m_add * deltaTime;
        if (m_t >= 1) {
            m_t = 0;
            m_waveDir *= -1;
        }


        base.BulletUpdate(deltaTime);
    }
}
