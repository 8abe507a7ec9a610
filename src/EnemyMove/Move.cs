/*
 * Base mover driven by the update schedule. Once a start delay has passed, it moves the transform
 * along m_moveDir and picks a left, right or idle motion from the x direction. It feeds that
 * choice to two animator booleans every frame, even during the delay. Subclasses change m_moveDir
 * in MoveUpdate and then call the base to apply it.
 */
using UnityEngine;

namespace EnemyMove
{
	public class Move: MonoBehaviourEx {
	public enum MotionState {
		Idle,
		LeftMove,
		RightMove,
	}

	[SerializeField]
	protected Animator m_animator;
	[SerializeField]
	protected Transform m_transform;
	[SerializeField]
	protected MotionState m_motionState;

	[SerializeField]
	protected float m_moveStartTime;

	private int m_leftMoveID;
	private int m_rightMoveID;

	private float m_moveStartCount;

	[SerializeField]
	protected float m_speed = 1.0f;
	[SerializeField]
	protected Vector2 m_moveDir = new Vector2(0.0f, -1.0f);

	protected virtual void Awake() {
		Debug.LogError("もう使わない");
		
		// Missing references fall back to components on this object.
		if (m_animator == null) {
			m_animator = GetComponent<Animator>();
		}
		
		if (m_transform == null) {
			m_transform = GetComponent<Transform>();
		}

		m_leftMoveID = Animator.StringToHash("LeftMove");
		m_rightMoveID = Animator.StringToHash("RightMove");

		AddSchedule();
	}

	public override void ScheduleUpdate(float deltaTime) {
		m_moveStartCount += deltaTime;
		// Movement and the motion state stay frozen until the start delay is exceeded.
		if(m_moveStartCount > m_moveStartTime) {
			MoveUpdate(deltaTime);

			// A dead zone of 0.05 keeps a nearly vertical path on the idle animation.
			if (m_moveDir.x > 0.05f) {
				m_motionState = MotionState.RightMove;
			}
			else if(m_moveDir.x < -0.05f) {
				m_motionState = MotionState.LeftMove;
			}
			else {
				m_motionState = MotionState.Idle;
			}
		}
		MotionUpdate();
	}

	protected virtual void MoveUpdate(float deltaTime) {
		var pos = m_transform.position;

		// The direction is not normalized, so a direction of (1, -1) at speed 2 covers about 2.83
		// units per second.
		var value = m_speed * deltaTime;
		pos.x += m_moveDir.x * value;
		pos.y += m_moveDir.y * value;

		m_transform.position = pos;
	}

	protected void MotionUpdate() {
		if (m_animator != null) {
			switch (m_motionState) {
				case MotionState.Idle:
					m_animator.SetBool(m_leftMoveID, false);
					m_animator.SetBool(m_rightMoveID, false);
					break;
				case MotionState.LeftMove:
					m_animator.SetBool(m_leftMoveID, true);
					m_animator.SetBool(m_rightMoveID, false);
					break;
				case MotionState.RightMove:
					m_animator.SetBool(m_leftMoveID, false);
					m_animator.SetBool(m_rightMoveID, true);
					break;
			}
		}
	}

	public void SetTransform(Transform trans) {
		m_transform = trans;
	}
}
}
