/*
 * Keeps one shared list of live enemies. Enemies are added and removed by reference, and lookups
 * search the list in insertion order.
 */
using UnityEngine;
using System.Collections.Generic;

// 敵を管理する
public class EnemyManager : Singleton<EnemyManager> 
{
	List<EnemyClass.EnemyBase> m_enemyList;

	// 初期化
	public EnemyManager()
	{
		m_enemyList = new List<EnemyClass.EnemyBase>();
	}

	// 敵を追加する
	public void AddEnemy(EnemyClass.EnemyBase enemy)
	{
		m_enemyList.Add(enemy);
	}

	// 敵を除外する
	public void RemoveEnemy(EnemyClass.EnemyBase enemy)
	{
		m_enemyList.Remove (enemy);
	}

	// タグで敵を探す
	public EnemyClass.EnemyBase FindWithTag(string tag)
	{
		// Returns the first enemy whose GameObject tag matches exactly, or null when none does.
		return m_enemyList.Find (enemy => {
			if(enemy.gameObject.tag == tag)
			{
				return true;
            }
            return false;
		});
	}

	// 敵リストを返す
	public List<EnemyClass.EnemyBase> enemyList
	{
		get { return m_enemyList; }
	}
}
