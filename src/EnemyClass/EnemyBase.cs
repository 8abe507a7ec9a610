/*
 * Base for enemies: Awake registers it with the enemy manager and the update schedule, and
 * OnDestroyEx undoes both. Subclasses override the damage and life hooks, which here do nothing or
 * return zero.
 */
using UnityEngine;

namespace EnemyClass
{
public class EnemyBase : MonoBehaviourEx {
	protected Transform m_transform;
	protected bool m_enable = true;

	protected override void OnDestroyEx()
	{
		Singleton<EnemyManager>.Instance.RemoveEnemy(this);
		RemoveSchedule();
	}

	/// <summary>
	/// Subclasses must call this first, because it sets m_transform, which the position property
	/// and subclasses read.
	/// </summary>
	protected virtual void Awake() {
		m_transform = GetComponent<Transform>();

		Singleton<EnemyManager>.Instance.AddEnemy(this);

		AddSchedule();
	}

	/// <summary>
	/// Hides the inherited member with the cached transform's position.
	/// </summary>
	public new Vector3 position {
		get {
			return m_transform.position;
		}
		set {
			m_transform.position = value;
		}
	}

	public virtual void Damage(float damage) {
	}

	public virtual void SetLife(float life) {
	}

	public virtual float GetLife() {
		return 0.0f;
	}

	public virtual float GetMaxLife() {
		return 0.0f;
	}

	public bool enemyEnable {
		get {
			return m_enable;
		}
		set {
			m_enable = value;
		}
	}

}
}
