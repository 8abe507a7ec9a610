/*
 * Drives a player weapon with four orbiting option objects. Each frame ScheduleUpdate moves the
 * orbit centre, spins the options around it, picks the nearest enemy and then fires main and
 * option shots on their own timers. The centre follows the player, or the current target while
 * button 3 is held and a target exists. SetShotPower decides how many options are active and how
 * hard they hit, and the shot loops rely on m_power matching that count. Awake must run first to
 * cache the singletons and option transforms.
 */
#define UNITY_CSHARP

using UnityEngine;
using EnemyClass;

namespace PlayerWeapon
{
	public class SatoriWeaponA : Weapon
	{
		// 敵管理クラス
		EnemyManager m_enemyMgr;

		// 入力支援クラス
		MyInput m_input;

		// スケジューラーのインスタンス
		Scheduler m_schedule;

		// 計算クラスのインスタンス
		MyMath m_math;

		// オブジェクトTransform
		Transform[] m_objTrans;

		// Transform
		Transform m_transform;

		// ターゲットTransform
		Transform m_targetTrans;

		// プレイヤーTransform
		[SerializeField]
		Transform m_playerTrans;

		/// <summary>
		/// Centre of the option orbit. It trails the player or target rather than jumping, and slow
		/// shots take their angle relative to it.
		/// </summary>
		Vector2 m_rotatePos = new Vector2(0f, 0f);

		// 弾位置
		Vector2[] m_pos;

		// 発射角度
		float[] m_shotAngle;

		// プレイヤーの角度
		float m_angle;

		// メイン弾プレハブ
		[SerializeField]
		GameObject m_mainBulletPrefab;

		[SerializeField]
		GameObject m_normalBulletPrefab;

		[SerializeField]
		GameObject m_slowBulletPrefab;
		
		[SerializeField]
		float m_mainShotDelay = 0.08f;
		
		[SerializeField]
		float m_subShotDelay = 0.15f;

		[SerializeField]
		float m_subSlowShotDelay = 0.1f;

		[SerializeField]
		float m_friction = 10.0f;

		/// <summary>
		/// Option shot attack values for normal and slow mode, derived from m_normalAttack and
		/// m_slowAttack by SetShotPower. They stay zero until SetShotPower runs.
		/// </summary>
		float m_nAttack;
		float m_sAttack;

		// 攻撃力
		[SerializeField]
		float m_mainAttack = 2;

		// 攻撃力
		[SerializeField]
		float m_normalAttack = 2;

		// 攻撃力
		[SerializeField]
		float m_slowAttack = 4;

		//弾オブジェクト
		[SerializeField]
		GameObject[] m_objects;

		/// <summary>
		/// 起動処理
		/// </summary>
		void Awake()
		{
			m_input = Singleton<MyInput>.Instance;
			m_math = Singleton<MyMath>.Instance;
			m_schedule = Singleton<Scheduler>.Instance;
			m_enemyMgr = Singleton<EnemyManager>.Instance;

			// The arrays are sized from m_objects, but both move methods and SetShotPower index
			// entries 0 to 3 directly, so at least four objects must be assigned.
			m_objTrans = new Transform[m_objects.Length];

			m_pos = new Vector2[m_objects.Length];
			m_shotAngle = new float[m_objects.Length];

			m_transform = GetComponent<Transform>();

			for (int i = 0; i < m_objects.Length; ++i)
			{
				m_objTrans[i] = m_objects[i].transform;
			}
		}

		/// <summary>
		/// 毎フレーム関数
		/// </summary>
		public override void ScheduleUpdate(float deltaTime)
		{
			#region 移動
			// Movement runs before EnemySearch, so slow movement follows the target found on the
			// previous frame. The shots below use the option positions and angles set this frame.
			if (m_input.GetButton3() == true)
				UpdateSlowMove(deltaTime);
			else
				UpdateNormalMove(deltaTime);

			// The orbit spins 400 degrees per second, about 6.7 degrees per frame at 60 fps. Past
			// 360 it is set to 0 rather than wrapped, so the leftover fraction is dropped.
			m_angle += 400 * deltaTime;
			if (m_angle > 360)
				m_angle = 0;
			#endregion

			// 敵検索
			EnemySearch(deltaTime);

			// メイン発射ボタンが押されたか
			MainTrigger(deltaTime);

			// サブ発射ボタンが押された時
			SubTrigger(deltaTime);
		}

		// ショットパワー設定
		public override void SetShotPower(float power)
		{
			int i = 0;

			// ゼロならイチにする
			if (power <= 0)
				power = 1;

			// パワーの値を保持
			m_power = power;

			// Only the integer part selects the attack table. For example, power 2.7 uses case 2
			// and later activates two options. Values above 4 match no case and leave the previous
			// attacks.
			int pow = (int)m_power;

			// 攻撃力
			switch (pow)
			{
				case 1:
					m_nAttack = m_normalAttack;
					m_sAttack = m_slowAttack;
					break;

				case 2:
					// With the defaults 2 and 4, power 2 gives 2 and 3, power 3 gives about 2.67
					// and 2.33, and power 4 gives 3.5 and 2.
					m_nAttack = (m_normalAttack / 2) + 1;
					m_sAttack = (m_slowAttack / 2) + 1;
					break;

				case 3:
					m_nAttack = (m_normalAttack / 3) + 2;
					m_sAttack = (m_slowAttack / 3) + 1;
					break;

				case 4:
					m_nAttack = (m_normalAttack / 4) + 3;
					m_sAttack = (m_slowAttack / 4) + 1;
					break;
			}

			// All four are switched off first so that lowering the power hides options left on by
			// an earlier, higher setting.
			for (i = 0; i < 4; i++)
			{
				m_objects[i].SetActive(false);
			}

			for (i = 0; i < (int)power; i++)
			{
				m_objects[i].SetActive(true);
			}
		}

		// メイン弾を撃つ
		private void MainTrigger(float deltaTime)
		{
			// メイン弾を撃てる状態で
			if (mainShotTimeCount >= m_mainShotDelay)
			{
				// The timer is reset whenever the delay has passed, even with no input or while
				// dead, so a press waits at most one delay before the next volley.
				mainShotTimeCount = 0.0f;

				// 入力の受付
				if (m_player.GetFlags(PlayerController.PlayerFlags.Death) == false)
				{
					if (m_input.GetButton1() == true 
					    || Singleton<GameManager>.Instance.autoShot)
					{
						GameObject prefab = null;
						Bullet prefabBullet = null;

						// Five main bullets per volley. Two go straight up from x offsets of +0.08
						// and -0.08, and two more leave the same points at 100 and 80 degrees. The
						// fifth starts just below the player and heads to 270.
						Vector2 playerPos = m_playerTrans.position;

						//弾を生成する。
						prefab = Instantiate(m_mainBulletPrefab
										, new Vector2(playerPos.x + 0.08f,playerPos.y + 0.07f)
										, Quaternion.identity) as GameObject;
						prefabBullet = prefab.GetComponent<Bullet>();
						prefabBullet.speed = 12f;
						prefabBullet.shotAngle = 90f;
						prefabBullet.attack = m_mainAttack;

						//弾を生成する。
						prefab = Instantiate(m_mainBulletPrefab
										, new Vector2(playerPos.x + -0.08f,playerPos.y + 0.07f)
										, Quaternion.identity) as GameObject;
						prefabBullet = prefab.GetComponent<Bullet>();
						prefabBullet.speed = 12f;
						prefabBullet.shotAngle = 90f;
						prefabBullet.attack = m_mainAttack;
						
						//弾を生成する。
						prefab = Instantiate(m_mainBulletPrefab
										, new Vector2(playerPos.x + 0.08f,playerPos.y + 0.07f)
										, Quaternion.identity) as GameObject;
						prefabBullet = prefab.GetComponent<Bullet>();
						prefabBullet.speed = 12f;
						prefabBullet.shotAngle = 100f;
						prefabBullet.attack = m_mainAttack;

						//弾を生成する。
						prefab = Instantiate(m_mainBulletPrefab
										, new Vector2(playerPos.x + -0.08f,playerPos.y + 0.07f)
										, Quaternion.identity) as GameObject;
						prefabBullet = prefab.GetComponent<Bullet>();
						prefabBullet.speed = 12f;
						prefabBullet.shotAngle = 80f;
						prefabBullet.attack = m_mainAttack;

						//弾を生成する。
						prefab = Instantiate(m_mainBulletPrefab
										, new Vector2(playerPos.x,playerPos.y - 0.07f)
										, Quaternion.identity) as GameObject;
						prefabBullet = prefab.GetComponent<Bullet>();
						prefabBullet.speed = 12f;
						prefabBullet.shotAngle = 270f;
						prefabBullet.attack = m_mainAttack;
					}
                }
			}

			// カウントを増やす
			mainShotTimeCount += deltaTime;
		}

		// サブ弾を撃つ
		private void SubTrigger(float deltaTime)
		{
			// Normal and slow mode share subShotTimeCount but use different delays, 0.15 and 0.1
			// seconds by default.
			if (!m_player.isSlow)
			{
				// サブ弾を撃てる状態で
				if (subShotTimeCount >= m_subShotDelay)
				{
					subShotTimeCount = 0.0f;

					// 入力の受付
					if (m_player.GetFlags(PlayerController.PlayerFlags.Death) == false)
					{
						if (m_input.GetButton1() == true 
						    || Singleton<GameManager>.Instance.autoShot)
						{
							//弾を生成する。
							GameObject prefab = null;
							Bullet prefabBullet = null;

							// One bullet per active option, so (int)m_power must not exceed the
							// options that SetShotPower switched on.
							for (int i = 0; i < (int)m_power; i++)
							{
								//弾を生成する。
								// プレハブ生成
								prefab = Instantiate(m_normalBulletPrefab
													, new Vector2(m_objTrans[i].position.x, m_objTrans[i].position.y)
													, Quaternion.identity) as GameObject;
								prefabBullet = prefab.GetComponent<Bullet>();
								prefabBullet.speed = 8.0f;
								// m_shotAngle is filled by the move methods, which run earlier in
								// the same frame.
								prefabBullet.shotAngle = m_shotAngle[i];
								prefabBullet.attack = m_nAttack;
							}
						}
					}
				}
			}
			else
			{
				// サブ弾を撃てる状態で
				if (subShotTimeCount >= m_subSlowShotDelay)
				{
					subShotTimeCount = 0.0f;

					// 入力の受付
					if (m_player.GetFlags(PlayerController.PlayerFlags.Death) == false)
					{
						if (m_input.GetButton1() == true
						    || Singleton<GameManager>.Instance.autoShot)
						{
							//弾を生成する。
							GameObject prefab = null;
							Bullet prefabBullet = null;

							for (int i = 0; i < (int)m_power; i++)
							{
								//弾を生成する。
								// プレハブ生成
								prefab = Instantiate(m_slowBulletPrefab
													, new Vector2(m_objTrans[i].position.x, m_objTrans[i].position.y)
													, Quaternion.identity) as GameObject;
								prefabBullet = prefab.GetComponent<Bullet>();
								prefabBullet.speed = 10.0f;
								// Slow shots take their angle from Bullet.GetAimAngle, using the
								// option's position and the orbit centre, instead of from
								// m_shotAngle.
								prefabBullet.shotAngle = Bullet.GetAimAngle(m_objTrans[i].position, m_rotatePos);
								prefabBullet.attack = m_sAttack;
							}
						}
					}
				}
			}

			// カウントを増やす
			subShotTimeCount += deltaTime;
		}

		/// <summary>
		/// Picks the closest enemy whose entry is non-null, enabled, has a GameObject and carries
		/// the Enemy or Boss tag. Because the starting distance is 9999, anything at least that far
		/// away is never chosen. An empty list clears the target.
		/// </summary>
		private void EnemySearch(float deltaTime)
		{
			// 敵リストがあったら
			if (m_enemyMgr.enemyList.Count > 0)
			{
				// Enemy検索
				EnemyBase enemy = null;

				float shortDis = 9999;
				float length = 0;

				foreach(EnemyBase eb in m_enemyMgr.enemyList)
				{
					if (eb != null)
					{
						if (eb.enemyEnable == true) // 敵有効
						{
							if (eb.gameObject != null)
							{
								if (eb.gameObject.tag == "Enemy" || eb.gameObject.tag == "Boss")
								{
									length = Mathf.Abs(Vector2.Distance(m_transform.position, eb.position));
									if (length < shortDis) // より近い
									{
										shortDis = length;
										enemy = eb;
									}
								}
							}
						}
					}
				}

				// If no entry qualifies the previous target persists.
				if (enemy != null)
				{
					if (enemy.gameObject != null)
					{
						m_targetTrans = enemy.gameObject.transform;
					}
				}
			}
			else
			{
				m_targetTrans = null;
			}
		}

		// 通常移動
		private void UpdateNormalMove(float deltaTime)
		{
			// Exponential follow: each frame closes deltaTime * m_friction of the remaining gap.
			// At 60 fps this is 1/60 * 10 ≈ 0.17, about a sixth of the distance per frame.
			float frictionSpeed = deltaTime * m_friction;

			//プレイヤー座標に追従するように移動
			m_rotatePos.x += (m_playerTrans.position.x - m_rotatePos.x) * frictionSpeed;
			m_rotatePos.y += (m_playerTrans.position.y - m_rotatePos.y) * frictionSpeed;

			//子オブジェクトは常に回転の中心になるオブジェクトに置いているので
			//回転中心との位置関係はそのままに、円を描くように移動

			// それぞれ移動先の座標を取得
			m_pos[0] = m_rotatePos;
			m_pos[1] = m_rotatePos;
			m_pos[2] = m_rotatePos;
			m_pos[3] = m_rotatePos;

			// The four options sit 0.5 units from the centre at m_angle, +180, +90 and +270
			// degrees, so they are evenly spaced. Each angle is cast to int before the MyMath
			// lookup.
			float size = 0.5f;
			m_pos[0].x += m_math.GetCos((int)(m_angle)) * size;
			m_pos[0].y += m_math.GetSin((int)(m_angle)) * size;
			m_pos[1].x += m_math.GetCos((int)(m_angle + 180f)) * size;
			m_pos[1].y += m_math.GetSin((int)(m_angle + 180f)) * size;
			m_pos[2].x += m_math.GetCos((int)(m_angle + 90f)) * size;
			m_pos[2].y += m_math.GetSin((int)(m_angle + 90f)) * size;
			m_pos[3].x += m_math.GetCos((int)(m_angle + 270f)) * size;
			m_pos[3].y += m_math.GetSin((int)(m_angle + 270f)) * size;

			// 発射角度
			switch ((int)m_power)
			{
				// In normal mode every active option fires straight up at 90 degrees.
				case 1:
					m_shotAngle[0] = 90f;
					break;

				case 2:
					m_shotAngle[0] = 90f;
					m_shotAngle[1] = 90f;
					break;

				case 3:
					m_shotAngle[0] = 90f;
					m_shotAngle[1] = 90f;
					m_shotAngle[2] = 90f;
					break;

				case 4:
					m_shotAngle[0] = 90f;
					m_shotAngle[1] = 90f;
					m_shotAngle[2] = 90f;
					m_shotAngle[3] = 90f;
					break;
			}

			// Positions are written for all four options even when some are inactive, so hidden
			// ones keep orbiting.
			m_objTrans[0].position = m_pos[0];
			m_objTrans[1].position = m_pos[1];
			m_objTrans[2].position = m_pos[2];
			m_objTrans[3].position = m_pos[3];

		}

		// 低速移動
		private void UpdateSlowMove(float deltaTime)
		{
			// Same follow and orbit as normal movement, except that the centre chases the current
			// target when one exists and falls back to the player otherwise.
			float frictionSpeed = deltaTime * m_friction;

			//プレイヤー座標に追従するように移動
			//targetがnullにならないようにEnemySearchで探してあげる
			if (m_targetTrans != null)
			{
				m_rotatePos.x += (m_targetTrans.position.x - m_rotatePos.x) * frictionSpeed;
				m_rotatePos.y += (m_targetTrans.position.y - m_rotatePos.y) * frictionSpeed;
			}
			else
			{
				m_rotatePos.x += (m_playerTrans.position.x - m_rotatePos.x) * frictionSpeed;
				m_rotatePos.y += (m_playerTrans.position.y - m_rotatePos.y) * frictionSpeed;
			}

			//子オブジェクトは常に回転の中心になるオブジェクトに置いているので
			//回転中心との位置関係はそのままに、円を描くように移動

			// それぞれ移動先の座標を取得
			m_pos[0] = m_rotatePos;
			m_pos[1] = m_rotatePos;
			m_pos[2] = m_rotatePos;
			m_pos[3] = m_rotatePos;

			float size = 0.5f;
			m_pos[0].x += m_math.GetCos((int)(m_angle)) * size;
			m_pos[0].y += m_math.GetSin((int)(m_angle)) * size;
			m_pos[1].x += m_math.GetCos((int)(m_angle + 180f)) * size;
			m_pos[1].y += m_math.GetSin((int)(m_angle + 180f)) * size;
			m_pos[2].x += m_math.GetCos((int)(m_angle + 90f)) * size;
			m_pos[2].y += m_math.GetSin((int)(m_angle + 90f)) * size;
			m_pos[3].x += m_math.GetCos((int)(m_angle + 270f)) * size;
			m_pos[3].y += m_math.GetSin((int)(m_angle + 270f)) * size;

			// 発射角度
			switch ((int)m_power)
			{
				case 1:
					m_shotAngle[0] = 90f;
					break;

				case 2:
					m_shotAngle[0] = 90f;
					m_shotAngle[1] = 90f;
					break;

				case 3:
					m_shotAngle[0] = 90f;
					m_shotAngle[1] = 90f;
					m_shotAngle[2] = 90f;
					break;

				case 4:
					m_shotAngle[0] = 90f;
					m_shotAngle[1] = 90f;
					m_shotAngle[2] = 90f;
					m_shotAngle[3] = 90f;
					break;
			}

			m_objTrans[0].position = m_pos[0];
			m_objTrans[1].position = m_pos[1];
			m_objTrans[2].position = m_pos[2];
			m_objTrans[3].position = m_pos[3];
		}
	}
}
