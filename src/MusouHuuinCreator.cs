/*
 * Acts as a one-shot spawner: Awake instantiates five configured prefabs at this object's position
 * with no rotation, then destroys its own GameObject, so placing it fires the whole set once.
 */
using UnityEngine;
using PlayerBomb;

public class MusouHuuinCreator : MonoBehaviourEx
{
    [SerializeField]
    private GameObject m_bullet1Prefab;

    [SerializeField]
    private GameObject m_bullet2Prefab;

    [SerializeField]
    private GameObject m_bullet3Prefab;

    [SerializeField]
    private GameObject m_bullet4Prefab;

    [SerializeField]
    private GameObject m_bullet5Prefab;


    void Awake()
    {
        Instantiate(m_bullet1Prefab, transform.position, Quaternion.identity);
        Instantiate(m_bullet2Prefab, transform.position, Quaternion.identity);
        Instantiate(m_bullet3Prefab, transform.position, Quaternion.identity);
        Instantiate(m_bullet4Prefab, transform.position, Quaternion.identity);
        Instantiate(m_bullet5Prefab, transform.position, Quaternion.identity);

        // Destroy is deferred to the end of the frame, after all five spawns already exist.
        Destroy(gameObject);
    }
}
