/*
 * Steers one orb of a bomb spread. While m_lifeTime lasts it circles the point where Awake placed
 * it, at m_rotateSpeed degrees per second plus an m_bulletAngle offset, with a radius that grows
 * then shrinks. After expiry it raises attack to m_lastAttack and homes on the nearest enabled
 * Enemy or Boss from EnemyManager; holding no target for over a second, or touching an enemy, sets
 * m_destroy, which shrinks it until DestroyEx. Position is built in a local copy and written once
 * per update.
 */
namespace PlayerBomb
{
    using UnityEngine;

    public class MusouHuuin : Bullet
    {

        /// <summary>
        /// Source of the enemy list searched in the homing phase; fetched once in Awake.
        /// </summary>
        EnemyManager m_enemyMgr;
        //===============
        //Inspector上で操作
        //===============
        [SerializeField]
        private Vector3 m_posOffset;

        [SerializeField]
        private float m_bulletAngle;
        [SerializeField]
        private float m_lifeTime=10.0f;   //　生存時間

        [SerializeField]
        private float m_rotateSpeed=100;

        [SerializeField]
        private float m_maxScale=2;

        [SerializeField]
        private float m_lastAttack=100;

        [SerializeField]
        private float m_objScale=5;
        

        //===============
        //プライベート変数の宣言
        //===============
        Vector3 m_firstPosition;

        /// <summary>
        /// Half of the starting lifetime; the radius grows while more than this remains.
        /// </summary>
        float m_timeDiv;

        /// <summary>
        /// Current orbit radius in world units, starting at 0 so the orb begins on the centre.
        /// </summary>
        float m_scale;

        /// <summary>
        /// Orbit angle in degrees, wrapped back to 0 at 360.
        /// </summary>
        float m_rotate;

        /// <summary>
        /// Seconds spent homing without a target; reset to 0 on every frame a target is followed.
        /// </summary>
        float m_lastTime;

        /// <summary>
        /// Once set it stays set, and the shrink runs on every later frame until the object is
        /// gone.
        /// </summary>
        bool m_destroy;

        /// <summary>
        /// Transform being chased; left unchanged when a search finds nothing while enemies still
        /// exist.
        /// </summary>
        Transform m_targetTrans;

        protected override void Awake()
        {
            base.Awake();
            m_transform = transform;
            m_timeDiv = m_lifeTime / 2;
            m_transform.position += m_posOffset;
            m_firstPosition = m_transform.position;
            m_enemyMgr = Singleton<EnemyManager>.Instance;
        }

        protected override void BulletUpdate(float deltaTime)
        {
            Vector3 pos = m_transform.position;

            m_lifeTime -= deltaTime;

            m_rotate += m_rotateSpeed*deltaTime;

            if (m_lifeTime > 0)
            {
                // Speed stays 0 through the orbit and is not restored afterwards; the homing phase
                // moves the orb by direct position writes instead.
                speed = 0;

                if (m_rotate >= 360)
                {
                    // The overshoot past 360 is dropped: at 100 degrees per second a frame ending
                    // at 361 restarts at 0.
                    m_rotate = 0;
                }

                // The orbit radius grows 1 unit/s up to about m_maxScale in the first half, then
                // shrinks 1 unit/s down to 0. With 10 s and max 2 it reaches 2 at 2 s, and from
                // 7 s until 10 s it sits at the centre.
                if (m_lifeTime > m_timeDiv)
                {
                    // The check comes before the add, so the radius can pass m_maxScale by one
                    // frame's step.
                    if (m_scale<m_maxScale)
                    {
                        m_scale += 1.0f * deltaTime;
                    }
                }
                else
                {
                   m_scale -= 1.0f * deltaTime;
                   if (m_scale < 0)
                   {
                       m_scale = 0;
                   }
                }

                // m_bulletAngle is added after the degree conversion, so it is read as radians; a
                // value of π puts this orb opposite one using 0.
                float angle = m_rotate * Mathf.Deg2Rad + m_bulletAngle;

               // Example: centre (0,0), radius 2 and angle 0 give (2,0); a quarter turn later
               // gives (0,2).
               pos.x = Mathf.Cos(angle) * m_scale + m_firstPosition.x;
               pos.y = Mathf.Sin(angle) * m_scale + m_firstPosition.y;
            }
            else
            {
                m_lastTime += deltaTime;
                // From expiry on, every hit uses the final-attack value.
                attack = m_lastAttack;
                SearchEnemy();

                if (m_targetTrans != null)
                {
                    m_lastTime = 0;
                    // Moves three times the remaining gap per second, so it eases in: 2 units away
                    // at 60 fps it closes 0.1 units this frame.
                    pos.x += (m_targetTrans.position.x - m_transform.position.x)*3 * deltaTime;
                    pos.y += (m_targetTrans.position.y - m_transform.position.y)*3 * deltaTime;
                }
                else
                {
                    // Destruction waits until no target has been held for more than one second.
                    if (m_lastTime > 1)
                    {
                        m_destroy = true;
                    }
                }
            }

            if (m_destroy)
            {
                Vector3 s = m_transform.localScale;
                // Scale drops m_objScale per second on x and y; with the default 5, a scale of 1
                // is gone in 0.2 s. Only x decides removal.
                s.x -= deltaTime*m_objScale;
                s.y -= deltaTime*m_objScale;

                if (s.x <= 0)
                {
                    DestroyEx(gameObject);
                }

                m_transform.localScale = s;
            }

            // Written after the shrink as well, so a shrinking orb keeps orbiting or homing until
            // removed.
            m_transform.position = pos;
        }

        private void SearchEnemy()
        {
            // Picks the nearest enabled Enemy or Boss. If none qualifies the previous target is
            // kept.
            if (m_enemyMgr.enemyList.Count > 0)
            {
                EnemyClass.EnemyBase nearestEnemy = null;
                // 9999 acts as infinity; enemies farther than that are never chosen.
                float nearestDist = 9999, dist = 0;
                // Null and disabled entries are skipped, and only objects tagged Enemy or Boss
                // compete.
                foreach (EnemyClass.EnemyBase e in m_enemyMgr.enemyList)
                {
                    if (e != null)
                    {
                        if (e.enemyEnable)
                        {
                            if (e.gameObject.tag == "Enemy" || e.gameObject.tag == "Boss")
                            {
                                // Vector2.Distance ignores z and is never negative.
                                dist = Mathf.Abs(Vector2.Distance(m_transform.position, e.position));

                                if (dist < nearestDist)
                                {
                                    nearestDist = dist;
                                    nearestEnemy = e;
                                }
                            }
                        }
                    }
                }

                if (nearestEnemy != null)
                {
                    if (nearestEnemy.gameObject != null)
                    {
                        m_targetTrans = nearestEnemy.gameObject.transform;
                    }
                }
            }
            else
            {
                // Only an empty list clears the target, which lets the homing phase count toward
                // self-destruction.
                m_targetTrans = null;
            }
        }

        /// <summary>
        /// 当たり判定用関数.
        /// </summary>
        /// <param name="o">相手オブジェクト.</param>
        public override void HitStay(object o) {
            base.HitStay(o);
            GameObject obj = o as GameObject;
            // Bullet-tagged objects are cleared in both phases.
            if (obj.tag == "Bullet") {
                DestroyEx(obj);
            }
            else if (obj.tag == "Enemy" || obj.tag == "Boss") {
                // During the orbit, enemy contact does nothing here; only after expiry does it
                // start the shrink.
                if (m_lifeTime <= 0)
                {
                    m_destroy = true;
                }
            }
        }
    }
}
