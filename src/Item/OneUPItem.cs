/*
 * Grants an extra life on pickup. The first Player-tagged contact disables the item, calls OneUp
 * when a PlayerController is present and destroys the item; no sound is played.
 */
using UnityEngine;
namespace Item
{
	
	public class OneUPItem : ItemBase
	{
		public override void HitStay(object o)
		{
			GameObject col = o as GameObject;
			
			if(col.tag == "Player")
			{
				if(itemEnable){
					itemEnable = false;
					//アイテムを所持したとき、プレイヤーには残機を増やす処理をさせる
					//オブジェクトのスクリプトに直アクセスしなければいけなかった・・・
					PlayerController playerController = col.GetComponent<PlayerController>();
					if(playerController != null)
					{
						playerController.OneUp();
					}
					DestroyEx(gameObject);
				}
			}
		}
	}
}
