/*
 * Each BulletUpdate moves the bullet through the base class, searches EnemyManager for the nearest
 * enabled Enemy or Boss during the first 2 seconds of movement, and then sets shotAngle straight
 * at the held target. After the search window, the bullet keeps steering toward the last target
 * found.
 */
using UnityEngine;
using EnemyClass;

public class HomingBullet : Bullet {

    Scheduler m_schedule;
    EnemyManager m_enemyMgr;

    //追尾対象
    private Transform m_target;

    //角度
    private float m_deltaAngle;

    private float m_count;

    public HomingBullet() {
    }

    protected override void Awake() {
        base.Awake();

        m_schedule = Singleton<Scheduler>.Instance;

        m_enemyMgr = Singleton<EnemyManager>.Instance;
        // SearchEnemy reads m_transform, which base.Awake has already cached.
        SearchEnemy();

        m_transform = GetComponent<Transform>();
    }

    private void SearchEnemy() {
        if (m_enemyMgr.enemyList.Count > 0) {
            EnemyBase nearestEnemy = null;

            // Starting value; enemies 9999 or more units away are never chosen.
            float nearest = 9999f;
            float distance = 0f;

            foreach (EnemyBase enemy in m_enemyMgr.enemyList) {
                if (enemy != null && enemy.enemyEnable && enemy.gameObject != null) {
                    if (enemy.gameObject.tag == "Enemy" || enemy.gameObject.tag == "Boss") {
                        distance = Mathf.Abs(Vector2.Distance(m_transform.position, enemy.position));
                        if (distance < nearest) {
                            nearest = distance;
                            nearestEnemy = enemy;
                        }
                    }
                }
            }

            if (nearestEnemy != null && nearestEnemy.gameObject != null) {
                m_target = nearestEnemy.gameObject.transform;
            }
        } else { 
            // Only an empty list clears the target; a non-empty list with no valid enemy keeps the
            // previous one.
            m_target = null;
        }
    }

    protected override void BulletUpdate(float deltaTime) {
        // Counts only while BulletUpdate runs, so the wait before movement does not shorten the
        // search window.
        m_count += deltaTime;

        base.BulletUpdate(deltaTime);

        if (m_count < 2f ) {
            SearchEnemy();
        }

        //標的があるならば
        if (m_target != null) {
            // A destroyed target compares equal to null, after which the bullet flies straight at
            // its last angle.
            shotAngle = GetAimAngle(m_transform.position, m_target.position);
        }
    }
}
