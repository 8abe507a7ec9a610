/*
 * A boss that fights through a list of spell cards, each bringing its own life, time limit and
 * invincibility. Its per-frame work runs through a swappable delegate: a first-frame setup creates
 * the life gauge and marker, then a steady handler takes over. A boss without a parent owns the
 * life and score logic. A boss with a parent reports the parent's life and max life, forwards
 * damage to it, and only watches the parent's death flag. Nothing is updated while the game
 * manager's talk flag is set.
 */
using UnityEngine;

namespace EnemyClass
{
public class Boss : EnemyBase
{
	[SerializeField]
	private bool m_lastBoss = true;

	[SerializeField]
	private int m_id; //ゲームマネージャーに何番目のボスか判断させるための値
	[SerializeField]
	private int m_index; //現在の符の番号

	[SerializeField]
	private int m_easySpellCount;	//イージーの時の符の枚数
	[SerializeField]
	private int m_normalSpellCount;
	[SerializeField]
	private int m_hardSpellCount;
	[SerializeField]
	private int m_lunaticSpellCount;
	[SerializeField]
	private string m_bossDeathSEName = "BossDeathSE";
	[SerializeField]
	private float m_deathEffectLifeTime = 2.0f;

	/// <summary>
	/// This count is chosen from the four per-difficulty fields in Awake and ends the fight once
	/// m_index reaches it.
	/// </summary>
	private int m_spellCount;
	[SerializeField]
	private Spellcard[] m_spells;

	private GameManager m_gameMgr;

	/// <summary>
	/// Holds the current per-frame handler; each first-update method replaces it after running
	/// once.
	/// </summary>
	private delegate void UpdateFunc(float deltaTime);
	private UpdateFunc m_update;

	private BelriTia.LifeGageCircle m_lifeGage;

	[SerializeField]
	private Boss m_parent;

	[SerializeField]
	private GameObject m_deathEffectPrefab;

	[SerializeField]
	private bool m_showLifeGage = true;
	[SerializeField]
	private bool m_showBossMarker = true;

	private BelriTia.BossMarker m_bossMarker;

	private bool m_isDeath;
	private float m_maxLife;
	private float m_life;
	private float m_bombTimeCount;
	private bool m_invincibility;

	protected override void Awake()
	{
		base.Awake();
		m_gameMgr = Singleton<GameManager>.Instance;

		if (m_lastBoss) {
			// A last boss starts with the talk flag set, so ScheduleUpdate does nothing until the
			// flag is cleared.
			m_gameMgr.isTalk = true;
		}

		if (m_parent != null) {
			m_update = ChildFirstUpdate;
			// A child copies the parent's spell index once, so it starts on the same card.
			m_index = m_parent.m_index;
		}
		else {
			m_update = ParentFirstUpdate;
		}

		switch (Singleton<GameManager>.Instance.difficulty) {
		case GameManager.DifficultyMode.Easy:
			m_spellCount = m_easySpellCount;
			break;
		case GameManager.DifficultyMode.Normal:
			m_spellCount = m_normalSpellCount;
			break;
		case GameManager.DifficultyMode.Hard:
			m_spellCount = m_hardSpellCount;
			break;
		case GameManager.DifficultyMode.Lunatic:
			m_spellCount = m_lunaticSpellCount;
			break;
		// Extra and any other mode use the Normal count.
		default:
			m_spellCount = m_normalSpellCount;
			break;
		}

		m_gameMgr.SetBossTransforms(m_id, transform);
		GameUI.Instance.SetSpellName(string.Empty);
	}

	public override void ScheduleUpdate(float deltaTime)
	{
		if(!m_gameMgr.isTalk)
			m_update(deltaTime);
	}

	/// <summary>
	/// Runs once on the first unpaused frame. It opens the first spell, if one exists at the
	/// current index, loading that spell's life, time limit and invincibility, then switches to
	/// ParentUpdate.
	/// </summary>
	private void ParentFirstUpdate(float deltaTime) {
		if (m_showLifeGage) {
			m_lifeGage = GameUI.Instance.CreateLifeGage();
			m_lifeGage.SetTarget(this);
		}

		if (m_showBossMarker) {
			m_bossMarker = GameUI.Instance.CreateBossMarker();
			m_bossMarker.SetTarget(this);
		}

		if (m_spells.Length > m_index) {
			GameUI.Instance.SetSpellName(m_spells[m_index].spellName);
			m_spells[m_index].ActiveSpell();
			m_life = m_spells[m_index].life;
			m_maxLife = m_spells[m_index].life;
			m_bombTimeCount = m_spells[m_index].timeLimit;
			m_invincibility = m_spells[m_index].invincibility;
			m_spells[m_index].BombEffect();
		}

		m_update = ParentUpdate;
	}

	private void ChildFirstUpdate(float deltaTime) {
		if (m_showLifeGage) {
			m_lifeGage = GameUI.Instance.CreateLifeGage();
			m_lifeGage.SetTarget(this);
		}

		if (m_showBossMarker) {
			m_bossMarker = GameUI.Instance.CreateBossMarker();
			m_bossMarker.SetTarget(this);
		}

		m_update = ChildUpdate;
	}

	/// <summary>
	/// Counts down the spell timer, and on zero life scores the spell, records challenge and clear
	/// counts, and moves to the next card. Example: with timeLimit 60, 30 seconds left and score
	/// 1000, timeScore is 500, so 1500 is added, plus 4000 more if the clear flag holds. A timeout
	/// leaves the time count at 0, so the bonus branch runs only when life was taken before time
	/// ran out, or when the spell is invincible.
	/// </summary>
	private void ParentUpdate(float deltaTime) {
		if(m_spells.Length > m_index) {
			m_bombTimeCount -= deltaTime;
			// Timing out forces life to zero and marks the spell as not captured, except an
			// invincible spell, which can only end by time.
			if(m_bombTimeCount <= 0) {
				m_life = 0;
				m_bombTimeCount = 0;
				if (!m_spells[m_index].invincibility) {
					m_spells[m_index].spellClearFlag = false;
				}
			}

			if (m_life <= 0) {
				// The bullet-destroy flag is raised on every spell end, captured or not.
				m_gameMgr.bulletDestroyFlag = true;
				var stageData = m_gameMgr.nowDifficultyStageData;
				var spellNum = m_spells[m_index].spellID;

				// ボムかスペカを使ったか
				if (m_bombTimeCount > 0 || m_spells[m_index].invincibility) {
					m_spells[m_index].Drop();

					var timeScore = 0.0f;
					if (!m_spells[m_index].invincibility) {
						timeScore = m_bombTimeCount / m_spells[m_index].timeLimit;
						timeScore = timeScore * m_spells[m_index].score;
					}
					else {
						// An invincible spell earns its full score as the time bonus, giving
						// double score before the capture bonus.
						timeScore = m_spells[m_index].score;
					}

					m_gameMgr.score += m_spells[m_index].score + (int)timeScore;

					// スペカ取ったか
					if (m_spells[m_index].spellClearFlag) {
						m_gameMgr.score += m_spells[m_index].score * 4;

						// リプレイのときに値を隠す
						if (m_spells[m_index].spellID >= 0 && !m_gameMgr.replayFlag) {
							stageData.spellcard[spellNum].clearCount += 1;
						}
					}
				}

				// リプレイのときに値を隠す
				if (m_spells[m_index].spellID >= 0 && !m_gameMgr.replayFlag) {
					stageData.spellcard[spellNum].challangeCount += 1;
				}

				m_spells[m_index].DestroySpell();

				m_index += 1;
				// Once the index reaches the difficulty's spell count, the death flag is set and
				// no further spell is loaded.
				if(m_spellCount <= m_index) {
					m_isDeath = true;
					return;
				}

				GameUI.Instance.SetSpellName(m_spells[m_index].spellName);

				m_life = m_spells[m_index].life;
				m_maxLife = m_spells[m_index].life;
				m_bombTimeCount = m_spells[m_index].timeLimit;
				m_invincibility = m_spells[m_index].invincibility;
				m_spells[m_index].BombEffect();
				m_spells[m_index].ActiveSpell();
			}
		}
	}

	private void ChildUpdate(float deltaTime) {
		if(m_parent.isDeath) {
			BossDestroy();
		}
	}

	/// <summary>
	/// Sets the boss's own life field directly; for a child this does not touch the parent's life.
	/// </summary>
	public override void SetLife(float life) {
		m_life = life;
	}

	private Spellcard GetSpell(int index) {
		return m_spells[index];
	}

	private float GetLife(int index) {
		if (m_spells.Length > index) {
			return m_spells[index].life;
		}
		return 0.0f;
	}

	/// <summary>
	/// Children read the parent's values, so a shared life gauge shows one pool.
	/// </summary>
	public override float GetLife() {
		if(m_parent != null) {
			return m_parent.GetLife();
		}
		return m_life;
	}

	public override float GetMaxLife() {
		if (m_parent != null) {
			return m_parent.GetMaxLife();
		}
		return m_maxLife;
	}

	/// <summary>
	/// Only a boss without a parent destroys its own object; a child just plays the sound.
	/// </summary>
	public void BossDestroy() {
		SingletonMonoBehaviour<SoundPlayer>.Instance.playSE(m_bossDeathSEName);

		if( m_parent == null) {
			DestroyEx(gameObject);
		}
	}

	protected override void OnDestroyEx()
	{
		base.OnDestroyEx();
		if(m_deathEffectPrefab != null) {
			var effect = Instantiate(m_deathEffectPrefab, transform.position, Quaternion.identity) as GameObject;
			Destroy(effect, m_deathEffectLifeTime);
		}
		

		// The gauge and marker are UI objects owned by this boss and are removed with it.
		if (m_lifeGage) {
			DestroyEx(m_lifeGage.gameObject);
		}

		if (m_bossMarker) {
			DestroyEx(m_bossMarker.gameObject);
		}
	}

	/// <summary>
	/// Invincibility blocks all damage. A parentless boss clamps its life at zero, while a child
	/// passes the damage to its parent, which applies its own invincibility check.
	/// </summary>
	public override void Damage(float damage) {
		if (m_invincibility) {
			return;
		}
		if (m_parent == null) {
			m_life -= damage;
			if (m_life < 0.0f) {
				m_life = 0.0f;
			}
		}
		else {
			m_parent.Damage(damage);
		}
	}

	public int nowSpellCount
	{
		// Spells left, counting the current one.
		get { return m_spellCount - m_index; }
	}

	public string spelName { 
		get {
			if(m_spells.Length > 0) {
				return m_spells[m_index].spellName;
			}
			return string.Empty;
		}
	}

	public bool isDeath {
		get {
			return m_isDeath;
		}
	}

	/// <summary>
	/// Returns the boss that owns the life, which is this boss when it has no parent.
	/// </summary>
	public Boss parentBoss {
		get {
			if(m_parent != null) {
				return m_parent;
			}
			return this;
		}
	}

	public Spellcard spellcard {
		get {
			return m_spells[m_index];
		}
	}

	public bool isLastBoss {
		get {
			return m_lastBoss;
		}
	}

	public float timeLimit
	{
		// The remaining time of the current spell.
		get { return m_bombTimeCount; }
	}
}
}
