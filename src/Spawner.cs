/*
 * Waits until the game manager's spawn timer reaches m_time, then instantiates the prefabs in
 * array order, one every m_delay seconds. Each spawn appears at the spawner's position plus an
 * optional random offset. After each spawn the spawner moves by m_positionShift, so successive
 * spawns line up. When all prefabs are out it destroys itself if m_autoDestroy is set. A boss
 * spawner also records the Boss in the game manager and raises the bullet destroy flag.
 */
using EnemyClass;
using UnityEngine;

public class Spawner : MonoBehaviourEx
{
    private GameManager m_gameMgr;
    private Transform m_transform;

    [SerializeField] protected int m_randomSeed;
    [SerializeField] protected float m_time = 10;
    [SerializeField] protected float m_delay = 1;
    [SerializeField] protected Vector2 m_random_range;
    [SerializeField] protected bool m_random;
    [SerializeField] protected Vector2 m_positionShift = Vector2.zero;
    [SerializeField] protected bool m_autoDestroy = true;
    [SerializeField] protected bool m_isBoss;
    [SerializeField] protected GameObject[] m_prefabs;
    [SerializeField] protected string m_soundEffectName = string.Empty;
    private MyRandom m_rand = new MyRandom();
    private float m_delayCount = 0;
    private int m_count = 0;

    void Awake()
    {
        m_transform = GetComponent<Transform>();
        m_gameMgr = Singleton<GameManager>.Instance;
        // Combining the game seed with m_randomSeed gives each spawner its own offset sequence.
        m_rand.seed = m_randomSeed + m_gameMgr.randomSeed;
        AddSchedule();
    }

    public override void ScheduleUpdate(float deltaTime)
    {
        if (m_gameMgr.spawnTimer >= m_time)
        {
            // The delay starts counting only after m_time, so with m_time 10 and m_delay 1 spawns
            // come at 11, 12 and so on.
            m_delayCount += deltaTime;

            if (m_delayCount >= m_delay)
            {
                //最後まで来たとき
                if (m_count >= m_prefabs.Length)
                {
                    // This check runs only when a delay has elapsed, so the spawner removes itself
                    // one m_delay after the last spawn; without m_autoDestroy it returns here on
                    // every later tick.
                    if (m_autoDestroy) DestroyEx(this.gameObject);
                    return;
                }

                // SEが設定されていた場合
                if (m_soundEffectName.Length > 0)
                {
                    SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_soundEffectName);
                }

                m_delayCount = 0;

                Vector3 pos = this.transform.position;

                if (m_random)
                {
                    // The offset falls within plus or minus m_random_range on each axis.
                    pos.x += m_rand.GetFloat(-m_random_range.x, m_random_range.x);
                    pos.y += m_rand.GetFloat(-m_random_range.y, m_random_range.y);
                }

                GameObject spawned = Instantiate(m_prefabs[m_count], pos, Quaternion.identity) as GameObject;

                ++m_count;

                pos = m_transform.position;
                pos.x += m_positionShift.x;
                pos.y += m_positionShift.y;
                // With a shift of (0.5,0) and three prefabs, spawns land at x, x+0.5 and x+1
                // before any random offset.
                m_transform.position = pos;

                if (m_isBoss)
                {
                    m_gameMgr.bossFlag = true;
                    // GetComponent gives null if the spawned prefab has no Boss component.
                    m_gameMgr.nowBoss = spawned.GetComponent<Boss>();
                    m_gameMgr.bulletDestroyFlag = true;
                }
            }
        }
    }
}
