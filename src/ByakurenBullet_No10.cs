/*
 * Carries a ring of m_circleBulletCount child bullets. Awake spawns them with speed 0, and each
 * BulletUpdate first moves the carrier through the base class, then sets child i on a circle of
 * radius m_scale around it at angle m_rad * i + m_circleRotate. The radius grows to m_maxScale and
 * then shrinks at half rate down to m_minScale, while the growth rate itself decays to a floor.
 * The carrier destroys itself once every child reference is gone, and its OnDestroyEx removes any
 * children still alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class ByakurenBullet_No10 : Bullet {
    //弾リスト
    private List<Bullet> m_bulletList = new List<Bullet>();

    //プレハブ
    [SerializeField] private GameObject m_bulletPrefab;

    [SerializeField] private GameObject m_circleObject;

    //円に配置される分裂弾の数
    [SerializeField] private int m_circleBulletCount = 10;

    [SerializeField] private float m_rotateSpeed = 1;

    //分散する大きさを変えていく
    [SerializeField] private float m_scaleingSpeed = .1f;
    [SerializeField] private float m_minScaleingSpeed = .05f;
    [SerializeField] private float m_subScalingSpeed = .1f;


    private float m_rad;

    //分裂に使う変数
    [SerializeField] private float m_maxScale = 4;
    [SerializeField] private float m_minScale = .5f;

    private bool m_shrinking;

    private float m_scale_speed;

    private float m_scale;

    private float m_circleRotate;
    
    protected override void Awake() {
        base.Awake();

        // Spacing in degrees, e.g. 10 bullets gives 36; it is converted to radians only after the
        // loop because Instantiate and shotAngle take degrees.
        m_rad = 360f / m_circleBulletCount;


        for (int i = 0; i < m_circleBulletCount; i++) {
            GameObject obj = Instantiate(m_bulletPrefab, transform.position, Quaternion.Euler(0, 0, m_rad * i)) as GameObject;
            Bullet bullet = obj.GetComponent<Bullet>();

            // Speed 0 keeps the children's own BulletUpdate from moving them, so the carrier alone
            // places them.
            bullet.speed = 0;
            bullet.shotAngle = m_rad * i;
            m_bulletList.Add(bullet);
        }
        m_rad = m_rad * Mathf.Deg2Rad;

        m_scale_speed = m_scaleingSpeed;
    }
    
    protected override void BulletUpdate(float deltaTime) {

        base.BulletUpdate(deltaTime);

        int checkCount = 0;

        for (int i = 0; i < m_bulletList.Count; i++) {
            // Unity objects destroyed elsewhere compare equal to null, so they count toward
            // checkCount.
            if (m_bulletList[i] != null) {
                Vector3 pos = m_bulletList[i].gameObject.transform.position;
                // With 36-degree spacing, no rotation and m_scale 1, child 2 sits at (0.309,
                // 0.951) from the carrier.
                pos.x = Mathf.Cos(m_rad * i + m_circleRotate) * m_scale + transform.position.x;
                pos.y = Mathf.Sin(m_rad * i + m_circleRotate) * m_scale + transform.position.y;

                m_bulletList[i].gameObject.transform.position = pos;
            } else {
                //nullが出たら数を増やす
                checkCount++;
            }
        }
        //nullが出た数とリストの数が一緒であればすべての要素がnullであるという事なのでオブジェクトを破壊する
        if (m_bulletList.Count == checkCount) {
            // An empty list also matches (0 == 0), so a carrier with no children is destroyed on
            // its first update.
            DestroyEx(gameObject);
            return;
        }

        m_circleObject.transform.localScale = new Vector3(m_scale, m_scale, 1);
        m_circleRotate += m_rotateSpeed * deltaTime;

        // m_scale starts at 0 and grows below m_minScale unclamped; once m_shrinking is set it
        // stays set.
        if (!m_shrinking) {
            m_scale += m_scale_speed * deltaTime;
        } else {
            m_scale -= (m_scale_speed / 2) * deltaTime;
        }

        if (m_scale >= m_maxScale) {
            m_scale = m_maxScale;
            m_shrinking = true;
        } else if (m_scale <= m_minScale) {
            if (m_shrinking) {
                m_scale = m_minScale;
            }
        }

        // Falls by m_subScalingSpeed per second down to m_minScaleingSpeed, e.g. from 0.1 at 0.1
        // per second it reaches the 0.05 floor after 0.5 seconds.
        m_scale_speed -= Time.deltaTime * m_subScalingSpeed;
        if (m_scale_speed <= m_minScaleingSpeed) {
            m_scale_speed = m_minScaleingSpeed;
        }
    }

    protected override void OnDestroyEx() {
        //もし爆破フラグが有効なら中の弾を消す演出を行うが、有効じゃない時はidによって破壊のフラグが違うので
        //普通に何もなく破壊する
        if (m_gameMgr.bulletDestroyFlag) {
            for (int i = 0; i < m_bulletList.Count; i++) {
                if (m_bulletList[i] != null) {
                    m_bulletList[i].DestroyBullet();
                }
            }
        } else {
            for (int i = 0; i < m_bulletList.Count; i++) {
                if (m_bulletList[i] != null) {
                    DestroyEx(m_bulletList[i].gameObject);
                }
            }
        }

        // Runs last so the base class still performs its own teardown.
        base.OnDestroyEx();
    }
}
