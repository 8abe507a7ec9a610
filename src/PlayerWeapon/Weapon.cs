/*
 * Base for player weapons: it stores the shot power and the owning PlayerController. It also keeps
 * main and sub shot timers that subclasses read, reset and advance through properties.
 * SetShotPower does nothing here; subclasses override it.
 */
#define UNITY_CSHARP

using UnityEngine;

namespace PlayerWeapon
{
	public class Weapon : MonoBehaviourEx
	{
		// ショットパワー
		[SerializeField]
		protected float m_power = 1;

		/// <summary>
		/// Read by subclasses for the player's death and slow state.
		/// </summary>
		[SerializeField]
		protected PlayerController m_player;

		// メイン弾の発射タイミング
		private float m_mainShotTimeCount = 0;

		// サブ弾の発射タイミング
		private float m_subShotTimeCount = 0;

		// ショットパワー取得
		public float shotPower
		{
			get { return m_power; }
		}

		// メイン弾の発射タイミング
		public float mainShotTimeCount
		{
			get { return m_mainShotTimeCount; }
			set { m_mainShotTimeCount = value; }
		}

		// サブ弾の発射タイミング
		public float subShotTimeCount
		{
			get { return m_subShotTimeCount; }
			set { m_subShotTimeCount = value; }
		}

		/// <summary>
		/// ショットパワー設定
		/// </summary>
		public virtual void SetShotPower(float power)
		{
		}


	}
}
