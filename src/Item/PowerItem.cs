/*
 * Raises the player's power on pickup. The first Player-tagged contact disables the item,
 * increments powerCount, plays the sound, adds m_power through PlayerController when present and
 * destroys the item.
 */
using UnityEngine;
namespace Item
{
	public class PowerItem : ItemBase
	{
		[SerializeField]
		private float m_power = 0.2f; //一個のアイテムで上昇するパワー値
	
		public override void HitStay(object o)
		{
			GameObject col = o as GameObject;
			if(col.tag == "Player")
			{
				if(itemEnable){
					itemEnable = false;
					// This counts items collected, not the power amount added.
					GameManager.Instance.powerCount++;
					SoundPlayer.Instance.playSE("ItemGetSE");
					//アイテムを所持したとき、プレイヤーにはパワーを増やす処理をさせる
					//オブジェクトのスクリプトに直アクセスしなければいけなかった・・・
					PlayerController playerController = col.GetComponent<PlayerController>();
					if(playerController != null){
						playerController.AddPower(m_power);
					}
					DestroyEx(gameObject);
				}
			}
		}
	}
}
