/*
 * Holds one spell card's tuning values and the objects it brings on and off stage. Awake
 * deactivates the card's own GameObject, so it stays hidden until something else activates it.
 * ActiveSpell then switches on the linked shot and move objects. BombEffect shows the card image,
 * plays the sound effect and runs the stage effect. DestroySpell removes the linked objects and
 * the card itself, then sets the stage effect back to -1. The properties expose life, time limit,
 * score and invincibility, and spellName is looked up in SpellcardList by m_spellID.
 */
using UnityEngine;

namespace EnemyClass
{
    public class Spellcard : MonoBehaviourEx
    {
        /// <summary>
        /// The default -1 makes SpellcardList.GetSpellName return an empty string.
        /// </summary>
        [SerializeField] int m_spellID = -1;
        [SerializeField] float m_life = 1000;
        [SerializeField] float m_timeLimit = 60;
        [SerializeField] int m_score = 10000;
        [SerializeField] GameObject[] m_shotObjects; // 自分以外の消したいオブジェクトは非アクティブで置いておいて、このスペルカードが始まったら、表示する（アクティブ）という方法をとるのでセット
        [SerializeField] GameObject[] m_moveObjects; // 上に同じ
        [SerializeField] GameObject m_dropItemsPrefab;   // 敵が消滅した位置にドロップする
        [SerializeField] GameObject m_spellImagePrefab;
        [SerializeField] Transform m_dropPosition;
        [SerializeField] string m_bombSE_Name = "EnemyBombSE";
        [SerializeField] int m_stageEffectID = -1;
        [SerializeField] bool m_invincibility = false;
        /// <summary>
        /// Starts true, and only the spellClearFlag setter changes it in this class.
        /// </summary>
        bool m_spellCardClearFlag = true;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Drop()
        {
            if(m_dropItemsPrefab != null)
            {
                // m_dropPosition is read only when a prefab is set, so cards that drop nothing may
                // leave it empty.
                Instantiate(m_dropItemsPrefab, m_dropPosition.position, Quaternion.identity);
            }
        }

        public void BombEffect()
        {
            if(m_spellImagePrefab != null)
            {
                GameObject spellImage = Instantiate(m_spellImagePrefab);
                SoundPlayer.Instance.playSE(m_bombSE_Name);
                // The image instance is destroyed after 2 seconds. The sound effect plays only
                // when an image prefab is set, but the stage effect below runs either way.
                Destroy(spellImage, 2.0f);
            }

            // ステージエフェクト
            StageBackground.Instance.StageEffect(m_stageEffectID);
        }
        
        public void DestroySpell()
        {
            for(var i=0; i<m_shotObjects.Length; i ++)
            {
                DestroyEx(m_shotObjects[i]);
            }

            for (var i = 0; i < m_moveObjects.Length; i++)
            {
                DestroyEx(m_moveObjects[i]);
            }

            DestroyEx(gameObject);

            // ステージエフェクトを戻す
            StageBackground.Instance.StageEffect(-1);
        }

        public void ActiveSpell()
        {
            if(m_shotObjects != null)
            {
                for (var i = 0; i < m_shotObjects.Length; i++)
                {
                    m_shotObjects[i].SetActive(true);
                }
            }

            if(m_moveObjects != null)
            {
                for (var i = 0; i < m_moveObjects.Length; i++)
                {
                    m_moveObjects[i].SetActive(true);
                }
            }
        }

        public bool spellClearFlag
        {
            get
            {
                return m_spellCardClearFlag;
            }

            set
            {
                m_spellCardClearFlag = value;
            }
        }

        public int spellID
        {
            get { return m_spellID; }
        }

        public string spellName
        {
            // Gives an empty string when m_spellID is -1 or past the end of the loaded list.
            get { return SpellcardList.Instance.GetSpellName(m_spellID); }
        }

        public float life
        {
            get { return m_life; }
            set { m_life = value; }
        }

        public float timeLimit
        {
            get { return m_timeLimit; }
        }

        public int score
        {
            get { return m_score; }
        }

        public bool invincibility
        {
            get { return m_invincibility; }
        }
    }
}
