/*
 * Moves an enemy through a list of timed direction targets, either steering toward each target or
 * snapping to it, then hands the result to Move for the actual displacement.
 */
using UnityEngine;

namespace EnemyMove
{
	public class DirMove : Move {
	[SerializeField]
	private Vector3[] m_dirAndTimes;

	[SerializeField]
	private bool m_loop;
	[SerializeField]
	private int m_loopOffset;

	[SerializeField]
	private bool m_direct;

	[SerializeField]
	private float m_dirAdd = 1.0f;

	private float m_count;
	private int m_index;

	protected override void MoveUpdate(float deltaTime) {
		m_count += deltaTime;

		var add = m_dirAdd * deltaTime;

		// Steering changes each axis by m_dirAdd per second. With m_dirAdd 1 and deltaTime 0.1, an
		// axis moves 0.1 toward its target per frame and stays within one step of it.
		if(!m_direct) {
			// X方向に変化
			if(m_moveDir.x < m_dirAndTimes[m_index].x) {
				m_moveDir.x += add;
			}
			else if(m_moveDir.x > m_dirAndTimes[m_index].x) {
				m_moveDir.x -= add;
			}

			// 1を超えないように制限
			m_moveDir.x = Mathf.Clamp(m_moveDir.x, -1.0f, 1.0f);


			// Y方向に変化
			if (m_moveDir.y < m_dirAndTimes[m_index].y) {
				m_moveDir.y += add;
			}
			else if (m_moveDir.y > m_dirAndTimes[m_index].y) {
				m_moveDir.y -= add;
			}

			// 1を超えないように制限
			m_moveDir.y = Mathf.Clamp(m_moveDir.y, -1.0f, 1.0f);
		}
		else {
			// X方向に設定
			m_moveDir.x = m_dirAndTimes[m_index].x;

			// 1を超えないように制限
			m_moveDir.x = Mathf.Clamp(m_moveDir.x, -1.0f, 1.0f);


			// Y方向に設定
			m_moveDir.y = m_dirAndTimes[m_index].y;

			// 1を超えないように制限
			m_moveDir.y = Mathf.Clamp(m_moveDir.y, -1.0f, 1.0f);
		}
		
		
		if (m_count >= m_dirAndTimes[m_index].z) {
			m_index += 1;
			m_count = 0.0f;
			// Past the last entry, looping restarts at m_loopOffset; otherwise the last entry is
			// held forever.
			if(m_index >= m_dirAndTimes.Length) {
				if (m_loop) {
					m_index = m_loopOffset;
				}
				else {
					m_index = m_dirAndTimes.Length - 1;
				}
			}
		}

		base.MoveUpdate(deltaTime);
	}
}
}
