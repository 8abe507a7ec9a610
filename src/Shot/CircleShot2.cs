/*
 * Places m_shotCount bullets evenly on a circle of m_radius around pos but sends every one along
 * the same heading, angle, so the ring travels as a block instead of spreading.
 */
#define UNITY_CSHARP

using UnityEngine;


namespace Shot
{
    // 円形に弾を発射する
    public class CircleShot2 : ShotObject
    {
        /// <summary>
        /// Protected, so subclasses can read or replace the counts and radius.
        /// </summary>
        [SerializeField]
        protected DifficultyParamsInt m_shotCount = new DifficultyParamsInt(10, 10, 10, 10);

        [SerializeField]
        protected DifficultyParamsFloat m_radius = new DifficultyParamsFloat(0.5f, 0.5f, 0.5f, 0.5f);

        public override void Fire(Vector2 pos, float angle)
        {
            int cnt = m_shotCount[m_difficulty];
            float degAngle = 360f / cnt;

            float x = 0;
            float y = 0;
            float bulletAngle = 0;

            //弾を生成
            for (int i = 0; i < cnt; ++i)
            {
                // The circle angle only sets each start point. For example, 10 bullets at radius
                // 0.5 sit 36 degrees apart, yet all fly at the given angle.
                bulletAngle = (degAngle * i + angle) * Mathf.Deg2Rad;
                x = Mathf.Cos(bulletAngle) * m_radius[m_difficulty] + pos.x;
                y = Mathf.Sin(bulletAngle) * m_radius[m_difficulty] + pos.y;

				// 弾を発射する
				Bullet prefabBullet = CreateBullet(m_bulletPrefab, new Vector2(x, y), angle);
            }
        }
    }
}
