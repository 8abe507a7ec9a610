/*
 * Moves a player's option objects and drives both of its shot streams on each scheduled update.
 * ScheduleUpdate picks the slow or normal layout from button 3, eases each option toward that
 * layout's target local position and records its firing angle, spins every option, then runs the
 * main and sub shot timers. SetShotPower sets how many options are active and how hard each sub
 * bullet hits, and both the movement and the sub-shot code use the truncated power it stores.
 * Awake builds the per-option arrays, so it must run before the first update.
 */
namespace PlayerWeapon
{
    using UnityEngine;

    /// <summary>
    /// プレイヤーの自機用装備
    /// </summary>
    public class MobWeaponA : Weapon
    {
        /// <summary>
        /// Its world position is the origin of the two main-shot bullets.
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
        /// Cached transforms of m_objects in the same order, so index i here, in m_pos and in
        /// m_shotAngle always refers to the same option.
        /// </summary>
        private Transform[] m_objTrans;
        /// <summary>
        /// Scratch buffer for the positions being eased; it keeps nothing between frames because
        /// each move method reloads it from the transforms first.
        /// </summary>
        private Vector2[]   m_pos;
        /// <summary>
        /// Firing angle per option, written only by the move methods; ScheduleUpdate runs a move
        /// method before SubTrigger, so sub shots read the angle chosen in the same frame.
        /// </summary>
        private float[]     m_shotAngle;

        [SerializeField]
        private float   m_mainShotDelay = 0.08f;    // メインショットの始点までの時間
        /// <summary>
        /// Per-option sub-shot damage for the normal and slow patterns, derived in SetShotPower;
        /// both stay 0 until SetShotPower is called.
        /// </summary>
        private float   m_nAttack;                  // 召喚機ショットの攻撃力
        private float   m_sAttack;

        [SerializeField]
        private float   m_subShotDelay = 0.15f;     // サブショットの始点までの時間

        [SerializeField]
        private float   m_subSlowShotDelay = 0.05f; // サブショット(Slowで速い)の始点までの時間

        /// <summary>
        /// Easing rate: each frame an option closes deltaTime * m_friction of its remaining
        /// distance to the target.
        /// </summary>
        [SerializeField]
        private float   m_friction = 10;

        /// <summary>
        /// Used unchanged for both main bullets whatever the power level.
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
        /// Order matters: moving before shooting means sub shots spawn from this frame's option
        /// positions and use this frame's angles.
        /// </summary>
        public override void ScheduleUpdate(float deltaTime)
        {
            // Slow状態
            if (m_input.GetButton3())
            {
                // The layout follows button 3 here, while SubTrigger picks its bullet pattern from
                // m_player.isSlow instead.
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
                // Spins each option 800 degrees per second about Z; bullets are created with
                // Quaternion.identity and take their direction from m_shotAngle, so the spin does
                // not steer them.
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
                // Clamping to 1 keeps at least one option active and makes the switch below match
                // case 1.
                power = 1;
            }
            
            // 通常射撃転換
            this.m_power = power;

            // サブ射撃転換
            switch ((int)m_power)
            {
                // Power is truncated, so 2.9 selects case 2; a value of 5 or more matches no case
                // and keeps the previous attack values.
                case 1:
                    m_nAttack = m_normalAttack;
                    m_sAttack = m_slowAttack;
                    break;
                case 2:
                    // Damage per option falls as options are added, but the total rises: with the
                    // defaults, power 2 gives 2/2 + 0.2 = 1.2 each, 2.4 in all, against 2 at power
                    // 1.
                    m_nAttack = m_normalAttack / 2 + 0.2f;
                    m_sAttack = m_slowAttack / 2 + 0.1f;
                    break;
                case 3:
                    // The defaults give about 0.92 normal and 1.48 slow per option, roughly 2.75
                    // and 4.45 across three options.
                    m_nAttack = m_normalAttack / 3 + 0.25f;
                    m_sAttack = m_slowAttack / 3 + 0.15f;
                    break;
                case 4:
                    // The defaults give 0.5 + 0.3 = 0.8 normal and 1 + 0.5 = 1.5 slow per option,
                    // so four options total 3.2 and 6.
                    m_nAttack = m_normalAttack / 4 + 0.3f;
                    m_sAttack = m_slowAttack / 4 + 0.5f;
                    break;
            }

            // 召喚機の数をリセット
            for(i = 0; i < 4; i++)
            {
                // The fixed count of four requires m_objects to hold at least four entries, which
                // the move methods also index directly.
                m_objects[i].SetActive(false);
            }

            // 召喚機の数をセット
            for (i = 0; i < (int)power; i++)
            {
                // Activates the first (int)power options, the same count that SubTrigger fires
                // from.
                m_objects[i].SetActive(true);
            }
        }

        /// <summary>
        /// メインショットを呼ぶ
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void MainTrigger(float deltaTime)
        {
            // The timer is checked before it is advanced. At 60 updates per second with a delay of
            // 0.08, the count reaches about 0.083 on the sixth call after a reset, giving one
            // volley every six frames.
            if (mainShotTimeCount >= m_mainShotDelay)
            {
                // The reset happens whether or not a shot follows, so a dead player or an
                // unpressed button still uses up the tick, and a new press waits for the next one.
                mainShotTimeCount = 0;
                if (!m_player.GetFlags(PlayerController.PlayerFlags.Death))
                {
                    // Aボタンでショット発射
                    if (Singleton<MyInput>.Instance.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                    {
                        Vector2 playerPos = m_playerTrans.position;
                        GameObject go = null;
                        Bullet bu = null;

                        // Two bullets side by side, 0.08 left and right of the player and 0.07
                        // above, both at angle 90 and speed 12.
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
            // Both branches share subShotTimeCount, so switching pattern keeps the elapsed time
            // and only the threshold changes: 0.15 for normal, 0.05 for slow.
            if (!m_player.isSlow)
            {
                if (subShotTimeCount >= m_subShotDelay)
                {
                    subShotTimeCount = 0;
                    if (!m_player.GetFlags(PlayerController.PlayerFlags.Death))
                    {
                        // Aボタンでショット発射
                        if (Singleton<MyInput>.Instance.GetButton1() || Singleton<GameManager>.Instance.autoShot)
                        {
                            GameObject go = null;
                            Bullet bu = null;
                            // One bullet per active option; m_objTrans and m_shotAngle must have
                            // at least (int)m_power entries.
                            for (int i = 0; i < (int)m_power; i++)
                            {
                                // Spawns at the option's world position, not at the local position
                                // the move methods set.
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
                // With the default delays the slow pattern fires three times as often, with faster
                // bullets (18 against 8) carrying m_sAttack.
                if (subShotTimeCount >= m_subSlowShotDelay)
                {
                    subShotTimeCount = 0;
                    if (!m_player.GetFlags(PlayerController.PlayerFlags.Death))
                    {
                        // Aボタンでショット発射
                        if (Singleton<MyInput>.Instance.GetButton1() || Singleton<GameManager>.Instance.autoShot)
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
            // Advanced even when nothing fired, with the same timing as MainTrigger.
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
            // All four positions are read and written back every frame even when fewer options are
            // active; inactive ones are written back unchanged, so an option activated later
            // starts easing from wherever it was left.
            this.m_pos[1] = this.m_objTrans[1].localPosition;
            this.m_pos[2] = this.m_objTrans[2].localPosition;
            this.m_pos[3] = this.m_objTrans[3].localPosition;

            // Example: deltaTime 0.016 with friction 10 gives 0.16, so an option at x 0 heading
            // for -0.30 moves to -0.048 in one frame and then keeps closing 16% of the remaining
            // gap.
            float delta = deltaTime * m_friction;

            // A power above 4 matches no case and leaves positions and angles as they were.
            switch ((int)m_power)
            {
                case 1:
                    this.m_pos[0].x += (0.00f - this.m_pos[0].x) * delta;
                    this.m_pos[0].y += (0.30f - this.m_pos[0].y) * delta;
                    this.m_shotAngle[0] = 90;
                    break;
                case 2:
                    // The two options sit 0.30 to either side; the left one fires at 110 and the
                    // right one at 70, a spread symmetric about the main shot's 90.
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
                    // The third option drops below the player to y -0.30 and fires at 90.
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

            // Assigning a Vector2 to localPosition sets z to 0.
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
            // Same reload, ease and store steps as UpdateNormalMove, with the targets grouped
            // above the player.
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
                    // The options pull in to 0.08 either side, and every slow case sets all angles
                    // to 90, so the options fire parallel columns.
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
                    // The outer pair sits lower and wider, at ±0.17 and 0.14, than the inner pair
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
