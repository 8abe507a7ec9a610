/*
 * Destroys bullets tagged m_targetTag whose id equals m_id, spawning m_destroyEffectPrefab at the
 * spot when it is set.
 */
using UnityEngine;
namespace Shot {
    public class BulletDestroyArea : MonoBehaviourEx {

        [SerializeField] int m_id;
        [SerializeField] GameObject m_destroyEffectPrefab;      //破壊エフェクトプレハブ

        [SerializeField] string m_targetTag = "Bullet";

        private void Awake() {
        }

        //Hit
        public override void HitStay(object o) {
            GameObject hitObject = o as GameObject;

            // Only bullets with m_targetTag whose id equals this area's id are removed.
            if (hitObject.tag == m_targetTag) {
                Bullet bullet = hitObject.GetComponent<Bullet>();

                // Both ids default to 0, so bullets with an unassigned id match an area with an
                // unassigned id.
                if (bullet.id == m_id) {
                    if (m_destroyEffectPrefab != null) {
                        // Unlike Bullet's own effects, this instance is given no timed Destroy
                        // here.
                        Instantiate(m_destroyEffectPrefab, hitObject.transform.position, Quaternion.identity);
                    }
                    DestroyEx(hitObject);
                }
            }
        }
    }
}
