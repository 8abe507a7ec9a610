/*
 * Spawns a difficulty-dependent number of copies of each configured prefab around this object,
 * each at a random offset, then destroys this object, all inside Awake.
 */
using UnityEngine;
using System;

public class DropItems : MonoBehaviourEx {
	[Serializable]
	public class ItemData
	{
		public GameObject m_prefab;
		public Shot.DifficultyParamsInt m_count;
		public int m_seedOffset; //ランダムのシードが同じになるのを防ぐため
	}


	[SerializeField]
	private ItemData[] m_items;

	private MyRandom m_random = new MyRandom();
	[SerializeField]
	private float m_range = 0.5f;

	void Awake() {
		// Difficulty is turned into an index into each item's per-difficulty count.
		int difficultyIndex = 0;
		// エキストラの時は３をラナティックと同じ
		if (Singleton<GameManager>.Instance.difficulty == GameManager.DifficultyMode.Extra) {
			difficultyIndex = 3;
		}
		else {
			difficultyIndex = (int)Singleton<GameManager>.Instance.difficulty;
		}

		for (int i = 0; i < m_items.Length; ++i) {
			var instance = Singleton<GameManager>.Instance;
			// The random generator is reseeded for every item, so items with equal offsets in the
			// same frame land at the same positions.
			m_random.seed = Singleton<GameManager>.Instance.randomSeed + (int)instance.frameCount + m_items[i].m_seedOffset;
			// A count of zero or less spawns nothing for this item.
			int loopCount = m_items[i].m_count[difficultyIndex];

			for(int j = 0; j < loopCount; ++j) {
				var pos = Vector3.zero;
				pos.x = m_random.GetFloat(-m_range, m_range);
				pos.y = m_random.GetFloat(-m_range, m_range);
				
				Instantiate(
					m_items[i].m_prefab,
					transform.position + pos,
					Quaternion.identity
				);
			}
		}

		DestroyEx(gameObject);
	}
}
