/*
 * While the static Freeze is set, every PFBullet stops moving, and on its first frozen update each
 * picks a random angle seeded from GameManager.randomSeed plus its x position. It resumes along
 * that angle once unfrozen.
 */
using UnityEngine;

public class PFBullet : Bullet {

    //ランダムクラス
    MyRandom m_random = new MyRandom();
    bool m_oneTime = true;

    public PFBullet() {

    }

    //フリーズフラグ
    private static bool m_freeze = false;

    #region プロパティ

    public static bool Freeze {
        get { return m_freeze; }
        set { m_freeze = value; }
    }
    #endregion


    protected override void BulletUpdate(float deltaTime) {
        if (!m_freeze) {
            base.BulletUpdate(deltaTime);
        } else {
            if (m_oneTime) {
                m_oneTime = false;

                // x is scaled and truncated, e.g. x = 1.234 adds 123 to the seed, so equal seeds
                // and positions give equal angles.
                m_random.seed = Singleton<GameManager>.Instance.randomSeed + (int)(m_transform.position.x * 100);

                shotAngle = m_random.GetFloat(0, 360);
            }
        }
    }
}
