/*
 * Spawns one bullet per call at a point pushed away from the fire position along the object's own
 * z rotation. The push distance equals the current distance from the fire position to the player.
 * The result is clamped inside a fixed rectangle. m_inverse flips the push direction, and the
 * bullet heads at the passed angle plus the object's rotation.
 */
using UnityEngine;

namespace Shot
{
    public class PolygraphShot : ShotObject
    {
        public enum Type
        {
            Vertical,
            Horizontal,
        }
        private Transform m_playerTrans;
        /// <summary>
        /// Together with m_rightBottom this bounds spawn points to x from -2.6 to 2.2 and y from
        /// -2.7 to 2.7.
        /// </summary>
        private Vector2 m_leftTop = new Vector2(-2.6f, 2.7f);
        private Vector2 m_rightBottom = new Vector2(2.2f, -2.7f);

        /// <summary>
        /// A value of 1 pushes along the rotation and -1 pushes the opposite way.
        /// </summary>
        [SerializeField] private float m_inverse = 1;

        protected override void Awake()
        {
            base.Awake();
            // プレイヤーを探す.
            m_playerTrans = Singleton<GameManager>.Instance.playerTransform;
        }

        public override void Fire(Vector2 pos, float angle)
        {
            //物体の角度。
            float shotZ = m_transform.rotation.eulerAngles.z;

            // プレイヤーへの方向.
            Vector2 dir = pos;

            //自機との距離
            float mag = Vector2.Distance(pos, m_playerTrans.position);

            //自機との距離から個の生成したい角度に沿ってどんどん動かす。
            dir.x += mag * Mathf.Cos(shotZ*Mathf.Deg2Rad)*m_inverse;
            // Example: pos (0,0), player 2 units away, rotation 90, m_inverse 1 gives a point of
            // about (0,2), inside the bounds.
            dir.y += mag * Mathf.Sin(shotZ*Mathf.Deg2Rad)*m_inverse;

            //一定の値以上行ったら止める
            if (dir.x > m_rightBottom.x)
            {
                dir.x = m_rightBottom.x;
            }
            else if(dir.x < m_leftTop.x)
            {
                dir.x = m_leftTop.x;
            }

            if (dir.y > m_leftTop.y)
            {
                dir.y = m_leftTop.y;
            }
            else if (dir.y < m_rightBottom.y)
            {
                dir.y = m_rightBottom.y;
            }

            // プレイヤーを狙った方向へ移動する弾を生成.
            Bullet bullet = CreateBullet(m_bulletPrefab, dir, angle+shotZ);
        }
    }
}
