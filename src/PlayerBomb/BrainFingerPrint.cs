/*
 * Drives a bomb projectile through phases keyed on elapsed time and remaining life: it flies
 * normally for m_explosionTime seconds, shrinks to nothing and halts, then regrows in place up to
 * m_maxSize. Once m_lifeTime runs out it shrinks again and destroys itself at zero scale. The
 * working scale in m_scale is seeded from the prefab's local scale in Awake and written back each
 * frame. While touching Bullet-tagged objects it removes them.
 */
namespace PlayerBomb {
    using UnityEngine;

    public class BrainFingerPrint : Bullet {
        //================
        //Inspector上で操作
        //================
        [SerializeField]
        private float m_lifeTime = 10f;

        [SerializeField]
        private float m_explosionTime = 2f;

        [SerializeField]
        private float m_maxSize = 4f;

        [SerializeField]
        private float m_sizeSub = 10f;

        [SerializeField]
        private float m_sizeAdd = 5f;

        //=====================
        //プライベート変数の宣言
        //=====================
        private float m_count;

        private float m_timeDiv;

        /// <summary>
        /// Working copy of localScale; only x and y change, so z keeps the prefab value.
        /// </summary>
        private Vector3 m_scale;

        /// <summary>
        /// Set when the post-explosion shrink reaches zero; switches the phase from shrinking to
        /// growing.
        /// </summary>
        private bool m_expFlag;

        private bool m_destroy = false;

        //===============
        //Start時に初期化
        //===============
        protected override void Awake() {
            base.Awake();
            // m_timeDiv is computed but never read.
            m_timeDiv = m_lifeTime / 2;

            m_scale = m_transform.localScale;
        }

        //===================
        //BulletUpdate時に実行
        //===================
        protected override void BulletUpdate(float deltaTime) {
            base.BulletUpdate(deltaTime);

            m_lifeTime -= deltaTime;

            m_count += deltaTime;
            if (m_lifeTime > 0) {
                // Example with defaults explosionTime 2 and sizeSub 10: a scale of 1 starts
                // shrinking after 2 s and reaches 0 about 0.1 s later.
                if (m_explosionTime < m_count) {
                    if (!m_expFlag) {
                        m_scale.x -= m_sizeSub * deltaTime;
                        m_scale.y -= m_sizeSub * deltaTime;
                        // Only x is tested; y is forced to zero along with it.
                        if (m_scale.x <= 0) {
                            m_scale.x = 0;
                            m_scale.y = 0;
                            // Zeroing speed pins the bomb where it vanished, so the regrowth
                            // happens in place.
                            speed = 0;
                            m_expFlag = true;
                        }
                        m_transform.localScale = m_scale;
                    }
                    else {
                        m_scale.x += m_sizeAdd * deltaTime;
                        m_scale.y += m_sizeAdd * deltaTime;
                        // Example with sizeAdd 5 and maxSize 4: regrowth from 0 takes 0.8 s, then
                        // stays capped.
                        if (m_scale.x > m_maxSize) {
                            m_scale.x = m_maxSize;
                            m_scale.y = m_maxSize;
                        }
                        m_transform.localScale = m_scale;
                    }

                }
            }
            else {
                // Expiry overrides every phase, even mid-growth; from 4 at 10 per second the bomb
                // is gone in 0.4 s.
                m_scale.x -= m_sizeSub * deltaTime;
                m_scale.y -= m_sizeSub * deltaTime;
                if (m_scale.x <= 0) {
                    m_scale.x = 0;
                    m_scale.y = 0;
                    DestroyEx(gameObject);
                }
                m_transform.localScale = m_scale;
            }
        }

        /// <summary>
        /// 当たり判定用関数.
        /// </summary>
        /// <param name="o">相手オブジェクト.</param>
        public override void HitStay(object o) {
            base.HitStay(o);
            // o must be a GameObject, because its tag is read straight after the cast.
            GameObject obj = o as GameObject;
            // Overlapped Bullet-tagged objects are destroyed for as long as contact lasts.
            if (obj.tag == "Bullet") {
                DestroyEx(obj);
            }
            else if (obj.tag == "Enemy" || obj.tag == "Boss") {
                if (m_lifeTime <= 0) {
                    m_destroy = true;
                }
            }
        }
    }
}
