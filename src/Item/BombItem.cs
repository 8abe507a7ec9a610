/*
 * Handles pickup of a bomb item by the player. The first Player-tagged contact clears itemEnable
 * so later contacts do nothing, then plays the pickup sound, calls BombUp and destroys the item.
 */
using UnityEngine;
namespace Item
{
	public class BombItem : ItemBase
	{
		public override void HitStay(object o)
		{
			GameObject col = o as GameObject;
			if(col.tag == "Player")
			{
				if(itemEnable){
					itemEnable = false;
					SoundPlayer.Instance.playSE("ItemGetSE");
					//アイテムを所持したとき、プレイヤーにはボムを増やす処理をさせる
					//オブジェクトのスクリプトに直アクセスしなければいけなかった・・・
					PlayerController playerController = col.GetComponent<PlayerController>();
					playerController.BombUp();
					DestroyEx(gameObject);
				}
			}
		}
	}
}
