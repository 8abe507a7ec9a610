/*
 * Makes every object tagged Item that stays in contact start homing.
 */
using UnityEngine;

public class GetItemArea : MonoBehaviourEx {

  public override void HitStay(object o){
    GameObject obj = o as GameObject;

    if (obj.tag == "Item"){
			Item.ItemBase item = obj.GetComponent<Item.ItemBase>();
      item.Homing();
		}
  }
}
