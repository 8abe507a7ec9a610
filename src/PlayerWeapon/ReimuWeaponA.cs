/*
 * Positions a player's option objects and fires the main and sub shots on each scheduled update.
 * ScheduleUpdate chooses the slow or normal layout from button 3, eases each option toward that
 * layout's target local position while setting its firing angle, spins every option, then runs the
 * main and sub shot timers. SetShotPower sets how many options are active and each sub bullet's
 * damage, and both the movement and the sub-shot code read the truncated power it stores. Awake
 * must run before the first update because it builds the per-option arrays.
 */
namespace PlayerWeapon
{
    using UnityEngine;
    
    /// <summary>
    /// プレイヤーの自機用装備
    /// </summary>
    public class ReimuWeaponA : Weapon
    {
        /// <summary>
        /// The two main-shot bullets are placed relative to this transform's world position.
        /// </summary>
        [SerializeField]
        private Transform m_playerTrans;

        /// <summary>
        /// 自機の弾のプレハブ
        /// </summary>
        [SerializeField]
        private GameObject m_mainBulletPrefab;

        /// <summary>
        /// 召喚機の弾のプレハブ
        /// </summary>
        [SerializeField]
        private GameObject m_normalBulletPrefab;

        /// <summary>
        /// 召喚機の弾(Slow用)のプレハブ
        /// </summary>
        [SerializeField]
        private GameObject m_slowBulletPrefab;

        /// <summary>
        /// 召喚機オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject[] m_objects;

        private MyInput  m_input;      // 入力用

        /// <summary>
        /// Cached transforms in m_objects order; index i here, in m_pos and in m_shotAngle always
        /// names the same option.
        /// </summary>
        private Transform[] m_objTrans;
        /// <summary>
        /// Working copy of the positions being eased, reloaded from the transforms at the start of
        /// each move method.
        /// </summary>
        private Vector2[]   m_pos;
        /// <summary>
        /// Set only by the move methods; ScheduleUpdate calls one of them before SubTrigger, so
        /// each sub shot reads an angle from the current frame.
        /// </summary>
        private float[]     m_shotAngle;

        [SerializeField]
        private float   m_mainShotDelay = 0.08f;    // メインショットの始点までの時間
        /// <summary>
        /// Per-option sub-shot damage for the normal and slow patterns, computed in SetShotPower
        /// and 0 until it is called.
        /// </summary>
        private float   m_nAttack;                  // 召喚機ショットの攻撃力
        private float   m_sAttack;

        [SerializeField]
        private float   m_subShotDelay = 0.15f;     // サブショットの始点までの時間

        [SerializeField]
        private float   m_subSlowShotDelay = 0.05f; // サブショット(Slowで速い)の始点までの時間

        /// <summary>
        /// Easing rate: each frame an option covers deltaTime * m_friction of the distance left to
        /// its target.
        /// </summary>
        [SerializeField]
        private float   m_friction = 10;

        /// <summary>
        /// Both main bullets carry this value at every power level.
        /// </summary>
        [SerializeField]
        private float   m_mainAttack = 2;

        [SerializeField]
        private float   m_normalAttack = 2;

        [SerializeField]
        private float   m_slowAttack = 4;

        /// <summary>
        /// Sizes all three per-option arrays from m_objects.Length and caches each transform.
        /// </summary>
        private void Awake()
        {
            m_input = Singleton<MyInput>.Instance;

            // オブジェクトの位置を確保
            m_objTrans = new Transform[m_objects.Length];
            m_pos      = new Vector2[m_objects.Length];
            m_shotAngle= new float[m_objects.Length];

            for (int i = 0; i < m_objects.Length; i++)
            {
                m_objTrans[i] = m_objects[i].transform;
            }
        }

        /// <summary>
        /// Movement runs before shooting so that sub shots use this frame's positions and angles.
        /// </summary>
        public override void ScheduleUpdate(float deltaTime)
        {
            // Slow状態
            if (m_input.GetButton3())
            {
                // The layout depends on button 3, while SubTrigger decides its pattern from
                // m_player.isSlow.
                UpdateSlowMove(deltaTime);
            }
            // 通常状態
            else
            {
                UpdateNormalMove(deltaTime);
            }

            // 召喚機の回転
            for(int i = 0; i < m_objects.Length; i++)
            {
                // 800 degrees per second about Z; bullets are spawned with Quaternion.identity and
                // aimed by m_shotAngle, so this spin does not change their direction.
                m_objects[i].transform.Rotate(new Vector3(0,0,1), 800*deltaTime);
            }

            // メインショット
            MainTrigger(deltaTime);
            // サブショット
            SubTrigger(deltaTime);
        }

        // 召喚機と攻撃力の設定
        public override void SetShotPower(float power)
        {
            int i = 0;

            // 0以下の数値が代入されたのなら1に変換（バグ防止）
            if (power <= 0)
            {
                // The clamp keeps at least one option active and sends the switch to case 1.
                power = 1;
            }
            
            // 通常射撃転換
            this.m_power = power;

            // サブ射撃転換
            switch ((int)m_power)
            {
                // Power is truncated, so 3.5 selects case 3; values of 5 or more match no case and
                // keep the old attack values.
                case 1:
                    m_nAttack = m_normalAttack;
                    m_sAttack = m_slowAttack;
                    break;
                case 2:
                    // With the defaults this gives 1.2 normal and 2.1 slow per option, 2.4 and 4.2
                    // across two options.
                    m_nAttack = m_normalAttack / 2 + 0.2f;
                    m_sAttack = m_slowAttack / 2 + 0.1f;
                    break;
                case 3:
                    // With the defaults this gives about 0.92 normal and 1.48 slow per option.
                    m_nAttack = m_normalAttack / 3 + 0.25f;
                    m_sAttack = m_slowAttack / 3 + 0.15f;
                    break;
                case 4:
                    // With the defaults this gives 0.8 normal and 1.5 slow per option, totals of
                    // 3.2 and 6 across four options.
                    m_nAttack = m_normalAttack / 4 + 0.3f;
                    m_sAttack = m_slowAttack / 4 + 0.5f;
                    break;
            }

            // 召喚機の数をリセット
            for(i = 0; i < 4; i++)
            {
                // Disables four options unconditionally, so m_objects needs at least four entries;
                // the move methods also index 0 to 3.
                m_objects[i].SetActive(false);
            }

            // 召喚機の数をセット
            for (i = 0; i < (int)power; i++)
            {
                // Enables the first (int)power options, matching the number SubTrigger fires from.
                m_objects[i].SetActive(true);
            }
        }

        /// <summary>
        /// メインショットを呼ぶ
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void MainTrigger(float deltaTime)
        {
            // The timer is checked before deltaTime is added. At 60 updates per second and a delay
            // of 0.08, a volley fires on every sixth call, when the count has reached about 0.083.
            if (mainShotTimeCount >= m_mainShotDelay)
            {
                // The count resets even when the player is dead or no fire input is held, so a new
                // press waits for the next tick.
                mainShotTimeCount = 0;
                if (!m_player.GetFlags(PlayerController.PlayerFlags.Death))
                {
                    // Aボタンでショット発射
                    if (m_input.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                    {
                        Vector2 playerPos = m_playerTrans.position;
                        GameObject go = null;
                        Bullet bu = null;

                        // One bullet 0.08 right and one 0.08 left of the player, both 0.07 above
                        // it, at angle 90 and speed 12.
                        go = (GameObject)Instantiate(m_mainBulletPrefab, new Vector2(playerPos.x + 0.08f,playerPos.y + 0.07f), Quaternion.identity);
                        bu = go.GetComponent<Bullet>();
                        bu.speed = 12;
                        bu.shotAngle = 90;
                        bu.attack = m_mainAttack;

                        go = (GameObject)Instantiate(m_mainBulletPrefab, new Vector2(playerPos.x + -0.08f,playerPos.y + 0.07f), Quaternion.identity);
                        bu = go.GetComponent<Bullet>();
                        bu.speed = 12;
                        bu.shotAngle = 90;
                        bu.attack = m_mainAttack;
                    }
                }
            }
            mainShotTimeCount += deltaTime;
        }

        /// <summary>
        /// サブショットを呼ぶ
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void SubTrigger(float deltaTime)
        {
            // Both branches share subShotTimeCount; toggling the pattern keeps the accumulated
            // time and only changes the threshold, 0.15 against 0.05.
            if (!m_player.isSlow)
            {
                if (subShotTimeCount >= m_subShotDelay)
                {
                    subShotTimeCount = 0;
                    if (!m_player.GetFlags(PlayerController.PlayerFlags.Death))
                    {
                        // Aボタンでショット発射
                        if (m_input.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                        {
                            GameObject go = null;
                            Bullet bu = null;
                            // One bullet per active option, indexing m_objTrans and m_shotAngle up
                            // to (int)m_power - 1.
                            for (int i = 0; i < (int)m_power; i++)
                            {
                                // Uses the option's world position, not the local position that
                                // the move methods ease.
                                go  = (GameObject)Instantiate(m_normalBulletPrefab, 
                                                              new Vector2(this.m_objTrans[i].position.x,
                                                                          this.m_objTrans[i].position.y), 
                                                              Quaternion.identity);
                                bu = go.GetComponent<Bullet>();
                                bu.speed = 8;
                                bu.shotAngle = m_shotAngle[i];
                                bu.attack = m_nAttack;
                            }
                        }
                    }
                }
            }
            else
            {
                // With the default delays the slow pattern fires three times as often, with
                // bullets at speed 18 instead of 8 carrying m_sAttack.
                if (subShotTimeCount >= m_subSlowShotDelay)
                {
                    subShotTimeCount = 0;
                    if (!m_player.GetFlags(PlayerController.PlayerFlags.Death))
                    {
                        // Aボタンでショット発射
                        if (m_input.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                        {
                            GameObject go = null;
                            Bullet bu = null;
                            for (int i = 0; i < (int)m_power; i++)
                            {
                                go = (GameObject)Instantiate(m_slowBulletPrefab, 
                                                             new Vector2(this.m_objTrans[i].position.x,
                                                                         this.m_objTrans[i].position.y), 
                                                             Quaternion.identity);
                                bu = go.GetComponent<Bullet>();
                                bu.speed = 18;
                                bu.shotAngle = m_shotAngle[i];
                                bu.attack = m_sAttack;
                            }
                        }
                    }
                }
            }
            // Advanced every call, whether or not a volley fired.
            subShotTimeCount += deltaTime;
        }

        /// <summary>
        /// 通常時の召喚機の動き
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void UpdateNormalMove(float deltaTime)
        {
            // Updateの初めに更新

            // 召喚機は中心を向いたままだと召喚機から拡散されないので少し角度を付ける

            this.m_pos[0] = this.m_objTrans[0].localPosition;
            // All four options are read and written back even when fewer are active; an inactive
            // option keeps its last position and starts easing from there once enabled.
            this.m_pos[1] = this.m_objTrans[1].localPosition;
            this.m_pos[2] = this.m_objTrans[2].localPosition;
            this.m_pos[3] = this.m_objTrans[3].localPosition;

            // Example: deltaTime 0.02 with friction 10 gives 0.2, so an option at y 0 heading for
            // 0.30 reaches 0.06 after one frame, then 0.108 after the next.
            float delta = deltaTime * m_friction;

            // A power above 4 matches no case, so positions and angles stay as they were.
            switch ((int)m_power)
            {
                case 1:
                    this.m_pos[0].x += (0.00f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (0.30f - this.m_pos[0].y) * delta;
                    this.m_shotAngle[0] = 90;
                    break;
                case 2:
                    // The options sit 0.30 to the left and right; the left one fires at 110 and
                    // the right one at 70, symmetric about 90.
                    this.m_pos[0].x += (-0.30f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (0.00f - this.m_pos[0].y) * delta;
                    this.m_pos[1].x += (0.30f - this.m_pos[1].x) * delta;
                    this.m_pos[1].y += (0.00f - this.m_pos[1].y) * delta;
                    this.m_shotAngle[0] = 110;
                    this.m_shotAngle[1] = 70;
                    break;
                case 3:
                    this.m_pos[0].x += (-0.30f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (-0.05f - this.m_pos[0].y) * delta;
                    this.m_pos[1].x += (0.30f - this.m_pos[1].x) * delta;
                    this.m_pos[1].y += (-0.05f - this.m_pos[1].y) * delta;
                    // The third option moves to 0.30 below the player and fires at 90.
                    this.m_pos[2].x += (0.00f - this.m_pos[2].x) * delta;
                    this.m_pos[2].y += (-0.30f - this.m_pos[2].y) * delta;
                    this.m_shotAngle[0] = 110;
                    this.m_shotAngle[1] = 70;
                    this.m_shotAngle[2] = 90;
                    break;
                case 4:
                    this.m_pos[0].x += (-0.30f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (-0.05f - this.m_pos[0].y) * delta;
                    this.m_pos[1].x += (0.30f - this.m_pos[1].x) * delta;
                    this.m_pos[1].y += (-0.05f - this.m_pos[1].y) * delta;
                    this.m_pos[2].x += (-0.15f - this.m_pos[2].x) * delta;
                    this.m_pos[2].y += (-0.20f - this.m_pos[2].y) * delta;
                    this.m_pos[3].x += (0.15f - this.m_pos[3].x) * delta;
                    this.m_pos[3].y += (-0.20f - this.m_pos[3].y) * delta;
                    this.m_shotAngle[0] = 110;
                    this.m_shotAngle[1] = 70;
                    this.m_shotAngle[2] = 100;
                    this.m_shotAngle[3] = 80;
                    break;
            }

            // Writing a Vector2 into localPosition sets z to 0.
            this.m_objTrans[0].localPosition = this.m_pos[0];
            this.m_objTrans[1].localPosition = this.m_pos[1];
            this.m_objTrans[2].localPosition = this.m_pos[2];
            this.m_objTrans[3].localPosition = this.m_pos[3];
        }

        /// <summary>
        /// Slow時の召喚機の動き
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void UpdateSlowMove(float deltaTime)
        {
            // Updateの初めに更新

            // 召喚機は中心を向いたままだと召喚機から拡散されないので少し角度を付ける

            this.m_pos[0] = this.m_objTrans[0].localPosition;
            // Same reload, ease and store steps as UpdateNormalMove, with targets gathered above
            // the player.
            this.m_pos[1] = this.m_objTrans[1].localPosition;
            this.m_pos[2] = this.m_objTrans[2].localPosition;
            this.m_pos[3] = this.m_objTrans[3].localPosition;

            float delta = deltaTime * m_friction;

            switch ((int)m_power)
            {
                case 1:
                    this.m_pos[0].x += (0.00f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (0.25f - this.m_pos[0].y) * delta;
                    this.m_shotAngle[0] = 90;
                    break;
                case 2:
                    // The options close in to 0.08 on either side; every slow case sets all angles
                    // to 90, so the options fire straight, parallel streams.
                    this.m_pos[0].x += (-0.08f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (0.25f - this.m_pos[0].y) * delta;
                    this.m_pos[1].x += (0.08f - this.m_pos[1].x) * delta;
                    this.m_pos[1].y += (0.25f - this.m_pos[1].y) * delta;
                    this.m_shotAngle[0] = 90;
                    this.m_shotAngle[1] = 90;
                    break;
                case 3:
                    this.m_pos[0].x += (-0.10f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (0.22f - this.m_pos[0].y) * delta;
                    this.m_pos[1].x += (0.10f - this.m_pos[1].x) * delta;
                    this.m_pos[1].y += (0.22f - this.m_pos[1].y) * delta;
                    this.m_pos[2].x += (0.00f - this.m_pos[2].x) * delta;
                    this.m_pos[2].y += (0.25f - this.m_pos[2].y) * delta;
                    this.m_shotAngle[0] = 90;
                    this.m_shotAngle[1] = 90;
                    this.m_shotAngle[2] = 90;
                    break;
                case 4:
                    this.m_pos[0].x += (-0.08f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (0.24f - this.m_pos[0].y) * delta;
                    this.m_pos[1].x += (0.08f - this.m_pos[1].x) * delta;
                    this.m_pos[1].y += (0.24f - this.m_pos[1].y) * delta;
                    // The outer pair sits at ±0.17 and 0.14, lower and wider than the inner pair
                    // at ±0.08 and 0.24.
                    this.m_pos[2].x += (-0.17f - this.m_pos[2].x) * delta;
                    this.m_pos[2].y += (0.14f - this.m_pos[2].y) * delta;
                    this.m_pos[3].x += (0.17f - this.m_pos[3].x) * delta;
                    this.m_pos[3].y += (0.14f - this.m_pos[3].y) * delta;
                    this.m_shotAngle[0] = 90;
                    this.m_shotAngle[1] = 90;
                    this.m_shotAngle[2] = 90;
                    this.m_shotAngle[3] = 90;
                    break;
            }

            // All four indices are written back, as in UpdateNormalMove.
            this.m_objTrans[0].localPosition = this.m_pos[0];
            this.m_objTrans[1].localPosition = this.m_pos[1];
            this.m_objTrans[2].localPosition = this.m_pos[2];
            this.m_objTrans[3].localPosition = this.m_pos[3];
        }
    }
}
