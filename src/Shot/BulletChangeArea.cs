/*
 * Replaces any bullet with m_targetTag and a reflectCount above 0 with an instance of
 * m_changeBulletPrefab at the same position and shot angle. The new bullet's speed is chosen from
 * m_newSpeed by difficulty, and the original is then destroyed.
 */
using UnityEngine;
namespace Shot {
    /// <summary>
    /// 内部に入ると弾の種類を変えるコリジョン
    /// </summary>
    public class BulletChangeArea : MonoBehaviourEx {

        [SerializeField] GameObject m_changeBulletPrefab;            //変更する弾プレハブ

        [SerializeField] string m_targetTag = "Bullet";

        [SerializeField] DifficultyParamsFloat m_newSpeed = new DifficultyParamsFloat(1f, 1f, 1f, 1f);      //新しい弾速

        private GameManager m_gameMgr;
        private int m_difficulty;


        private void Awake() {
            m_gameMgr = Singleton<GameManager>.Instance;
            // Extra maps to index 3 and every other mode uses its enum value as the index into
            // m_newSpeed.
            m_difficulty = m_gameMgr.difficulty == GameManager.DifficultyMode.Extra ? 3 : (int)m_gameMgr.difficulty;
        }

        //Hit
        public override void HitStay(object o) {
            GameObject hitObject = o as GameObject;

            if(m_targetTag == hitObject.tag){
                Bullet bullet = hitObject.GetComponent<Bullet>();

                if (bullet != null) {

                    // Bullets that never reflected pass through unchanged.
                    if (bullet.reflectCount > 0) {
                        GameObject newBulletObj = Instantiate(m_changeBulletPrefab, hitObject.transform.position, Quaternion.identity) as GameObject;
                        Bullet newBullet = newBulletObj.GetComponent<Bullet>();

                        newBullet.shotAngle = bullet.shotAngle;
                        newBullet.speed = m_newSpeed[m_difficulty];
                        // Zeroing the count makes any later HitStay on the same object skip it.
                        bullet.reflectCount = 0;
                        DestroyEx(hitObject);
                    }
                }
            }
        }
    }
}
