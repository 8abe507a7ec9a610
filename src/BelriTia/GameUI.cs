/*
 * Drives the in-game HUD and touch controls. Start caches manager singletons and collects the
 * child objects of the life, bomb and boss-spell containers into arrays. It then hands the screen
 * touch pad to GameManager and starts the UpdateUI coroutine. UpdateUI polls GameManager and the
 * player every 0.15 seconds and rewrites a widget only when its value differs from the cached
 * copy. Button handlers write press state into MyInput, and the layout and replay handlers change
 * GameManager and its config data. LifeGage, a boss gauge in the same file, resizes its bar each
 * frame from the bound boss's life.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BelriTia;

public class GameUI : SingletonMonoBehaviourEx<GameUI> {
	GameManager m_gameMgr;
	MyInput m_input;
	PlayerController m_player;
	Talk m_talk;


	/// <summary>
	/// Last values written to the HUD; UpdateUI compares each source value against these so text
	/// and icons are rebuilt only when something changed.
	/// </summary>
	int m_score = 0;
	int m_hiScore = 0;
	int m_grazeCount = 0;
	float m_power = 0;
	float m_life = 0;
	float m_bomb = 0;
	int m_scoreCount = 0;
	int m_powerCount = 0;
	[SerializeField] Text m_scoreText;
	[SerializeField] Text m_hiScoreText;
	[SerializeField] Text m_powerText;
	[SerializeField] Text m_grazeText;
	[SerializeField] Text m_scoreCountText;
	[SerializeField] Text m_powerCountText;
	[SerializeField] Text m_replaySpeedText;
	[SerializeField] Text m_spellNameText;
	[SerializeField] Text m_spellTimeCountText;
	/// <summary>
	/// Filled in Start from the children of m_lifeObject, m_bombObject and m_bossBombObject in
	/// sibling order; element i is shown when the matching count is greater than i.
	/// </summary>
	GameObject[] m_hartObjects;
	GameObject[] m_starObjects;
	GameObject[] m_bossBombObjects;
	[SerializeField] GameObject m_lifeObject;
	[SerializeField] GameObject m_bombObject;
	[SerializeField] GameObject m_bossBombObject;
	[SerializeField] GameObject m_statusBarObject;
	[SerializeField] GameObject m_dynamicSpaceObject;
	[SerializeField] GameObject m_dynamicSpaceTopObject;
	[SerializeField] GameObject m_movePadObject;
	[SerializeField] GameObject m_buttonsObject;
	[SerializeField] GameObject m_screenTouchPadObject;	
	[SerializeField] Toggle m_autoShotButton;
	[SerializeField] Scene.Stage m_stage;

	[SerializeField] GameObject m_controllerObject;
	[SerializeField] GameObject m_replayUIObject;

	RectTransform m_transform;

	[SerializeField]
	GameObject m_lifeGagePrefab;

	[SerializeField]
	GameObject m_bossMarkerPrefab;

	protected override void Awake() {
		base.Awake();
	}

	void Start () {
		m_gameMgr = GameManager.Instance;
		m_input = MyInput.Instance;
		m_talk = Talk.Instance;
		m_player = m_gameMgr.player;

		// Life設定
		int count = m_lifeObject.transform.childCount;
		m_hartObjects = new GameObject[count];
		for(int i = 0 ; i < count ; ++i) {
			m_hartObjects[i] = m_lifeObject.transform.GetChild(i).gameObject;
		}

		// Bomb設定
		count = m_bombObject.transform.childCount;
		m_starObjects = new GameObject[count];
		for(int i = 0 ; i < count ; ++i) {
			m_starObjects[i] = m_bombObject.transform.GetChild(i).gameObject;
		}

		// bossBomb設定
		count = m_bossBombObject.transform.childCount;
		m_bossBombObjects = new GameObject[count];
		for(int i = 0 ; i < count ; ++i) {
			m_bossBombObjects[i] = m_bossBombObject.transform.GetChild(i).gameObject;
		}

		// The pad is registered on GameManager here because the touchScale line below reaches it
		// through GameManager rather than through a local reference.
		GameManager.Instance.screenTouchPad = m_screenTouchPadObject.GetComponent<TouchPad>();

		// auto設定
		m_autoShotButton.isOn = m_gameMgr.autoShot;

		// タッチスケール設定
		GameManager.Instance.screenTouchPad.touchScale = m_gameMgr.configData.touchScale;

		// リプレイフラグがたっていたら非表示
		if(m_gameMgr.replayFlag) {
			// During replay the touch controller is hidden and the replay speed controls are shown
			// in its place.
			m_controllerObject.SetActive(false);
			m_replayUIObject.SetActive(true);
		}
		// ボタン反転フラグが立っていたら入れ替える
		if(m_gameMgr.configData.GetFlags(ConfigData.ConfigFlags.ButtonReverse)) {
			// OnLeftRightButton also flips the flag, so it is set again to match the swapped layout.
			OnLeftRightButton();
			m_gameMgr.configData.EnableFlags(ConfigData.ConfigFlags.ButtonReverse);
		}

		m_transform = GetComponent<RectTransform> ();

		// Started last so the icon arrays and cached singletons are filled before the first poll.
		StartCoroutine (UpdateUI ());
	}

	IEnumerator UpdateUI() {
		while (true) {

			// The wait comes before the checks, so the HUD is first refreshed 0.15 seconds after
			// Start and then at that interval for the object's lifetime.
			yield return new WaitForSeconds(0.15f);
			if(m_score != m_gameMgr.score) {
				m_score = m_gameMgr.score;
				// The ten-zero format pads to ten digits, e.g. 1234 becomes 0000001234.
				m_scoreText.text = m_gameMgr.score.ToString("0000000000");
			}
			if(m_hiScore != m_gameMgr.hiScore) {
				m_hiScoreText.text = m_gameMgr.hiScore.ToString("0000000000");
				m_hiScore = m_gameMgr.hiScore;
			}
			if(m_grazeCount != m_gameMgr.grazeCount) {
				m_grazeCount = m_gameMgr.grazeCount;
				m_grazeText.text = m_gameMgr.grazeCount.ToString("0");
			}
			if(m_player != null) {
				if(m_scoreCount != m_gameMgr.scoreCount) {
					m_scoreCount = m_gameMgr.scoreCount;
					// Shown as collected/target, e.g. 3/10 when extendScoreCount is 10.
					m_scoreCountText.text = m_gameMgr.scoreCount.ToString() + "/" + m_player.extendScoreCount;
				}
				if(m_powerCount != m_gameMgr.powerCount) {
					m_powerCount = m_gameMgr.powerCount;
					m_powerCountText.text = m_gameMgr.powerCount.ToString() +"/" + m_player.bombUpCount;
				}
				if(m_power != m_player.shotPower) {
					m_power = m_player.shotPower;
					// Formatted with one decimal place, e.g. a power of 3 shows as 3.0.
					m_powerText.text = m_player.shotPower.ToString("f1");
				}
				// All hearts are hidden first, then the leading ones are shown while i < m_life,
				// so a life of 2.5 shows three hearts (i = 0, 1, 2).
				if(m_life != m_player.life) {
					m_life = m_player.life;
					// 全表示切り替え
					for(int i=0 ; i < m_hartObjects.Length ; ++i) {
						m_hartObjects[i].SetActive(false);
					}
					// 表示分だけ表示
					for(int i=0 ; i < m_life ; ++i) {
						m_hartObjects[i].SetActive(true);
					}
				}
				// Same hide-all then show-first-N rule as life, driven by bombCount.
				if(m_bomb != m_player.bombCount) {
					m_bomb = m_player.bombCount;
					// 全表示切り替え
					for(int i=0 ; i < m_starObjects.Length ; ++i) {
						m_starObjects[i].SetActive(false);
					}
					// 表示分だけ表示
					for(int i=0 ; i < m_bomb ; ++i) {
						m_starObjects[i].SetActive(true);
					}
				}
			} else {
				// Until a player exists, each poll looks one up by the Player tag; the counts and
				// icons above stay untouched until it is found.
				GameObject playerObj = GameObject.FindWithTag("Player");
				if(playerObj != null) m_player = playerObj.GetComponent<PlayerController>();
			}
			// ボス
			if (GameManager.Instance.bossFlag && GameManager.Instance.nowBoss != null) {
				m_statusBarObject.SetActive (true);
				// The boss time limit is truncated to an int and padded to two digits, e.g. 7.9
				// shows as 07.
				m_spellTimeCountText.text = ((int)GameManager.Instance.nowBoss.timeLimit).ToString("00");
				
				// Spell icons follow the same hide-all then show-first-N rule, using the boss's
				// nowSpellCount.
				float bossBombCount = GameManager.Instance.nowBoss.nowSpellCount;
				for (int i=0; i < m_bossBombObjects.Length; ++i) {
					m_bossBombObjects [i].SetActive (false);
				}
				// 表示分だけ表示
				for (int i=0; i < bossBombCount; ++i) {
					m_bossBombObjects [i].SetActive (true);
				}
			}else {
				// The whole status bar is hidden whenever no boss is active or nowBoss is null.
				m_statusBarObject.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Spawns a gauge under the dynamic-space layer; passing false to SetParent keeps the prefab's
	/// local layout instead of its world position, and the caller gets the LifeGageCircle to bind
	/// to an enemy.
	/// </summary>
	public LifeGageCircle CreateLifeGage() {
		GameObject go = GameObject.Instantiate (m_lifeGagePrefab);
		Transform tr = go.GetComponent<Transform> ();
		tr.SetParent (m_dynamicSpaceObject.transform, false);
		return go.GetComponent<LifeGageCircle> ();
	}

	public BossMarker CreateBossMarker() {
		GameObject go = GameObject.Instantiate (m_bossMarkerPrefab);
		Transform tr = go.GetComponent<Transform> ();
		tr.SetParent (m_dynamicSpaceTopObject.transform, false);
		return go.GetComponent<BossMarker> ();
	}

	// スペル名表示
	public void SetSpellName(string spellName) {
		m_spellNameText.text = spellName;
	}

	/// <summary>
	/// Clears the pause and talk flags on the manager so they do not stay set after the HUD is
	/// gone.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy ();
		m_gameMgr.isPose = false;
		m_gameMgr.isTalk = false;
	}
		

	// ポーズボタン
	public void OnPoseButtonDown() {
		// m_life is the cached copy from UpdateUI, up to 0.15 seconds old; the menu is created
		// only while it is above zero and no pause is active.
		if(m_life > 0 && !m_gameMgr.isPose) {
			DialogCreater.Instance.CreatePauseMenu ();
		}
	}
		
	public void ShowGameOverMenu() {
		DialogCreater.Instance.CreateGameOverMenu ();
	}

	public void OnAutoButtonValueChanged(bool flag) {
		m_gameMgr.autoShot = flag;
		// Turning auto off also clears Button1 so it is not left pressed.
		if(flag == false) {
			MyInput.Instance.Button1 = false;
		}
	}
	public void OnBombButtonDown() {
		// Bomb presses are ignored during replay; the slow and talk handlers below have no such
		// check.
		if (!m_gameMgr.replayFlag) {
			MyInput.Instance.Button2 = true;
		}
	}
	public void OnBombButtonUp() {
		if (!m_gameMgr.replayFlag) {
			MyInput.Instance.Button2 = false;
		}
	}
	public void OnSlowButtonDown() {
		MyInput.Instance.Button3 = true;
	}
	public void OnSlowButtonUp() {
		MyInput.Instance.Button3 = false;
	}
	public void OnTalkNextButtonDown() {
		MyInput.Instance.Button1 = true;
	}
	public void OnTalkNextButtonUp() {
		MyInput.Instance.Button1 = false;
	}

	// ボタンの左右を入れ替える
	public void OnLeftRightButton() {
		var rt1 = m_movePadObject.GetComponent<RectTransform>();
		var rt2 = m_buttonsObject.GetComponent<RectTransform>();

		var tempPos = rt1.position;
		rt1.position = rt2.position;
		rt2.position = tempPos;

		if(m_gameMgr.configData.GetFlags(ConfigData.ConfigFlags.ButtonReverse)) {
			m_gameMgr.configData.DisableFlags(ConfigData.ConfigFlags.ButtonReverse);
		}else {
			m_gameMgr.configData.EnableFlags(ConfigData.ConfigFlags.ButtonReverse);
		}
	}

	// 非表示ボタン
	public void OnHideButton() {
		if (m_movePadObject.activeSelf) {
			m_movePadObject.SetActive (false);
		}else {
			m_movePadObject.SetActive (true);
		}
	}


	// リプレイ---------------------------------
	public void OnReplaySpeedUp() {
		// Clamped to the range 0 to 2; e.g. pressing up at 2 gives 3, which is reset to 2, and the
		// label reads Speed:2.
		m_gameMgr.replaySpeed++;
		if(m_gameMgr.replaySpeed > 2) {
			m_gameMgr.replaySpeed = 2;
		}
		m_replaySpeedText.text = "Speed:" + m_gameMgr.replaySpeed;
	}
	public void OnReplaySpeedDown() {
		m_gameMgr.replaySpeed--;
		if(m_gameMgr.replaySpeed < 0) {
			m_gameMgr.replaySpeed = 0;
		}
		m_replaySpeedText.text = "Speed:" + m_gameMgr.replaySpeed;
	}
	// ---------------------------------
}

namespace BelriTia {
	//------------------------------------------------------------------
	// ライフゲージ
	//------------------------------------------------------------------
	public class LifeGage : SingletonMonoBehaviourEx<LifeGage> {
		Text m_timeText;
		Text m_spelNameText;
		RectTransform m_gageRectTrans;
		EnemyClass.Boss m_boss;

		float m_gageWidth;
		float m_life;
		float m_maxLife;

		[SerializeField] GameObject m_gageObject;
		[SerializeField] GameObject m_spelNameTextObject;
		[SerializeField] GameObject m_timeTextObject;

		/// <summary>
		/// Takes the gauge's width at load as its full width, then hides the whole object until
		/// SetActive(true) is called.
		/// </summary>
		protected override void Awake () {
			base.Awake ();
			m_timeText = m_timeTextObject.GetComponent<Text> ();
			m_spelNameText = m_spelNameTextObject.GetComponent<Text> ();
			m_gageRectTrans = m_gageObject.GetComponent<RectTransform>();
			m_gageWidth = m_gageRectTrans.rect.width;
			SetActive (false);
		}

		void Update() {
			if (m_boss != null) {
				// The time text is refreshed every frame while a boss is bound, but the bar is
				// resized only when GetLife changes.
				m_timeText.text = ((int)m_boss.timeLimit).ToString ("00");
				if (m_life != m_boss.GetLife ()) {
					m_life = m_boss.GetLife ();
					Vector2 size = Vector2.zero;
					size.x = m_gageRectTrans.rect.width;
					size.y = m_gageRectTrans.rect.height;
					// Only the width scales, e.g. a full width of 200 with life 30 out of maxLife
					// 60 gives 100; the height keeps its current value.
					size.x = m_gageWidth * (m_life / m_maxLife);
					m_gageRectTrans.sizeDelta = size;
				}
			}
		}

		public void SetActive (bool flag) {
			gameObject.SetActive (flag);
		}

		public EnemyClass.Boss boss {
			set {
				m_boss = value;
			}
		}

		public float maxLife {
			set {
				m_maxLife = value;
			}
		}

		public string spelName {
			set {
				m_spelNameText.text = value;
			}
		}
	}
}
