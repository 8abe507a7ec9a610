/*
 * Player weapon whose option objects ease into formation, pulse in scale, and carry their own
 * per-option damage values. ScheduleUpdate moves the options toward a formation chosen by power
 * and button 3, rescales them, then runs the main trigger for two fixed bullets at the player and
 * the sub trigger for one bullet per active option. Normal sub shots are LaserBullets tied to
 * their option's transform and tinted from a rotating color list; slow sub shots start still and
 * are given acceleration. SetShotPower fills the damage arrays and activates the options the
 * triggers fire from.
 */
using UnityEngine;

namespace PlayerWeapon
{
    public class MarisaWeaponA : Weapon
    {
        private MyInput m_input;
        private Transform[] m_objTrans;
        private Vector2[] m_pos;
        private float[] m_shotAngle;
        /// <summary>
        /// Shared scale of all options, pulsed between about 0.3 and 0.4 in ScheduleUpdate;
        /// m_scaleDir is +1 while growing and -1 while shrinking.
        /// </summary>
        private float m_scale = 0.3f;
        private float m_scaleDir = 1f;
        /// <summary>
        /// Per-option sub damage, fixed at four entries; SetShotPower writes only the first
        /// (int)power and the triggers read only those, so leftovers from a higher power are never
        /// used.
        /// </summary>
        private float[] m_nAttack = new float[4];
        private float[] m_sAttack = new float[4];
        /// <summary>
        /// Rotates through m_colorClamp across every laser of every volley and is never reset.
        /// </summary>
        private int m_colorClampIndex;

        [SerializeField]
        private Transform m_playerTrans;
        [SerializeField]
        private GameObject m_mainBulletPrefab;
        [SerializeField]
        private GameObject m_normalBulletPrefab;
        [SerializeField]
        private GameObject m_slowBulletPrefab;
        [SerializeField]
        private GameObject[] m_objects;
        /// <summary>
        /// Tints for normal laser shots; must hold at least one color because its length is the
        /// modulo divisor.
        /// </summary>
        [SerializeField]
        private Color[] m_colorClamp;
        [SerializeField]
        private float m_mainShotDelay = 0.08f;
        [SerializeField]
        private float m_subShotDelay = 0.05f;
        /// <summary>
        /// Slow volleys fire far less often than normal ones by default (0.4 against 0.05).
        /// </summary>
        [SerializeField]
        private float m_subSlowShotDelay = 0.4f;
        [SerializeField]
        private float m_friction = 10f;
        [SerializeField]
        private float m_mainAttack = 2f;
        [SerializeField]
        private float m_normalAttack = 2f;
        [SerializeField]
        private float m_slowAttack = 4f;

        public MarisaWeaponA() :base()
        {

        }

        void Awake()
        {
            m_input = Singleton<MyInput>.Instance;
            m_objTrans = new Transform[m_objects.Length];
            m_pos = new Vector2[m_objects.Length];
            m_shotAngle = new float[m_objects.Length];

            for (int i = 0; i < m_objects.Length; i++)
            {
                m_objTrans[i] = m_objects[i].transform;
                // Angles start at 90; the move methods rewrite them every frame before the
                // triggers read them.
                m_shotAngle[i] = 90f;
            }
        }
        public override void ScheduleUpdate(float deltaTime)
        {
            if (m_input.GetButton3())
            {
                UpdateSlowMove(deltaTime);
            }
            else
            {
                UpdateNormalMove(deltaTime);
            }

            int i = 0;
            // One unit per second, so a swing from 0.3 to 0.4 takes about 0.1 s; the bound is
            // checked after the step, so the scale can pass 0.4 or 0.3 by up to one frame's step
            // before turning.
            m_scale += m_scaleDir * 1f * deltaTime;
            if (m_scale >= 0.4f)
            {
                m_scaleDir = -1f;
            }
            else if (m_scale <= 0.3f)
            {
                m_scaleDir = 1f;
            }
            // Applied to every entry in m_objTrans, active or not, with z kept at 1.
            for (i = 0; i < m_objTrans.Length; i++)
            {
                Vector3 s = m_objTrans[i].localScale;
                s.Set(m_scale, m_scale, 1f);
                m_objTrans[i].localScale = s;
            }

            MainTrigger(deltaTime);
            SubTrigger(deltaTime);
        }
        public override void SetShotPower(float power)
        {
            int i = 0;
            // Zero or negative power falls back to one option.
            if(power <= 0f)
            {
                power = 1f;
            }
            m_power = power;
            // Truncated to an int; only 1 to 4 set attacks, other values keep the previous arrays.
            int p = (int)m_power;
            // With defaults (normal 2, slow 4): power 2 gives 2, 2 normal and 4, 4 slow; power 3
            // gives 1, 2.3, 1 normal and 1, 9, 1 slow; power 4 gives 1, 1.35, 1.35, 1 normal and
            // 1, 7, 7, 1 slow, so inner options hit hardest.
            switch (p)
            {
            case 1:
                {
                    m_nAttack[0] = m_normalAttack;
                    m_sAttack[0] = m_slowAttack;
                }
                break;
            case 2:
                {
                    m_nAttack[0] = m_nAttack[1] = m_normalAttack;
                    m_sAttack[0] = m_sAttack[1] = m_slowAttack / 2f + 2f;
                }
                break;
            case 3:
                {
                    m_nAttack[0] = m_nAttack[2] = m_normalAttack / 2f;
                    m_nAttack[1] = m_normalAttack + 0.3f;

                    m_sAttack[0] = m_sAttack[2] = m_slowAttack / 4f;
                    m_sAttack[1] = m_slowAttack + 5f;
                }
                break;
            case 4:
                {
                    m_nAttack[0] = m_nAttack[3] = m_normalAttack / 2f;
                    m_nAttack[1] = m_nAttack[2] = m_normalAttack / 2f + 0.35f;

                    m_sAttack[0] = m_sAttack[3] = m_slowAttack / 4f;
                    m_sAttack[1] = m_sAttack[2] = m_slowAttack / 2f + 5f;
                }
                break;
            }

            // Every option is switched off before the first (int)power are switched on, so a drop
            // in power hides the extras; indices 0 to 3 must exist.
            for (i = 0; i < 4; i++)
            {
                m_objects[i].SetActive(false);
            }

            for(i = 0; i < (int)power; i++)
            {
                //撃てるやつだけ起動
                m_objects[i].SetActive(true);
            }
        }
        void StartTrigger()
        {
            StartCoroutine("MainTrigger");
            StartCoroutine("SubTrigger");
        }

        /// <summary>
        /// The count is compared, reset when due even if nothing fires, and only then advanced, so
        /// a due check with fire released still restarts the wait.
        /// </summary>
        void MainTrigger(float deltaTime)
        {
            if (mainShotTimeCount >= m_mainShotDelay)
            {
                mainShotTimeCount = 0f;
                if (m_player.GetFlags(PlayerController.PlayerFlags.Death) == false)
                {
                    if (m_input.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                    {
                        Vector2 playerPos = m_playerTrans.position;

                        GameObject obj = null;
                        Bullet b = null;

                        // Two bullets 0.08 either side of the player and 0.07 above it, both at
                        // speed 12 and angle 90.
                        obj = (GameObject)GameObject.Instantiate(m_mainBulletPrefab, new Vector2(playerPos.x + 0.08f, playerPos.y + 0.07f), Quaternion.identity);
                        b = obj.GetComponent<Bullet>();
                        b.speed = 12f;
                        b.shotAngle = 90f;
                        b.attack = m_mainAttack;

                        obj = (GameObject)GameObject.Instantiate(m_mainBulletPrefab, new Vector2(playerPos.x + -0.08f, playerPos.y + 0.07f), Quaternion.identity);
                        b = obj.GetComponent<Bullet>();
                        b.speed = 12f;
                        b.shotAngle = 90f;
                        b.attack = m_mainAttack;
                    }
                }
            }
            mainShotTimeCount += deltaTime;
        }
        void SubTrigger(float deltaTime)
        {
            // The mode here comes from m_player.isSlow, while the formation in ScheduleUpdate
            // follows button 3 directly.
            if (m_player.isSlow == false)
            {
                if (subShotTimeCount >= m_subShotDelay)
                {
                    subShotTimeCount = 0f;
                    if (m_player.GetFlags(PlayerController.PlayerFlags.Death) == false)
                    {
                        if (m_input.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                        {
                            GameObject obj = null;
                            LaserBullet b = null;
                            SpriteRenderer sp = null;

                            // One laser per active option; the prefab must carry a LaserBullet,
                            // since every field below is set through it.
                            for (int i = 0; i < (int)m_power; i++)
                            {

                                obj = (GameObject)GameObject.Instantiate(m_normalBulletPrefab, new Vector2(m_objTrans[i].position.x, m_objTrans[i].position.y),
                                    Quaternion.identity);
                                b = obj.GetComponent<LaserBullet>();
                                sp = obj.GetComponent<SpriteRenderer>();
                                b.speed = 10f;
                                b.shotAngle = m_shotAngle[i];
                                b.attack = m_nAttack[i];
                                // LaserBullet copies this transform's x each frame, so the laser
                                // keeps tracking its option as the formation shifts.
                                b.shotParentTransform = m_objTrans[i];      //弾の親をセットする


                                // Advanced before use, so from 0 the first laser gets color 1;
                                // with three colors the order runs 1, 2, 0, 1 and continues across
                                // volleys.
                                m_colorClampIndex = (m_colorClampIndex + 1) % m_colorClamp.Length;
                                sp.color = m_colorClamp[m_colorClampIndex];
                            }
                        }
                    }
                }
            }
            else
            {
                if (subShotTimeCount >= m_subSlowShotDelay)
                {
                    subShotTimeCount = 0f;
                    if (m_player.GetFlags(PlayerController.PlayerFlags.Death) == false)
                    {
                        if (Singleton<MyInput>.Instance.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                        {
                            GameObject obj = null;
                            Bullet b = null;

                            for (int i = 0; i < (int)m_power; i++)
                            {
                                obj = (GameObject)GameObject.Instantiate(m_slowBulletPrefab, new Vector2(m_objTrans[i].position.x, m_objTrans[i].position.y),
                                    Quaternion.identity);
                                b = obj.GetComponent<Bullet>();
                                // Slow shots leave at speed 0 with accel 10 and a speed range of 0
                                // to 20.
                                b.speed = 0f;
                                b.shotAngle = m_shotAngle[i];
                                b.attack = m_sAttack[i];
                                b.accel = 10f;
                                b.maxSpeed = 20f;
                                b.minSpeed = 0f;
                            }
                        }
                    }
                }
            }
            // Advanced every frame in either mode, so the shared count carries over when the mode
            // changes.
            subShotTimeCount += deltaTime;
        }
        /// <summary>
        /// Eases each active option the fraction deltaTime × m_friction of the way to its target
        /// per frame; targets form a row at local y 0.35, at most 0.3 to each side, all firing at
        /// 90.
        /// </summary>
        void UpdateNormalMove(float deltaTime)
        {
            Vector2 pos0 = m_objTrans[0].localPosition;
            Vector2 pos1 = m_objTrans[1].localPosition;
            Vector2 pos2 = m_objTrans[2].localPosition;
            Vector2 pos3 = m_objTrans[3].localPosition;
            Vector2 dist0 = Vector2.zero;
            Vector2 dist1 = Vector2.zero;
            Vector2 dist2 = Vector2.zero;
            Vector2 dist3 = Vector2.zero;

            float add = deltaTime * m_friction;
            // A power outside 1 to 4 leaves every option in place and the angles unchanged.
            switch ((int)m_power)
            {
            case 1:
                dist0.x = (0f - pos0.x) * add;
                dist0.y = (0.3f - pos0.y) * add;
                m_shotAngle[0] = 90f;
                break;
            case 2:
                dist0.x = (-0.3f - pos0.x) * add;
                dist0.y = (0.35f - pos0.y) * add;
                dist1.x = (0.3f - pos1.x) * add;
                dist1.y = (0.35f - pos1.y) * add;
                m_shotAngle[0] = 90f;
                m_shotAngle[1] = 90f;
                break;
            case 3:
                dist0.x = (-0.3f - pos0.x) * add;
                dist0.y = (0.35f - pos0.y) * add;
                dist1.x = (0f - pos1.x) * add;
                dist1.y = (0.35f - pos1.y) * add;
                dist2.x = (0.3f - pos2.x) * add;
                dist2.y = (0.35f - pos2.y) * add;
                m_shotAngle[0] = 90f;
                m_shotAngle[1] = 90f;
                m_shotAngle[2] = 90f;
                break;
            case 4:
                dist0.x = (-0.3f - pos0.x) * add;
                dist0.y = (0.35f - pos0.y) * add;
                dist1.x = (-0.12f - pos1.x) * add;
                dist1.y = (0.35f - pos1.y) * add;
                dist2.x = (0.12f - pos2.x) * add;
                dist2.y = (0.35f - pos2.y) * add;
                dist3.x = (0.3f - pos3.x) * add;
                dist3.y = (0.35f - pos3.y) * add;
                m_shotAngle[0] = 90f;
                m_shotAngle[1] = 90f;
                m_shotAngle[2] = 90f;
                m_shotAngle[3] = 90f;
                break;
            }
            m_pos[0].x = pos0.x + dist0.x;
            m_pos[0].y = pos0.y + dist0.y;
            m_pos[1].x = pos1.x + dist1.x;
            m_pos[1].y = pos1.y + dist1.y;
            m_pos[2].x = pos2.x + dist2.x;
            m_pos[2].y = pos2.y + dist2.y;
            m_pos[3].x = pos3.x + dist3.x;
            m_pos[3].y = pos3.y + dist3.y;
            m_objTrans[0].localPosition = m_pos[0];
            m_objTrans[1].localPosition = m_pos[1];
            m_objTrans[2].localPosition = m_pos[2];
            m_objTrans[3].localPosition = m_pos[3];
        }
        /// <summary>
        /// Pulls the options into a tighter row at local y 0.25, at most 0.17 to each side, with
        /// outer options tilted to 100 and 80 at powers 3 and 4. At power 4 options 1 and 2 swap
        /// sides relative to the normal formation (1 from -0.12 to 0.08, 2 from 0.12 to -0.08), so
        /// they cross while switching.
        /// </summary>
        void UpdateSlowMove(float deltaTime)
        {
            Vector2 pos0 = m_objTrans[0].localPosition;
            Vector2 pos1 = m_objTrans[1].localPosition;
            Vector2 pos2 = m_objTrans[2].localPosition;
            Vector2 pos3 = m_objTrans[3].localPosition;
            Vector2 dist0 = Vector2.zero;
            Vector2 dist1 = Vector2.zero;
            Vector2 dist2 = Vector2.zero;
            Vector2 dist3 = Vector2.zero;

            float add = deltaTime * m_friction;
            switch ((int)m_power)
            {
            case 1:
                dist0.x = (0f - pos0.x) * add;
                dist0.y = (0.25f - pos0.y) * add;
                m_shotAngle[0] = 90f;
                break;
            case 2:
                dist0.x = (-0.08f - pos0.x) * add;
                dist0.y = (0.25f - pos0.y) * add;
                dist1.x = (0.08f - pos1.x) * add;
                dist1.y = (0.25f - pos1.y) * add;
                m_shotAngle[0] = 90f;
                m_shotAngle[1] = 90f;
                break;
            case 3:
                dist0.x = (-0.1f - pos0.x) * add;
                dist0.y = (0.25f - pos0.y) * add;
                dist1.x = (0f - pos1.x) * add;
                dist1.y = (0.25f - pos1.y) * add;
                dist2.x = (0.1f - pos2.x) * add;
                dist2.y = (0.25f - pos2.y) * add;
                m_shotAngle[0] = 100f;
                m_shotAngle[1] = 90f;
                m_shotAngle[2] = 80f;
                break;
            case 4:
                dist0.x = (-0.17f - pos0.x) * add;
                dist0.y = (0.25f - pos0.y) * add;
                dist1.x = (0.08f - pos1.x) * add;
                dist1.y = (0.25f - pos1.y) * add;
                dist2.x = (-0.08f - pos2.x) * add;
                dist2.y = (0.25f - pos2.y) * add;
                dist3.x = (0.17f - pos3.x) * add;
                dist3.y = (0.25f - pos3.y) * add;
                m_shotAngle[0] = 100f;
                m_shotAngle[1] = 90f;
                m_shotAngle[2] = 90f;
                m_shotAngle[3] = 80f;
                break;
            }
            m_pos[0].x = pos0.x + dist0.x;
            m_pos[0].y = pos0.y + dist0.y;
            m_pos[1].x = pos1.x + dist1.x;
            m_pos[1].y = pos1.y + dist1.y;
            m_pos[2].x = pos2.x + dist2.x;
            m_pos[2].y = pos2.y + dist2.y;
            m_pos[3].x = pos3.x + dist3.x;
            m_pos[3].y = pos3.y + dist3.y;
            m_objTrans[0].localPosition = m_pos[0];
            m_objTrans[1].localPosition = m_pos[1];
            m_objTrans[2].localPosition = m_pos[2];
            m_objTrans[3].localPosition = m_pos[3];
        }

      
    }
}
