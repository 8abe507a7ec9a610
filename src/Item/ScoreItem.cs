/*
 * Adds score on pickup, scaled by the player's height. The first Player-tagged contact disables
 * the item, increments scoreCount, plays the sound, adds the score and destroys the item.
 */
using UnityEngine;
namespace Item
{
	public class ScoreItem : ItemBase
	{
		[SerializeField]
		private int m_score = 1000; //加算されるスコア、多いほどスコアの色が変わる
		
		public override void HitStay(object o)
		{
			GameObject col = o as GameObject;
			
			if(col.tag == "Player")
			{
				if(itemEnable){
					itemEnable = false;
					GameManager.Instance.scoreCount++;
					SoundPlayer.Instance.playSE("ItemGetSE");
					float y = col.transform.position.y;
					// The checks are strict and run from the top. With the default 1000, y 1.2
					// gives 6000, and y exactly 1.0 gives 4000.
					if(y > 2.0f)
					{
						GameManager.Instance.score += m_score * 10; //Red
					}else if(y > 1.5f)
					{
						GameManager.Instance.score += m_score * 8; //Magenta
					}else if(y > 1.0f)
					{
						GameManager.Instance.score += m_score * 6; //Blue
					}else if(y > 0.5f)
					{
						GameManager.Instance.score += m_score * 4; //Cyan
					}else if(y > 0.0f)
					{
						GameManager.Instance.score += m_score * 2; //Green
					}else{
						GameManager.Instance.score += m_score; //Yellow
					}
					
					DestroyEx(gameObject);
				}
			}
		}
	}
}
