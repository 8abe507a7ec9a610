/*
 * Runs the player each frame when its scheduler calls ScheduleUpdate. It awards lives and bombs as
 * the GameManager's score and power counts pass rising thresholds, and times invincibility. It
 * also runs the short window between a hit and the resulting death, during which a bomb still
 * cancels the hit, fires bombs, and moves the player from the screen touch pad, the move pad or
 * the input axes, clamped to a rectangle. State is shared through the PlayerFlags bit set. Damage
 * only marks a hit; Death applies the loss when the window expires and drops the player below its
 * start point, and ScheduleUpdate then raises it back until the Death flag clears.
 */
using BelriTia;
using EnemyClass;
using Item;
using UnityEngine;
using PlayerWeapon;

public class PlayerController : MonoBehaviourEx
{

    private GameManager m_gameMgr = null;
    private MyInput m_input = null;

    /// <summary>
    /// Seconds spent with the Damage flag set; reaching m_damageBombTime triggers Death.
    /// </summary>
    private float m_damageBombTimeCount = 0.0f;
    /// <summary>
    /// Seconds of the current invincibility, compared against m_nowInvincibilityTime, which the
    /// bomb or Death path sets to its own duration.
    /// </summary>
    private float m_invincibilityTimeCount = 0.0f;
    private float m_nowInvincibilityTime = 0.0f;

    private Transform m_transform;
    /// <summary>
    /// Spawn position captured in Awake; Death repositions relative to it, and the Death-state
    /// climb stops at its y.
    /// </summary>
    private Vector2 m_startPos;

    private Vector2 m_dir;
    /// <summary>
    /// Drag offset seen on the previous frame, so TouchMove applies only the change since then;
    /// zeroed whenever no pad is touched and on Death.
    /// </summary>
    private Vector2 m_lastTouchPos = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Where the hit happened; Death spawns its drop and effect here rather than at the player's
    /// later position.
    /// </summary>
    private Vector2 m_damagePosition = new Vector2(0.0f, 0.0f);

    [SerializeField]
    private Weapon m_weapon = null;
    [SerializeField]
    private GameObject m_bombPrefab = null;
    [SerializeField]
    private GameObject m_bombShotEffectPrefab = null;
    [SerializeField]
    private GameObject m_deathDropPrefab = null;
    [SerializeField]
    private GameObject m_retryDropPrefab = null;
    [SerializeField]
    private GameObject m_deathEffectPrefab = null;
    [SerializeField]
    private GameObject m_slowMoveEffectObj = null;

    //基底
    private int m_extendScore = 200;
    /// <summary>
    /// Power count needed for the next extra bomb; grows by 50 each time one is awarded.
    /// </summary>
    private int m_bombUpPower = 50;
    /// <summary>
    /// Upper caps enforced by OneUp, BombUp and the life and bombCount setters; nothing here sets a
    /// lower bound.
    /// </summary>
    private const int MAX_LIFE = 8;
    private const int MAX_BOMB = 8;

    //インスペクタ
    [SerializeField]
    private float m_life = 3.0f;
    [SerializeField]
    private float m_bomb = 2.0f;
    [SerializeField]
    private float m_slowSpeed = 1.0f;
    [SerializeField]
    private float m_speed = 1.0f;
    [SerializeField]
    private float m_bombSpeed = 1.0f;

    /// <summary>
    /// Invincibility after a death (m_invincibilityTime) and after a bomb (m_bomInvincibilityTime);
    /// one of them is copied into m_nowInvincibilityTime when that event happens.
    /// </summary>
    [SerializeField]
    private float m_invincibilityTime = 2.0f;
    [SerializeField]
    private float m_bomInvincibilityTime = 5.0f;
    /// <summary>
    /// Length of the window after a hit during which a bomb cancels the death.
    /// </summary>
    [SerializeField]
    private float m_damageBombTime = 0.5f;

    /// <summary>
    /// Movement rectangle for moveRange: left-top holds the minimum x and maximum y, right-bottom
    /// holds the maximum x and minimum y.
    /// </summary>
    [SerializeField]
    private Vector2 m_moveRangeLeftTop = new Vector2(-1.0f, 1.0f);
    [SerializeField]
    private Vector2 m_moveRangeRightBottom = new Vector2(1.0f, -1.0f);
    /// <summary>
    /// Independent state bits combined in m_playerFlags; GetFlags is true when any of the queried
    /// bits is set.
    /// </summary>
    [System.Flags]
    public enum PlayerFlags : int
    {
        None = 0,
        IsSlow = 1 << 0,
        Death = 1 << 1,
        Damage = 1 << 2,
        Invincibility = 1 << 3,
        BombCoolDown = 1 << 4
    }
    private PlayerFlags m_playerFlags = PlayerFlags.None;
    /// <summary>
    /// Caches singletons and the transform, records the spawn position, and registers with the
    /// Scheduler, which is what makes ScheduleUpdate run.
    /// </summary>
    protected virtual void Awake()
    {
        m_gameMgr = GameManager.Instance;
        m_input = MyInput.Instance;

        m_transform = this.transform;

        m_startPos = m_transform.position;
        Scheduler.Instance.AddPlayer(this);
    }
    /// <summary>
    /// Advances the extend threshold past a score already held, without awarding lives; both
    /// branches double it, so from 200 a score of 1000 moves it to 400, 800, 1600 and stops.
    /// </summary>
    public void InitExtendCount(float scoreCount)
    {
        while (true)
        {
            if (scoreCount >= m_extendScore)
            {
                if (m_extendScore >= 1600)
                {
                    m_extendScore += m_extendScore;
                }
                else
                {
                    m_extendScore *= 2;
                }
            }
            else
            {
                break;
            }
        }
    }
    /// <summary>
    /// Advances the bomb threshold in steps of 50 past a power count already held; from 50, a count
    /// of 120 moves it to 100, then 150.
    /// </summary>
    public void InitBombUpCount(float powerCount)
    {
        while (true)
        {
            if (powerCount >= m_bombUpPower)
            {
                m_bombUpPower += 50;
            }
            else
            {
                break;
            }
        }
    }
    /// <summary>
    /// Order matters: thresholds first, then invincibility timing, then either the alive path (hit
    /// window, weapon, bomb, movement) or the post-death climb.
    /// </summary>
    public override void ScheduleUpdate(float deltaTime)
    {
        /**
         * エクステンドのチェック
         */
        if (m_gameMgr.scoreCount >= m_extendScore)
        {
            // Only one threshold is passed per call, so a score that jumps over several awards
            // them on successive frames.
            OneUp();

            // Both branches double the threshold, so the next extend needs twice the score.
            if (m_extendScore >= 1600)
            {
                m_extendScore += m_extendScore;
            }
            else
            {
                m_extendScore *= 2;
            }
        }
        // Same one-step-per-frame rule for bombs, with thresholds 50 apart.
        if (m_gameMgr.powerCount >= m_bombUpPower)
        {
            BombUp();

            m_bombUpPower += 50;
        }

        if (GetFlags(PlayerFlags.Invincibility))
        {
            m_invincibilityTimeCount += deltaTime;
            // Ending invincibility also ends the bomb cool-down, so a new bomb is possible only
            // once the previous bomb's invincibility runs out.
            if (m_invincibilityTimeCount >= m_nowInvincibilityTime)
            {
                m_invincibilityTimeCount = 0.0f;
                DisableFlags(PlayerFlags.Invincibility);
                if (GetFlags(PlayerFlags.BombCoolDown))
                {
                    DisableFlags(PlayerFlags.BombCoolDown);
                }
            }
        }
        else
        {
            // Held at zero while not invincible so the next invincible period counts from zero.
            m_invincibilityTimeCount = 0.0f;
        }

        if (GetFlags(PlayerFlags.Death) == false)
        {
            if (GetFlags(PlayerFlags.Damage))
            {
                // With the 0.5 s default and steps of 0.25 s, Death runs on the second step after
                // Damage unless a bomb clears the flag first.
                m_damageBombTimeCount += deltaTime;
                if (m_damageBombTimeCount >= m_damageBombTime)
                {
                    Death();

                    // Returning skips the weapon, bomb and movement for the frame of death.
                    return;
                }
            }
            else
            {
                m_damageBombTimeCount = 0.0f;
            }

            if (m_weapon != null)
            {
                m_weapon.ScheduleUpdate(deltaTime);
            }

            /**
             * ボムの発動のチェック
             */
            if (m_bomb > 0.0f && GetFlags(PlayerFlags.BombCoolDown) == false && m_input.GetButton2Down())
            {
                // A bomb needs stock, no active cool-down and a button press this frame; clearing
                // Damage below is what cancels a pending death.
                m_gameMgr.bulletDestroyFlag = true;
                ItemBase.AutoGet();
                if (m_gameMgr.nowBoss != null)
                {
                    // Using a bomb against a boss marks its current spell as not cleared, as a hit
                    // does in Damage.
                    m_gameMgr.nowBoss.spellcard.spellClearFlag = false;
                }

                DisableFlags(PlayerFlags.Damage);
                EnableFlags(PlayerFlags.Invincibility);
                EnableFlags(PlayerFlags.BombCoolDown);
                // Bomb invincibility uses m_bomInvincibilityTime as the limit the timer counts
                // toward.
                m_nowInvincibilityTime = m_bomInvincibilityTime;

                m_bomb--;

                if (m_bombShotEffectPrefab != null)
                {
                    Instantiate(m_bombShotEffectPrefab, m_transform.position, Quaternion.identity);
                }
                if (m_bombPrefab != null)
                {
                    GameObject obj = Instantiate(m_bombPrefab, m_transform.position, Quaternion.identity) as GameObject;
                    // Parented to the player so the bomb follows the player's movement.
                    obj.transform.parent = m_transform;
                }
            }

            //通常移動と低速移動の分岐
            if (m_input.GetButton3())
            {
                // Holding the slow button shows the slow-move effect and sets IsSlow, which
                // InputMove and Move read for speed.
                m_slowMoveEffectObj.SetActive(true);
                EnableFlags(PlayerFlags.IsSlow);
            }
            else
            {
                m_slowMoveEffectObj.SetActive(false);
                DisableFlags(PlayerFlags.IsSlow);
            }

            MovePad movePad = m_gameMgr.movePad;
            TouchPad touchPad = m_gameMgr.screenTouchPad;
            // Screen touch takes priority over the move pad, which takes priority over the input
            // axes.
            if (touchPad.isTouch)
            {
                // Passes the total drag since the touch began; TouchMove turns it into a per-frame
                // change.
                TouchMove(touchPad.worldTouchPosition - touchPad.worldTouchBeganPosition);
            }
            else if (movePad.isTouch)
            {
                Move(deltaTime, movePad.angle, movePad.direction);
            }
            else
            {
                // Zeroing here makes the next touch drag start from no offset.
                m_lastTouchPos.Set(0f, 0f);

                InputMove(deltaTime);
            }
        }
        else
        {
            // Death state: the player, placed 2 units below the start by Death, climbs at 1 unit
            // per second, about 2 seconds, and the flag clears at the start height; input, bombs
            // and the hit window are skipped meanwhile.
            Vector3 pos = m_transform.position;
            if (m_startPos.y > pos.y)
            {
                pos.y += deltaTime;
            }
            else
            {
                DisableFlags(PlayerFlags.Death);
            }

            m_transform.position = pos;
        }
    }

    public void EnableFlags(PlayerFlags flags)
    {
        m_playerFlags |= flags;
    }

    public void DisableFlags(PlayerFlags flags)
    {
        m_playerFlags &= ~flags;
    }

    public bool GetFlags(PlayerFlags flags)
    {
        // True if any bit of the mask is set, not only when all are.
        return (m_playerFlags & flags) != 0 ? true : false;
    }

    // Update関連メソッド
    public void InputMove(float deltaTime)
    {
        // Only the sign of each axis is used, so an analogue magnitude does not change speed.
        Vector3 pos = m_transform.position;
        m_dir = Vector2.zero;
        float spd = m_speed;
        float ratio = 1.0f;

        if (GetFlags(PlayerFlags.IsSlow))
        {
            spd = m_slowSpeed;
        }

        //縦方向の移動値を計算
        if (m_input.GetAxisRawV() > 0.0f)
        {
            m_dir.y = 1.0f;
        }
        else if (m_input.GetAxisRawV() < 0.0f)
        {
            m_dir.y = -1.0f;
        }
        else {
            m_dir.y = 0.0f;
        }

        //横方向の移動値を計算
        if (m_input.GetAxisRawH() > 0.0f)
        {
            m_dir.x = 1.0f;
        }
        else if (m_input.GetAxisRawH() < 0.0f)
        {
            m_dir.x = -1.0f;
        }
        else {
            m_dir.x = 0.0f;
        }

        //もし斜めだった場合は移動比を修正
        if (m_dir.x != 0.0f && m_dir.y != 0.0f)
        {
            // 0.71 approximates 1/√2 so a diagonal step covers about the same distance as a
            // straight one; at speed 1 over 0.5 s, each axis moves 0.355.
            ratio = 0.71f;
        }

        float add = ratio * spd * deltaTime;
        pos.x += m_dir.x * add;
        pos.y += m_dir.y * add;

        moveRange(ref pos);

        m_transform.position = pos;
    }

    /// <summary>
    /// touchPos is the whole drag since the touch began; subtracting the last value gives this
    /// frame's change, so drags of 0.3 then 0.5 move the player 0.3 then 0.2, one-to-one and
    /// independent of speed and delta time.
    /// </summary>
    public void TouchMove(Vector2 touchPos)
    {
        Vector3 pos = m_transform.position;

        float subX = touchPos.x - m_lastTouchPos.x;
        float subY = touchPos.y - m_lastTouchPos.y;

        m_lastTouchPos.x = touchPos.x;
        m_lastTouchPos.y = touchPos.y;

        pos.x += subX;
        pos.y += subY;

        moveRange(ref pos);

        m_transform.position = pos;
    }

    /// <summary>
    /// Moves along angle at normal or slow speed; dir is tested only for zero, and angle is
    /// truncated to an int before the MyMath lookups.
    /// </summary>
    public void Move(float deltaTime, float angle, Vector2 dir)
    {
        if (dir.x == 0.0f && dir.y == 0.0f)
        {
            return;
        }
        Vector3 pos = m_transform.position;
        float moveDistance = 0.0f;

        float cos = Singleton<MyMath>.Instance.GetCos((int)angle);
        float sin = Singleton<MyMath>.Instance.GetSin((int)angle);

        if (GetFlags(PlayerFlags.IsSlow))
        {
            moveDistance = deltaTime * m_slowSpeed;
        }
        else
        {
            moveDistance = deltaTime * m_speed;
        }

        pos.x += cos * moveDistance;
        pos.y += sin * moveDistance;

        moveRange(ref pos);

        m_transform.position = pos;
    }

    /// <summary>
    /// Clamps each axis independently into the rectangle; with the defaults both axes stay within
    /// -1 to 1.
    /// </summary>
    private void moveRange(ref Vector3 pos)
    {
        if (pos.x > m_moveRangeRightBottom.x)
        {
            pos.x = m_moveRangeRightBottom.x;
        }
        else if (pos.x < m_moveRangeLeftTop.x)
        {
            pos.x = m_moveRangeLeftTop.x;
        }

        if (pos.y > m_moveRangeLeftTop.y)
        {
            pos.y = m_moveRangeLeftTop.y;
        }
        else if (pos.y < m_moveRangeRightBottom.y)
        {
            pos.y = m_moveRangeRightBottom.y;
        }
    }

    /// <summary>
    /// Adds to the weapon's shot power with a cap of 4.0, so 3.5 plus 1 gives 4.0; there is no
    /// lower cap.
    /// </summary>
    public void AddPower(float add)
    {
        float shotPower = m_weapon.shotPower;

        shotPower += add;
        if (shotPower > 4.0f)
        {
            shotPower = 4.0f;
        }

        m_weapon.SetShotPower(shotPower);
    }

    /// <summary>
    /// Below MAX_LIFE adds a life with a sound; at the cap it converts to a bomb, which BombUp
    /// ignores if bombs are also full.
    /// </summary>
    public void OneUp()
    {
        if (m_life < MAX_LIFE)
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE("ExtendSE");
            m_life += 1;
        }
        else {
            BombUp();
        }
    }
    public void BombUp()
    {
        if (m_bomb < MAX_BOMB)
        {
            m_bomb += 1;
        }
    }

    /// <summary>
    /// Restores three lives and leaves bombs and power unchanged; the drop appears at the fixed
    /// point (0, 1, 0).
    /// </summary>
    public void Retry()
    {
        this.m_life = 3.0f;

        //ドロップを落とす
        if (m_retryDropPrefab != null)
        {
            Vector3 dropPos = new Vector3(0.0f, 1.0f, 0.0f);

            Instantiate(m_retryDropPrefab, dropPos, Quaternion.identity);
        }
    }

    public bool isSlow
    {
        get
        {
            return GetFlags(PlayerFlags.IsSlow);
        }
    }

    public int extendScoreCount
    {
        get
        {
            return this.m_extendScore;
        }
    }
    public int bombUpCount
    {
        get
        {
            return this.m_bombUpPower;
        }
    }

    public float shotPower
    {
        set { m_weapon.SetShotPower(value); }
        get { return m_weapon.shotPower; }
    }
    /// <summary>
    /// The setter caps at MAX_BOMB but sets no lower bound.
    /// </summary>
    public float bombCount
    {
        set
        {
            m_bomb = value;
            if (m_bomb > MAX_BOMB)
            {
                m_bomb = MAX_BOMB;
            }
        }
        get { return m_bomb; }
    }
    /// <summary>
    /// The setter caps at MAX_LIFE but sets no lower bound.
    /// </summary>
    public float life
    {
        set
        {
            m_life = value;
            if (m_life > MAX_LIFE)
            {
                m_life = MAX_LIFE;
            }
        }
        get { return m_life; }
    }
    /// <summary>
    /// Replaces the whole flag set at once, bypassing EnableFlags and DisableFlags.
    /// </summary>
    public PlayerFlags playerFlags
    {
        set { m_playerFlags = value; }
        get { return m_playerFlags; }
    }
    public float nowInvincibilityTime
    {
        set { this.m_nowInvincibilityTime = value; }
        get { return this.m_nowInvincibilityTime; }
    }
    public float invincibilityTimeCount
    {
        set { this.m_invincibilityTimeCount = value; }
        get { return this.m_invincibilityTimeCount; }
    }
    public float speed
    {
        set { this.m_speed = value; }
        get { return this.m_speed; }
    }
    public float slowSpeed
    {
        set { this.m_slowSpeed = value; }
        get { return this.m_slowSpeed; }
    }
    public Weapon weapon
    {
        get { return this.m_weapon; }
    }


    /**
     * コライダの所に別のコライダが進入したら呼ばれます
     */
    public override void HitStay(object o)
    {
        // Contacts are ignored during talk. An Enemy hurts only when the player is not invincible
        // and the enemy is enabled, and it is then hit for 10000. A Boss contact calls Damage
        // directly, which does its own invincibility check.
        GameObject collideObj = o as GameObject;
        if (m_gameMgr.isTalk == false)
        {
            if (GetFlags(PlayerFlags.Invincibility) == false && collideObj.tag == "Enemy")
            {
                Enemy enemy = collideObj.GetComponent<Enemy>();
                if (enemy != null && enemy.enemyEnable)
                {
                    Damage();

                    enemy.Damage(10000.0f);
                }
            }
            else if (collideObj.tag == "Boss")
            {
                Damage();
            }
        }
    }

    /// <summary>
    /// Only marks the hit: it records the position, plays the sound and sets Damage, and
    /// ScheduleUpdate calls Death when the window runs out. Ignored while invincible or already
    /// damaged, so repeated contacts count once.
    /// </summary>
    public void Damage()
    {
        if (GetFlags(PlayerFlags.Invincibility) == false
            && GetFlags(PlayerFlags.Damage) == false)
        {

            m_damagePosition = m_transform.position;
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE("PlayerDeathSE");

            if (m_gameMgr.nowBoss != null)
            {
                m_gameMgr.nowBoss.spellcard.spellClearFlag = false;
            }

            EnableFlags(PlayerFlags.Damage);
        }
    }

    /// <summary>
    /// Applies a hit that no bomb cancelled during the window.
    /// </summary>
    private void Death()
    {
        if (GetFlags(PlayerFlags.Damage))
        {
            m_lastTouchPos.Set(0.0f, 0.0f);

            // Loses one life, becomes invincible for m_invincibilityTime and enters the Death
            // state that the climb in ScheduleUpdate ends.
            m_life -= 1;

            EnableFlags(PlayerFlags.Death);

            m_nowInvincibilityTime = m_invincibilityTime;
            EnableFlags(PlayerFlags.Invincibility);

            // Bomb stock is reset to 2 rather than decreased.
            m_bomb = 2.0f;

            DisableFlags(PlayerFlags.Damage);
            m_damageBombTimeCount = 0.0f;

            TouchPad touchPad = m_gameMgr.screenTouchPad;
            touchPad.Reset();

            //※※※　基本的に残機が尽きるとこのDeathは処理されなくなるので、ゲームオーバー時に必要な処理はしない　※※※
            //被弾したらパワーが1段階下にさがる
            float power = m_weapon.shotPower;
            // Drops shot power by one level and truncates, so 3.6 becomes 2.6, then 2.
            power -= 1.0f;
            power = (int)power;
            if (power < 0)
            {
                power = 1.0f;
            }
            m_weapon.SetShotPower(power);

            // Clears bullets, as a bomb does.
            m_gameMgr.bulletDestroyFlag = true;

            //ドロップを落とす
            if (m_deathDropPrefab != null)
            {
                // The drop appears 1.5 units above where the hit happened; the effect placed there
                // is destroyed after 2 seconds.
                Vector3 dropPos = m_damagePosition;
                dropPos.y += 1.5f;

                Instantiate(m_deathDropPrefab, dropPos, Quaternion.identity);
            }

            if (m_deathEffectPrefab != null)
            {
                GameObject obj = (GameObject)Instantiate(m_deathEffectPrefab, m_damagePosition, Quaternion.identity);
                Destroy(obj, 2.0f);
            }

            // Start x and 2 units below the start y, the point the Death-state climb begins from.
            Vector3 pos = m_transform.position;
            pos.x = m_startPos.x;
            pos.y = m_startPos.y - 2.0f;
            m_transform.position = pos;
        }
    }

}
