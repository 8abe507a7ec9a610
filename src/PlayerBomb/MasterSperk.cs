/*
 * Runs a beam-style bomb pinned horizontally to its shooter. Each frame it copies the parent's x,
 * widens its x scale at 2 units per second up to m_maxWidth during the first half of m_lifeTime,
 * narrows it at the same rate toward zero in the second half, and destroys itself when the time is
 * spent. Awake caches the starting scale and applies m_posOffset once; Bullet-tagged objects it
 * touches are destroyed.
 */
namespace PlayerBomb {
    using UnityEngine;

    public class MasterSperk : Bullet {
        //================
        //Inspector上で操作
        //================
        [SerializeField]
        private Vector3 m_posOffset;

        [SerializeField]
        private float m_lifeTime = 10f;

        [SerializeField]
        private float m_maxWidth = 8f;

        //=====================
        //プライベート変数の宣言
        //=====================

        private Vector3 m_scale;

        private float m_timeDiv;

        //===============
        //Start時に初期化
        //===============
        protected override void Awake() {
            base.Awake();
            m_transform = transform;
            m_scale = m_transform.localScale;
            // Midpoint of the starting lifetime, taken before any countdown; it marks the switch
            // from widening to narrowing.
            m_timeDiv = m_lifeTime / 2;
            m_transform.position += m_posOffset;
        }

        //===================
        //BulletUpdate時に実行
        //===================
        protected override void BulletUpdate(float deltaTime) {
            // Only x follows the parent, and only while it exists; y and z stay as placed.
            // base.BulletUpdate is not called here.
            if (m_shotParentTrans != null)          //プレイヤーの座標設定
            {
                Vector3 pos = m_transform.position;
                pos.x = m_shotParentTrans.position.x;
                m_transform.position = pos;
            }

            m_lifeTime -= deltaTime;

            // Example with defaults 10 s and width 8, from a starting x of 0: reaches 8 at 4 s,
            // holds until 5 s, then shrinks back to 0 by 9 s.
            if (m_lifeTime > m_timeDiv) {
                m_scale.x += 2 * deltaTime;
                if (m_scale.x > m_maxWidth) {
                    m_scale.x = m_maxWidth;
                }
            }
            else {
                m_scale.x -= 2 * deltaTime;
                if (m_scale.x < 0) {
                    m_scale.x = 0;
                }
            }

            if (m_lifeTime <= 0) {
                DestroyEx(gameObject);
            }

            m_transform.localScale = m_scale;
        }

        /// <summary>
        /// 当たり判定用関数.
        /// </summary>
        /// <param name="o">相手オブジェクト.</param>
        public override void HitStay(object o) {
            base.HitStay(o);
            GameObject obj = o as GameObject;
            if (obj.tag == "Bullet") {
                DestroyEx(obj);
            }
        }
    }
}
