/*
 * Moves the object along m_dir at m_speed units per second, treating each axis with a nonzero
 * direction separately, and snaps that axis back to m_loopStart once it reaches m_loopEnd or goes
 * below it.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {
	private Transform m_transform;
	[SerializeField]private Vector3 m_loopStart;
	[SerializeField]private Vector3 m_loopEnd;
  [SerializeField]private Vector3 m_dir = Vector3.zero;
  [SerializeField]private float m_speed = 0.1f;


	void Start () {
		m_transform = GetComponent<Transform>();
	}

	void Update () {
    Vector3 pos = m_transform.position;
		float move_speed = m_speed * Time.deltaTime;
    if (m_dir.x != 0) {
      pos.x += m_dir.x * move_speed;
      // The wrap test is only at or below m_loopEnd; for example, with start 10, end -10 and dir.x
      // -1, x returns to 10 on the frame it reaches -10.
      if (pos.x <= m_loopEnd.x) {
        pos.x = m_loopStart.x;
      }
		}


    if (m_dir.y != 0) {
      pos.y += m_dir.y * move_speed;
      if (pos.y <= m_loopEnd.y) {
        pos.y = m_loopStart.y;
      }
    }


    if (m_dir.z != 0) {
      pos.z += m_dir.z * move_speed;
      if (pos.z <= m_loopEnd.z) {
        pos.z = m_loopStart.z;
      }
    }

		m_transform.position = pos;
	}
}
