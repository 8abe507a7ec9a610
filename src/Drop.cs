/*
 * Spawns each non-null prefab in the list once, scattered around this object, then destroys this
 * object, all inside Awake.
 */
using UnityEngine;

public class Drop : MonoBehaviourEx {
	[SerializeField]
	private int m_seedOffset;

	private MyRandom m_random = new MyRandom();
	[SerializeField]
	private float m_range = 0.5f;

	[SerializeField]
	private GameObject[] m_dropItemsPrefab;

	void Awake() {
		var instance = Singleton<GameManager>.Instance;
		// The seed is the game manager's seed plus its frame count plus this drop's offset, so the
		// same seed and frame give the same scatter.
		m_random.seed = instance.randomSeed + (int)instance.frameCount + m_seedOffset;


		for (int i = 0; i < m_dropItemsPrefab.Length; ++i) {
			if (m_dropItemsPrefab[i] != null) {
				var pos = Vector3.zero;
				// Each offset lies in the square from -m_range to m_range on x and y; z stays 0.
				pos.x = m_random.GetFloat(-m_range, m_range);
				pos.y = m_random.GetFloat(-m_range, m_range);

				Instantiate(
					m_dropItemsPrefab[i],
					transform.position + pos,
					Quaternion.identity
				);
			}
		}

		DestroyEx(gameObject);
	}
}
