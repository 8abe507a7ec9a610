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
            GameObject obj = o as GameObject;

            // Only bullets with m_targetTag whose id equals this area's id are removed.
            if (obj.tag == m_targetTag) {
                Bullet bullet = obj.GetComponent<Bullet>();

                if (bullet.id == m_id) {
                    if (m_destroyEffectPrefab != null) {
                        Instantiate(m_destroyEffectPrefab, obj.transform.position, Quaternion.identity);
                    }
                    DestroyEx(obj);
                }
            }
        }
    }
}
