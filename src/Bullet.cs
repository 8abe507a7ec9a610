/*
 * Drives one projectile per component. ScheduleUpdate either tears the bullet down through
 * DestroyBullet, when the GameManager's bulletDestroyFlag is set and this is not a player bullet,
 * or it counts down m_waitTime and then calls the virtual BulletUpdate. BulletUpdate accelerates
 * within the speed limits, moves along m_dir, turns shotAngle toward m_gravityAngle and removes
 * the bullet once it leaves ±m_range. The shotAngle setter and Reflect keep m_dir and m_shotAngle
 * in step; since m_dir is private, subclasses steer by assigning shotAngle. HitStay applies damage
 * by the hit object's tag while the Enable flag is set, and Awake must run first because the other
 * paths use the cached m_transform and m_gameMgr.
 */
using UnityEngine;

/// <summary>
/// 実際はBaseでもなんでもないBullet基礎クラス
/// </summary>
public class Bullet : MonoBehaviourEx {

    /// <summary>
    /// Bit flags combined with | and &amp;; only Enable is tested in this class, where it gates all
    /// of HitStay.
    /// </summary>
    public enum BulletFlags {
        None = 0,                   //何も指定なし
        Enable = 1 << 0,            //当たり判定有効
        GrazeEnable = 1 << 1,        //かすり判定有効
        Default = Enable | GrazeEnable,  //デフォルト
    }
    
    #region プロパティ

    #region public

    /// <summary>
    /// Read-only; it changes only through the shotAngle setter, Reflect or CopyParams.
    /// </summary>
    public Vector2 direction { get { return m_dir; } }  //移動方向

    /// <summary>
    /// Shares m_range with moveRange; RangeCheck treats it as half-extents of a box centred on the
    /// origin.
    /// </summary>
    public Vector2 range {
        get { return m_range; }
        set { m_range = value; }
    }

    /// <summary>
    /// World units per second: BulletUpdate moves speed * deltaTime along m_dir, and it is clamped
    /// only while accel is non-zero.
    /// </summary>
    public float speed {
        get { return m_speed; }
        set { m_speed = value; }
    }

    public float attack {
        get { return m_attack; }
        set { m_attack = value; }
    }

    public float accel {
        get { return m_accel; }
        set { m_accel = value;}
    }

    public float maxSpeed {
        get { return m_maxSpeed; }
        set { m_maxSpeed = value; }
    }

    public float minSpeed {
        get { return m_minSpeed; }
        set { m_minSpeed = value; }
    }

    /// <summary>
    /// Turn rate in degrees per second toward gravityAngle; 0 disables the turn in BulletUpdate.
    /// </summary>
    public float gravity {
        get { return m_gravity; }
        set { m_gravity = value; }
    }
    public float gravityAngle {
        get { return m_gravityAngle; }
        set { m_gravityAngle = value; }
    }

    /// <summary>
    /// BulletChangeArea replaces only bullets with a count above 0 and sets the count back to 0.
    /// </summary>
    public int reflectCount {
        get { return m_reflectCount; }
        set { m_reflectCount = value; }
    }

    /// <summary>
    /// Laser bullets are not destroyed by HitStay after a hit.
    /// </summary>
    public bool isLaser { get { return m_isRay; } }

    /// <summary>
    /// BulletDestroyArea removes a bullet only when this id equals the area's own id.
    /// </summary>
    public int id {
        get { return m_id; }
        set { m_id = value; }
    }

    #region Bullet基礎クラスで使用しているもの

    /// <summary>
    /// 移動可能範囲
    /// </summary>
    public Vector2 moveRange {
        get { return m_range; }
        set { m_range = value; }
    }

    /// <summary>
    /// 座標
    /// </summary>
    public Vector3 position {
        // Goes through m_transform, so it is usable only after Awake has cached it.
        get { return m_transform.position; }
        set { m_transform.position = value; }
    }

    /// <summary>
    /// 開始までの待ち時間
    /// </summary>
    public float waitTime {
        // While above 0, ScheduleUpdate spends deltaTime on this instead of moving the bullet.
        get { return m_waitTime; }
        set { m_waitTime = value; }
    }

    #endregion    
    #endregion
    
    #region BulletFlags

    public void EnableFlags(BulletFlags flags) {
        m_bulletFlags |= flags;
    }

    public void DisableFlags(BulletFlags flags) {
        m_bulletFlags &= ~flags;
    }

    public bool GetFlags(BulletFlags flags) {
        // True when any requested bit is set, e.g. GetFlags(Default) is true with only GrazeEnable
        // left on.
        return (m_bulletFlags & flags) != BulletFlags.None ? true : false;
    }

    #endregion

    /// <summary>
    /// 弾の回転
    /// </summary>
    public float shotAngle {
        get {
            return m_shotAngle;
        }
        set {
            // The cast truncates toward zero, so 45.7 aims m_dir at 45 and -0.5 aims it at 0,
            // while m_shotAngle keeps the exact value.
            m_dir.x = Singleton<MyMath>.Instance.GetCos((int)value);
            m_dir.y = Singleton<MyMath>.Instance.GetSin((int)value);
            m_shotAngle = value; 
        }
    }
    /// <summary>
    /// 弾を消す
    /// 消えるエフェクトもあり
    /// </summary>
    public void DestroyBullet() {
        // The death effect is removed 2 seconds later.
        if (m_deathEffect != null) {

            GameObject effect = Instantiate(m_deathEffect, m_transform.position, Quaternion.identity) as GameObject;
            if (effect != null) {
                Destroy(effect, 2f);
            }
        }
        // Moves the object to (5000, 5000), far beyond the default ±4 range, before DestroyEx.
        gameObject.transform.position = new Vector3(5000.0f, 5000.0f, 0);
        DestroyEx( gameObject );
    }

    public Transform shotParentTransform { set { m_shotParentTrans = value; } }

    /// <summary>
    /// 指定座標の方へ角度を向ける
    /// </summary>
    public void SetAimAngle(Vector2 targetPos) {
        // Aims from the bullet's current position, so the call must come after the position is
        // set.
        shotAngle = GetAimAngle(m_transform.position, targetPos); 
    }

    /// <summary>
    /// ある地点から地点に対しての角度を取得する
    /// </summary>
    public static float GetAimAngle(Vector2 v1, Vector2 v2) {
        // Returns degrees from -180 to 180, e.g. (0,0) to (1,1) gives 45 and (0,0) to (-1,0) gives
        // 180.
        float x = v2.x - v1.x,
              y = v2.y - v1.y;

        float angle = Mathf.Atan2(y, x);
        //Radian to Degree
        return angle * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Copies motion and flag state only; attack, range, waitTime, id and reflectCount keep this
    /// bullet's own values.
    /// </summary>
    public void CopyParams(Bullet bullet) {
        m_speed = bullet.m_speed;
        m_angle = bullet.m_angle;
        
        m_accel = bullet.m_accel;

        m_bulletFlags = bullet.m_bulletFlags;

        m_dir =  bullet.m_dir;
        m_shotAngle = bullet.m_shotAngle;
        m_gravity = bullet.m_gravity;
        m_gravityAngle = bullet.m_gravityAngle;
        m_maxSpeed = bullet.m_maxSpeed;
        m_minSpeed = bullet.m_minSpeed;
    }

    /// <summary>
    /// バレット複製
    /// </summary>
    public GameObject Clone() {

        // Copies the whole GameObject at the same pose, and the copy runs its own Awake.
        return Instantiate(gameObject, m_transform.position, m_transform.rotation) as GameObject;
    }

    /// <summary>
    /// 反射
    /// </summary>
    /// <param name="x">反射軸</param>
    /// <param name="y">反射軸</param>
    /// <param name="flag">方向均等に反射するかどうか</param>
    public void Reflect(float x, float y, bool flag) {
        // With flag set, each component is scaled, e.g. x=-1, y=1 turns (0.6, 0.8) into (-0.6,
        // 0.8), about 126.87 degrees.
        if (flag) {
            m_dir.x *= x;
            m_dir.y *= y;

            float angle = Mathf.Atan2(m_dir.y, m_dir.x);

            m_shotAngle = angle * Mathf.Rad2Deg;
        } else {
            // Without flag, the sign of x and y forces the sign of each component and 0 leaves it
            // alone, e.g. x=1 turns (-0.6, 0.8) into (0.6, 0.8).
            if (x > 0) {
                if (m_dir.x < 0) {
                    m_dir.x *= -1;
                }
            } else if (x < 0) {
                if (m_dir.x > 0) {
                    m_dir.x *= -1;
                }
            }

            if (y > 0) {
                if (m_dir.y < 0) {
                    m_dir.y *= -1;
                }
            } else if (y < 0) {
                if (m_dir.y > 0) {
                    m_dir.y *= -1;
                }
            }

            // m_shotAngle is written directly rather than through the setter, so m_dir keeps its
            // exact reflected value instead of an integer-degree one.
            float angle = Mathf.Atan2(m_dir.y, m_dir.x);

            m_shotAngle = angle * Mathf.Rad2Deg;
        }
    }

    public override void HitStay(object o) {
        GameObject obj = o as GameObject;

        //有効フラグがある場合
        if (GetFlags(BulletFlags.Enable)) {

            
            bool player = false,
                 enemy  = false,
                 boss   = false;

            if (obj.tag == "Player") {
                player = true;//プレイヤー
            } else if (obj.tag == "Enemy") {
                enemy = true;//敵
            } else if (obj.tag == "Boss") {
                boss = true;//ボス
            }

            //会話中じゃなければダメージを与えられる
            if (!Singleton<GameManager>.Instance.isTalk) {
                // Score is added for an Enemy only when its EnemyClass.Enemy component is found,
                // whereas the boss branch adds score even without a Boss component.
                if (player || enemy) {

                    //プレイヤー
                    if (player) {
                        PlayerController player_p = obj.GetComponent<PlayerController>();
                        player_p.Damage();
                    }
                    //敵
                    else {
                        EnemyClass.Enemy enemy_ = obj.GetComponent<EnemyClass.Enemy>();

                        if (enemy_ != null) {

                            // A one-shot bullet deals attack once; a hitStay bullet keeps Enable
                            // and can keep dealing attack * staticFPS on later contacts.
                            if (!m_hitStay) {
                                enemy_.Damage(m_attack);
                            } else {
                                enemy_.Damage(m_attack * m_gameMgr.staticFPS);
                            }
                            //攻撃を当てる度にプレイヤーのスコア追加
                            Singleton<GameManager>.Instance.score += HIT_SCORE;
                        }
                    }

                    CreateHitEffect();

                    //レーザー以外は当たる事によって消える
                    if (!m_hitStay) {
                        // Clearing Enable makes later HitStay calls do nothing, so a non-hitStay
                        // laser damages only once but stays on screen.
                        DisableFlags(BulletFlags.Enable);
                    }
                    if (!m_isRay) {
                        DestroyEx(gameObject);
                    }

                } else if (boss) {
                    EnemyClass.Boss boss_ = obj.GetComponent<EnemyClass.Boss>();
                    if (boss_ != null) {
                        if (!m_hitStay) {
                            boss_.Damage(m_attack);
                        } else {
                            boss_.Damage(m_attack * m_gameMgr.staticFPS);
                        }
                    }
                    Singleton<GameManager>.Instance.score += HIT_SCORE;

                    CreateHitEffect();

                    //レーザー以外は当たる事によって消える
                    if (!m_hitStay) {
                        DisableFlags(BulletFlags.Enable);
                    }

                    if (!m_isRay) {
                        DestroyEx(gameObject);
                    }
                }
            } else {
                //当たる事によって消える
                if (!m_hitStay) {
                    // During a talk no damage is dealt, but the bullet is still disabled or
                    // destroyed for any tag; outside a talk, untagged objects leave it untouched.
                    DisableFlags(BulletFlags.Enable);
                }

                if (!m_isRay) {
                    DestroyEx(gameObject);
                }    
            }
        }
    }

    /// <summary>
    /// The bounds are inclusive: with range (4, 4), x = 4 is destroyed and x = 3.99 is kept.
    /// </summary>
    public void RangeCheck(Vector2 pos) {
        //横
        if (pos.x >= m_range.x) {
            DestroyEx(gameObject);
        } else if (pos.x <= -m_range.x) {
            DestroyEx(gameObject);
        }

        //縦
        if (pos.y >= m_range.y) {
            DestroyEx(gameObject);
        } else if (pos.y <= -m_range.y) {
            DestroyEx(gameObject);
        }
    }

    private void CreateHitEffect() {

        if (m_hitEffect != null) {

            GameObject effect = Instantiate(m_hitEffect, m_transform.position, Quaternion.identity) as GameObject;
            // The effect is removed 2 seconds after it is spawned.
            Destroy(effect, 2f);
        }
    }
    #endregion
    
    /// <summary>
    /// Subclass overrides call base.Awake first, because m_transform and m_gameMgr are set here.
    /// </summary>
    protected virtual void Awake() {

        m_transform = this.GetComponent<Transform>();
        m_gameMgr = Singleton<GameManager>.Instance;//ゲームマネージャ取得

        AddSchedule();
    }

    protected override void OnDestroyEx() {
        // Paired with AddSchedule in Awake; overrides call base so it still runs.
        RemoveSchedule();
    }

    public override void ScheduleUpdate(float deltaTime) {
        
        // Player bullets are exempt from bulletDestroyFlag; the sprite-rotation step below is
        // skipped on this path.
        if (m_gameMgr.bulletDestroyFlag && !m_isPlayerBullet) {

            DestroyBullet();

        } else {
            // With waitTime 0.5 and deltaTime 0.2, it falls to 0.3, 0.1 and then -0.1, and the
            // bullet first moves on the fourth update.
            if (m_waitTime <= 0) {
                
                BulletUpdate(deltaTime);

            } else {
                m_waitTime -= deltaTime;
            }


            // Runs even while waiting, so a delayed bullet already faces its shot direction.
            if (m_angle) {
                m_transform.rotation = Quaternion.Euler(new Vector3(0, 0, m_angleOffset + m_shotAngle));
            }
        }
    }

    protected virtual void BulletUpdate(float deltaTime) {
        // g_pos is static scratch shared by every bullet and is only meaningful within this call.
        g_pos = m_transform.position;

        //移動加速度があった場合
        if (m_accel != 0) {

            m_speed += m_accel * deltaTime;
            // With speed 1, accel 2 and deltaTime 0.5 the speed would reach 2, but the default
            // maxSpeed of 1 holds it at 1.
            m_speed = Mathf.Clamp(m_speed, m_minSpeed, m_maxSpeed);
        }

        //位置移動
        g_t = m_speed * deltaTime;
        // Moves along the direction from before this update's gravity turn; the new angle takes
        // effect on the next update.
        g_pos.x += m_dir.x * g_t;
        g_pos.y += m_dir.y * g_t;

        m_transform.position = g_pos;

        //向き重力演算
        if (m_gravity != 0) {
            //目標の角度より大きい
            if (shotAngle > m_gravityAngle) {
                // With shotAngle 90, gravityAngle 0, gravity 30 and deltaTime 0.5, the angle
                // becomes 75.
                shotAngle -= m_gravity * deltaTime;
            }
            //目標の方が大きい時
            else if (shotAngle < m_gravityAngle) {
                shotAngle += m_gravity * deltaTime;
            }
        }
        //範囲外に出たら消す
        RangeCheck(g_pos);
    }

    #region メンバ
    /// <summary>
    /// Static, so all Bullet instances share these temporaries.
    /// </summary>
    protected static Vector3 g_pos;
    protected static float g_t;

    //使用コンポーネント
    protected GameManager m_gameMgr;

    BulletFlags m_bulletFlags = BulletFlags.Default; //各種判定等フラグ
    private int m_id;                               //判別用番号
    
    //変形情報
    protected Transform m_transform;
    protected Transform m_shotParentTrans;
    
    private float       m_shotAngle;
    /// <summary>
    /// Until shotAngle is assigned, the bullet moves along +y while shotAngle reads 0.
    /// </summary>
    private Vector2     m_dir = new Vector2(0.0f, 1.0f);
    float m_timeCount;              //生存時間

    //弾の基本情報
    [SerializeField] protected float m_attack   = 1.0f; //攻撃力
    [SerializeField] protected float m_speed    = 1.0f; //弾速
    [SerializeField] protected float m_maxSpeed = 1.0f; //弾の最大速度
    [SerializeField] protected float m_waitTime = 0.0f; //行動開始までの待ち時間
    [SerializeField] protected float m_minSpeed = 0.0f; //弾の最低速度
    [SerializeField] protected float m_accel    = 0.0f; //加速度
    [SerializeField] protected float m_sinDir   = 1.0f; //正弦波移動用向き
    [SerializeField] protected float m_angleOffset = 0; //画像の向き補正
    /// <summary>
    /// Applies only while non-zero.
    /// </summary>
    [SerializeField] protected float m_gravity = 0;       //目標角度への回転速度
    [SerializeField] protected float m_gravityAngle = 0;    //目標角度

    //判定等
    [SerializeField] protected bool m_isRay = false;      //レーザーかどうか
    /// <summary>
    /// When set, ScheduleUpdate rotates the sprite to m_angleOffset + m_shotAngle about z.
    /// </summary>
    [SerializeField] protected bool m_angle = false;      //画像を弾の方向に回転させるかどうか

    /// <summary>
    /// Keeps Enable on after a hit and multiplies damage by staticFPS.
    /// </summary>
    [SerializeField] protected bool m_hitStay = false; //持続的にダメージを与えるかどうか
    [SerializeField] protected int m_reflectCount = 0; //反射数
    /// <summary>
    /// Player bullets ignore GameManager.bulletDestroyFlag in ScheduleUpdate.
    /// </summary>
    [SerializeField] protected bool m_isPlayerBullet = false; //プレイヤーの弾かどうか

    [SerializeField] protected Vector2 m_range = new Vector2(4.0f, 4.0f); //消える座標

    [SerializeField] protected GameObject m_deathEffect;    //死んだ時のエフェクト
    [SerializeField] protected GameObject m_hitEffect;    //当たった時のエフェクト

    /// <summary>
    /// Added per hit on an enemy or boss, never for hits on the player.
    /// </summary>
    private const int HIT_SCORE = 10;                   //当てる事によって入るスコア
    #endregion
}
