/*
 * Reflects bullets that touch a wall. When an object with the target tag and a Bullet component
 * overlaps and still has reflections left, the bullet either reflects in place using the
 * configured axis signs or, when a replacement prefab is set, is swapped for that prefab. The
 * replacement takes the old angle and range, is reflected, gets a speed from the per-difficulty
 * table or the old bullet, and the original is destroyed.
 */
namespace Shot {
using UnityEngine;

    /// <summary>
    ///     反射するオブジェクトを生成する.
    ///     弾幕アタック時に生成するやつ
    /// </summary>
    public class BounceWall : MonoBehaviourEx {
        /// <summary>
        ///     タグを指定.
        /// </summary>
        [SerializeField]
        private string m_targetTag;

        /// <summary>
        ///     反射方向で、X成分.
        ///     -1を指定すると左右反射
        /// </summary>
        [SerializeField]
        private float m_dirX = -1f;

        /// <summary>
        ///     反射方向で、Y成分.
        ///     -1を指定すると上下反射
        /// </summary>
        [SerializeField]
        private float m_dirY = -1f;

        [SerializeField]
        private GameObject m_changeBulletPrefab;

        [SerializeField]
        private bool m_changeSpeedEnable;

        [SerializeField]
        private DifficultyParamsFloat m_changeSpeed = new DifficultyParamsFloat(2, 2, 2, 2);

        GameManager m_gameMgr;

        private void Awake() {
            // Cached once for the difficulty lookup.
            m_gameMgr = Singleton<GameManager>.Instance;
        }

        public override void HitStay(object o) {
            GameObject hitObject = o as GameObject;
            if (m_targetTag == hitObject.tag) {
                Bullet bul = hitObject.GetComponent<Bullet>();
                if (bul != null) {
                    // Bullets with no reflections left pass through untouched.
                    if (bul.reflectCount > 0) {
                        bul.reflectCount -= 1;
                        if (m_changeBulletPrefab != null) {
                            // The old bullet is zeroed and destroyed anyway; the new bullet keeps
                            // its prefab's own reflectCount.
                            bul.reflectCount = 0;
                            GameObject newBul = Instantiate(m_changeBulletPrefab, hitObject.transform.position, Quaternion.identity) as GameObject;

                            Bullet changeBul = newBul.GetComponent<Bullet>();
                            // Angle is copied before Reflect, so the reflection acts on the old
                            // bullet's heading.
                            changeBul.shotAngle = bul.shotAngle;
                            changeBul.range = bul.range;
                            changeBul.Reflect(m_dirX, m_dirY, false);
                            if (m_changeSpeedEnable) {
                                // Extra reads the last slot (3), as ShotObject does.
                                changeBul.speed = m_changeSpeed[m_gameMgr.difficulty == GameManager.DifficultyMode.Extra ? 3 : (int)m_gameMgr.difficulty];
                            }
                            else {
                                changeBul.speed = bul.speed;
                            }

                            // Removed only after its angle, range and speed have been copied.
                            MonoBehaviourEx.DestroyEx(hitObject);
                        }
                        else {
                            // Without a replacement the same bullet reflects and keeps its count
                            // minus one.
                            bul.Reflect(m_dirX, m_dirY, false);
                        }
                    }
                }
            }
        }
    }
}
