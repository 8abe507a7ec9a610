/*
 * Moves each dropped item on every scheduled update. It rises and spins, slows by m_fallSpeed per
 * second until it falls, or once homing is on closes a fraction of its gap to the player each
 * update. Homing starts when the player is above y 1.77, or through Homing or AutoGet. An item
 * past m_range on either axis is disabled and destroyed; subclasses handle pickup in HitStay.
 */
using UnityEngine;

namespace Item
{
	public class ItemBase : MonoBehaviourEx
	{
		[SerializeField]
		protected float m_spinSpeed = 500.0f;
		[SerializeField]
		protected float m_dropPower = 1.0f; //投げ上げる強さ
		[SerializeField]
		protected float m_fallSpeed = 1.0f;
		[SerializeField]
		protected float m_getSpeed = 5.0f;
		[SerializeField]
		protected Vector2 m_range = new Vector2(4.0f,4.0f); //画面端あたり
		/// <summary>
		/// This field is overwritten by each item's update and holds a position only within a
		/// single ScheduleUpdate call.
		/// </summary>
		private static Vector3 g_pos; //一時保存領域
		private Transform m_transform;
		private Transform m_playerTrans;
		private bool m_homing = false;
		private float m_speed = 0.1f;
		private bool m_enable = true;

		public bool itemEnable
		{
			get
			{
				return m_enable;
			}
			set
			{
				m_enable = value;
			}
		}

		protected virtual void Awake()
		{
			//自身のトランスフォームを移しておく
			m_transform = GetComponent<Transform>();
			m_speed = m_dropPower;
			//プレイヤーのトランスフォーム
			m_playerTrans = GameManager.Instance.playerTransform;
			AddSchedule();
		}

		public override void ScheduleUpdate(float deltaTime)
		{
			if(m_enable){
				g_pos = m_transform.position;
	
				// m_speed starts at m_dropPower, so the item spins while rising. Once m_speed
				// reaches 0 or below, its rotation is reset upright.
				if(m_speed > 0)
				{
					//回転させる
					m_transform.Rotate(new Vector3(0.0f,0.0f,m_spinSpeed * deltaTime));
				}else{
					m_transform.rotation = Quaternion.identity;
				}

				if(m_playerTrans != null && m_playerTrans.position.y > 1.77f)
				{
					m_homing = true; //あたり判定以上に行ったらすべてのアイテムが吸い寄せられる
				}

				if(m_playerTrans != null && m_homing)
				{
					// Example: with m_getSpeed 5 and deltaTime 0.016, speed is 0.08, so the item
					// covers 8% of the remaining gap each update. It approaches the player without
					// overshooting while speed stays below 1.
					float speed = m_getSpeed * deltaTime;
					float vX = (m_playerTrans.position.x - g_pos.x) * speed;
					float vY = (m_playerTrans.position.y - g_pos.y) * speed;
					g_pos.x += vX;
					g_pos.y += vY;
				}else{
					g_pos.y += m_speed * deltaTime;
					m_speed -= m_fallSpeed * deltaTime;
				}
				m_transform.position = g_pos;

				//画面外に行ったら消す
				if(g_pos.x >= m_range.x)
				{
					m_enable = false;
					DestroyEx(gameObject);
				}else if(g_pos.x <= -m_range.x)
				{
					m_enable = false;
					DestroyEx(gameObject);
				}
	
				if(g_pos.y >= m_range.y)
				{
					m_enable = false;
					DestroyEx(gameObject);
				}else if(g_pos.y <= -m_range.y)
				{
					m_enable = false;
					DestroyEx(gameObject);
				}
			}
		}
	
		public void Homing()
		{
			m_homing = true;
		}

		public static void AutoGet()
		{
			// Only objects tagged "Item" that carry an ItemBase are affected. Others are skipped.
			GameObject[] items = GameObject.FindGameObjectsWithTag("Item");
			for(int i=0; i<items.Length;i++){
				if(items[i] != null){
					ItemBase item = items[i].GetComponent<ItemBase>();
					if(item != null){
						item.Homing();
					}
				}
			}
		}
	}
}
