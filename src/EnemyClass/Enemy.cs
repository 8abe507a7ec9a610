/*
 * A regular enemy that spawns an optional weapon as a child, stays immune for a configurable
 * delay, then takes damage until its life hits zero. On that first death it drops an item and adds
 * score. It also dies without a drop when a boss appears, unless it is flagged as a boss enemy,
 * and is destroyed on leaving the play area.
 */
using UnityEngine;

namespace EnemyClass
{
public class Enemy : EnemyBase {
	protected GameManager m_gameMgr;

	[SerializeField]
	private float m_life = 10.0f;
	[SerializeField]
	private int m_score = 1000;
	[SerializeField]
	protected bool m_bossEnemy;
	[SerializeField]
	protected Vector2 m_range = new Vector2(4.0f, 4.0f);
	[SerializeField]
	protected GameObject m_weaponPrefab;
	[SerializeField]
	protected GameObject m_dropItemPrefab;
	[SerializeField]
	protected string m_deathSEName = "EnemyDeathSE";

	[SerializeField]
	protected GameObject m_deathEffectPrefab;

	private float m_invincibilityTimeCount;

	[SerializeField]
	private float m_invincibilityTime;
	/// <summary>
	/// Ensures death rewards are given at most once, even if damage arrives again.
	/// </summary>
	private bool m_dropOneTime = true;

	BelriTia.LifeGageCircle m_lifeGage;

	[SerializeField]
	private bool m_showLifeGage;

	private float m_maxLife;

	protected override void OnDestroy() {
		base.OnDestroy();

		if(m_lifeGage != null) {
			DestroyEx(m_lifeGage.gameObject);
		}
	}

	protected override void Awake() {
		base.Awake();
		
		m_gameMgr = Singleton<GameManager>.Instance;


		if (m_weaponPrefab != null) {
			// 子供として武器のPrefabを生成
			var weapon = GameObject.Instantiate<GameObject>(m_weaponPrefab);
			weapon.transform.SetParent(m_transform, false);
		}

		// Damage is ignored until ScheduleUpdate has counted up to m_invincibilityTime.
		m_enable = false;

		m_maxLife = m_life;
		if (m_showLifeGage) {
			m_lifeGage = GameUI.Instance.CreateLifeGage();
			m_lifeGage.SetTarget(this);
		}
	}

	public override void ScheduleUpdate(float deltaTime) {
		if(!m_enable) {
			m_invincibilityTimeCount += deltaTime;
			if (m_invincibilityTimeCount >= m_invincibilityTime) {
				m_invincibilityTimeCount = 0.0f;
				m_enable = true;
			}
		}

		// When a boss fight starts, ordinary enemies die at once with no drop or score, since
		// m_dropOneTime is cleared first.
		if (!m_bossEnemy && m_gameMgr.bossFlag) {
			m_life = 0.0f;
			m_dropOneTime = false;
			Death();
			return;
		}
		// 画面外に出たら自滅
		if(m_transform.position.x >= m_range.x) {
			DestroyEx(gameObject);
		}
		else if(m_transform.position.x <= -m_range.x) {
			DestroyEx(gameObject);
		}

		if(m_transform.position.y >= m_range.y) {
			DestroyEx(gameObject);
		}
		else if(m_transform.position.y <= -m_range.y) {
			DestroyEx(gameObject);
		}
	}

	public override void Damage(float damage) {
		if(m_enable) {
			m_life -= damage;
			if (m_life < 0.0f) {
				m_life = 0.0f;
			}
			// Life is clamped at zero before this check, so overkill damage still triggers death
			// exactly once.
			if (m_life <= 0.0f && m_dropOneTime) {
				m_dropOneTime = false;
				Death();

				if(m_dropItemPrefab != null) {
					Instantiate(m_dropItemPrefab, transform.position, Quaternion.identity);
				}

				Singleton<GameManager>.Instance.score += m_score;
			}
		}
	}

	public override void SetLife(float life) {
		m_life = life;
	}

	public override float GetLife() {
		return m_life;
	}

	public override float GetMaxLife() {
		return m_maxLife;
	}

	private void Death() {
		SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_deathSEName);

		if (m_deathEffectPrefab != null) {
			// The effect gets a random spin about z, between 0 and 359 degrees.
			var rotate = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360)));
            var effect = Instantiate(m_deathEffectPrefab, transform.position, rotate) as GameObject;
            Destroy(effect, 2.0f);
		}

		RemoveSchedule();
		DestroyEx(gameObject);
	}

	public float life {
		get {
			return m_life;
		}
		set {
			m_life = value;
		}

	}

	public void EnemyEnable() {
		m_enable = true;
	}

	public void EnemyDisable() {
		m_enable = false;
	}
}
}
