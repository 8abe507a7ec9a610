/*
 * Creates the player prefab for GameManager's selected character at this object's position and
 * registers its PlayerController, GameObject and Transform with GameManager. It then loads life,
 * bombs and power from the practice or normal inspector values, copies that character's speeds
 * from the config data, and removes itself.
 */
using UnityEngine;

//プレイヤーの生成クラス
public class PlayerSpawner : MonoBehaviourEx {

	[SerializeField]
	GameObject m_ReimuPrefab = null;			//霊夢のプレハブ
	[SerializeField]
	GameObject m_MarisaPrefab = null;			//魔理沙のプレハブ
	[SerializeField]
	GameObject m_SatoriPrefab = null;			//さとりのプレハブ
	[SerializeField]
	GameObject m_TamaPrefab = null;				//たまのプレハブ

	//インスペクタ
	[SerializeField]
	int m_life = 3;
	[SerializeField]
	int m_bomb = 2;
	[SerializeField]
	float m_power = 1.0f;

	[SerializeField]
	int m_practiceLife = 8;
	[SerializeField]
	int m_practiceBomb = 6;
	[SerializeField]
	float m_practicePower = 4.0f;
	
	void Awake()
	{
		GameManager gameMgr = GameManager.Instance;

		ConfigData.CharactorParameter param;

		GameObject playerObj = null;
		// Any character value other than the first three falls to the default prefab, which reuses
		// the reimu parameter set.
		switch( GameManager.Instance.charactor )
		{
			case GameManager.Charactor.Reimu:			//霊夢
				playerObj = Instantiate(m_ReimuPrefab, this.transform.position, Quaternion.identity) as GameObject;
				param = gameMgr.configData.reimu;
				break;
			case GameManager.Charactor.Marisa:			//魔理沙
				playerObj = Instantiate(m_MarisaPrefab, this.transform.position, Quaternion.identity) as GameObject;
				param = gameMgr.configData.marisa;
				break;
			case GameManager.Charactor.Satori:			//さとり
				playerObj = Instantiate(m_SatoriPrefab, this.transform.position, Quaternion.identity) as GameObject;
				param = gameMgr.configData.satori;
				break;
			default:									//たま
				playerObj = Instantiate(m_TamaPrefab, this.transform.position, Quaternion.identity) as GameObject;
				param = gameMgr.configData.reimu;
				break;
		}

		gameMgr.player = playerObj.GetComponent<PlayerController>();
		gameMgr.playerObj = playerObj;
		gameMgr.playerTransform = playerObj.GetComponent<Transform>();

		//プレイヤーのデータを初期化
		//練習モードかどうか
		if( gameMgr.practiceFlag )
		{
			// The life and bombCount setters cap these at 8.
			gameMgr.player.life = m_practiceLife;
			gameMgr.player.bombCount = m_practiceBomb;
			gameMgr.player.shotPower = m_practicePower;
		}
		else
		{
			gameMgr.player.life = m_life;
			gameMgr.player.bombCount = m_bomb;
			gameMgr.player.shotPower = m_power;
		}

		//プレイヤーの移動速度をキャラクター別に割り当てる
		gameMgr.player.speed = param.speed;
		gameMgr.player.slowSpeed = param.slowSpeed;

		// Destroying the spawner keeps this setup from running again.
		Destroy( this.gameObject );
	}
}
