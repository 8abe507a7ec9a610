/*
 * Player weapon with up to four option objects that ease each frame toward a formation picked by
 * the power level and by whether button 3 is held, then fire from where they stand. ScheduleUpdate
 * runs the move first, which also writes each option's shot angle, and only then the main and sub
 * triggers that read those angles and positions. SetShotPower has to run before sub shots matter,
 * since it sets their damage and which m_objects entries are active. Both triggers count time in
 * inherited timers and spawn bullet prefabs, setting speed, angle and attack on each.
 */
using UnityEngine;

namespace PlayerWeapon
{
    //常に移動して弾が出る
    public class KoishiWeaponA : Weapon
    {
        private MyInput m_input;
        /// <summary>
        /// Parallel arrays sized to m_objects in Awake: index i holds option i's transform, its
        /// scratch position for the next move, and the angle its sub shots use.
        /// </summary>
        private Transform[] m_objTrans;
        private Vector2[] m_pos;
        private float[] m_shotAngle;
        [SerializeField]
        private Transform m_playerTrans;
        [SerializeField]
        private GameObject m_mainBulletPrefab;
        [SerializeField]
        private GameObject m_normalBulletPrefab;
        [SerializeField]
        private GameObject m_slowBulletPrefab;
        /// <summary>
        /// The move methods and SetShotPower index entries 0 to 3 directly, so at least four
        /// objects are required.
        /// </summary>
        [SerializeField]
        private GameObject[] m_objects;
        [SerializeField]
        private float m_mainShotDelay = 0.08f;
        [SerializeField]
        private float m_subShotDelay = 0.15f;
        [SerializeField]
        private float m_subSlowShotDelay = 0.05f;
        /// <summary>
        /// Fraction of the remaining distance closed per second; times deltaTime it becomes the
        /// per-frame step (10 at 60 fps gives about 0.167).
        /// </summary>
        [SerializeField]
        private float m_friction = 10f;
        [SerializeField]
        private float m_mainAttack = 2f;
        [SerializeField]
        private float m_normalAttack = 2f;
        [SerializeField]
        private float m_slowAttack = 4f;

        /// <summary>
        /// Per-shot sub damage for normal and slow volleys, derived by SetShotPower from
        /// m_normalAttack and m_slowAttack; zero until it runs.
        /// </summary>
        float m_nAttack;
        float m_sAttack;

        public KoishiWeaponA() :base()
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
            }
        }
        public override void ScheduleUpdate(float deltaTime)
        {
            // The formation follows button 3 directly, while SubTrigger picks its bullet type from
            // m_player.isSlow, so the two read different sources.
            if (m_input.GetButton3())
            {
                UpdateSlowMove(deltaTime);
            }
            else
            {
                UpdateNormalMove(deltaTime);
            }
            // Triggers run after the move so sub shots spawn from this frame's option positions
            // and use the angles the move just wrote.
            MainTrigger(deltaTime);
            SubTrigger(deltaTime);
        }
        public override void SetShotPower(float power)
        {
            int i = 0;
            //1,2,3,4 しかない
            if (power <= 0f)
            {
                // Zero or negative power falls back to one option instead of leaving every option
                // off.
                power = 1f;
            }
            m_power = power;
            // Truncated, so 2.9 acts as 2; a value above 4 matches no case and keeps the previous
            // attacks, though the activation loop still runs to (int)power.
            int p = (int)m_power;
            // More options divide the per-shot damage but add a bonus, so a volley's total grows:
            // with defaults, normal totals are 2, 2.4, 2.75 and 3.2 for powers 1 to 4, and slow
            // totals 4, 4.2, 4.45 and 6.
            switch (p)
            {
            case 1:
                m_nAttack = m_normalAttack;      
                m_sAttack = m_slowAttack;
                break;
            case 2:
                m_nAttack = m_normalAttack / 2f + 0.2f;      
                m_sAttack = m_slowAttack / 2f + 0.1f;
                break;
            case 3:
                m_nAttack = m_normalAttack / 3f + 0.25f;      
                m_sAttack = m_slowAttack / 3f + 0.15f;
                break;
            case 4:
                m_nAttack = m_normalAttack / 4f + 0.3f;      
                m_sAttack = m_slowAttack / 4f + 0.5f;
                break;
            }

            // All four go off first so a drop in power hides options that were on; then the first
            // (int)power are switched on.
            for (i = 0; i < 4; i++)
            {
                m_objects[i].SetActive(false);
            }
            for (i = 0; i < (int)power; i++)
            {
                //撃てるやつだけ起動
                m_objects[i].SetActive(true);
            }
        }
        void MainTrigger(float deltaTime)
        {
            // Compared before deltaTime is added and reset when due even if nothing fires; at 60
            // fps with the 0.08 delay it fires when five frames have accumulated (about 0.083),
            // roughly 12 volleys a second.
            if(mainShotTimeCount >= m_mainShotDelay)
            {
                mainShotTimeCount = 0f;
                if(m_player.GetFlags(PlayerController.PlayerFlags.Death) == false)
                {
                    if(m_input.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                    {
                        Vector2 playerPos = m_playerTrans.position;

                        GameObject obj = null;
                        Bullet b = null;

                        // Two main bullets, 0.08 either side of the player and 0.07 above it, with
                        // identical speed, angle and attack.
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
        /// <summary>
        /// Normal and slow sub shots share subShotTimeCount, so the count carries over on a mode
        /// change: leaving slow, where it resets at 0.05, it must climb to 0.15 before the next
        /// normal volley.
        /// </summary>
        void SubTrigger(float deltaTime)
        {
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
                            Bullet b = null;

                            // One bullet per active option at its world position, using the angle
                            // the last move wrote; m_objects must hold at least (int)m_power
                            // entries.
                            for (int i = 0; i < (int)m_power; i++)
                            {
                                obj = (GameObject)GameObject.Instantiate(m_normalBulletPrefab, new Vector2(m_objTrans[i].position.x, m_objTrans[i].position.y),
                                    Quaternion.identity);
                                b = obj.GetComponent<Bullet>();
                                b.speed = 8f;
                                b.shotAngle = m_shotAngle[i];
                                b.attack = m_nAttack;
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
                        if (m_input.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                        {
                            GameObject obj = null;
                            Bullet b = null;

                            // Slow volleys fire three times as often as normal ones by default
                            // (0.05 against 0.15), with faster bullets and m_sAttack damage.
                            for (int i = 0; i < (int)m_power; i++)
                            {
                                obj = (GameObject)GameObject.Instantiate(m_slowBulletPrefab, new Vector2(m_objTrans[i].position.x, m_objTrans[i].position.y),
                                    Quaternion.identity);
                                b = obj.GetComponent<Bullet>();
                                b.speed = 18f;
                                b.shotAngle = m_shotAngle[i];
                                b.attack = m_sAttack;
                            }
                        }
                    } 
                }
            }
            subShotTimeCount += deltaTime;
        }
        /// <summary>
        /// Spreads the active options into a fan whose outer members fire at 110 and 70 degrees and
        /// inner ones at 100 and 80.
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

            // Each option moves the fraction add of its remaining distance to its target, an
            // exponential ease: with add about 0.167, an option at x 0 aiming at -0.3 reaches
            // -0.05 in the first frame, then covers a sixth of what remains each frame. At add 1
            // the step lands on the target, above 1 it passes it.
            float add = deltaTime * m_friction;
            // Options beyond the current power keep a zero step and stay put; a power outside 1 to
            // 4 moves nothing and leaves the angles unchanged.
            switch ((int)m_power)
            {
            case 1:
                dist0.x = (0f - pos0.x) * add;
                dist0.y = (0.3f - pos0.y) * add;
                m_shotAngle[0] = 90f;
                break;
            case 2:
                dist0.x = (-0.3f - pos0.x) * add;
                dist0.y = (0f - pos0.y) * add;
                dist1.x = (0.3f - pos1.x) * add;
                dist1.y = (0f - pos1.y) * add;
                m_shotAngle[0] = 110f;
                m_shotAngle[1] = 70f;
                break;
            case 3:
                dist0.x = (-0.3f - pos0.x) * add;
                dist0.y = (-0.05f - pos0.y) * add;
                dist1.x = (0.3f - pos1.x) * add;
                dist1.y = (-0.05f - pos1.y) * add;
                dist2.x = (0f - pos2.x) * add;
                dist2.y = (-0.3f - pos2.y) * add;
                m_shotAngle[0] = 110f;
                m_shotAngle[1] = 70f;
                m_shotAngle[2] = 90f;
                break;
            case 4:
                dist0.x = (-0.3f - pos0.x) * add;
                dist0.y = (-0.05f - pos0.y) * add;
                dist1.x = (0.3f - pos1.x) * add;
                dist1.y = (-0.05f - pos1.y) * add;
                dist2.x = (-0.15f - pos2.x) * add;
                dist2.y = (-0.2f - pos2.y) * add;
                dist3.x = (0.15f - pos3.x) * add;
                dist3.y = (-0.2f - pos3.y) * add;
                m_shotAngle[0] = 110f;
                m_shotAngle[1] = 70f;
                m_shotAngle[2] = 100f;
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
        /// <summary>
        /// Same easing as the normal move, but the targets pull the options close together at local
        /// y between 0.14 and 0.25 and every angle is 90, so slow shots travel in parallel.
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
                dist0.y = (0.22f - pos0.y) * add;
                dist1.x = (0.1f - pos1.x) * add;
                dist1.y = (0.22f - pos1.y) * add;
                dist2.x = (0f - pos2.x) * add;
                dist2.y = (0.25f - pos2.y) * add;
                m_shotAngle[0] = 90f;
                m_shotAngle[1] = 90f;
                m_shotAngle[2] = 90f;
                break;
            case 4:
                dist0.x = (-0.08f - pos0.x) * add;
                dist0.y = (0.24f - pos0.y) * add;
                dist1.x = (0.08f - pos1.x) * add;
                dist1.y = (0.24f - pos1.y) * add;
                dist2.x = (-0.17f - pos2.x) * add;
                dist2.y = (0.14f - pos2.y) * add;
                dist3.x = (0.17f - pos3.x) * add;
                dist3.y = (0.14f - pos3.y) * add;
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
    }
}
