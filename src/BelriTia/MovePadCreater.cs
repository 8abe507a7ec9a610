/*
 * Instantiates the move pad prefab chosen by the config's movePadType as a child of this object,
 * keeping its local layout, and registers its MovePad component on GameManager. An unmatched type
 * creates nothing and leaves GameManager's pad unchanged.
 */
using UnityEngine;

namespace BelriTia {
	public class MovePadCreater : MonoBehaviour
	{
		[SerializeField]
		public GameObject m_movePadAPrefab;
		[SerializeField]
		public GameObject m_movePadBPrefab;
		[SerializeField]
		public GameObject m_movePadCPrefab;

		void Start()
		{
			GameObject padObject = null;
			GameManager gameMgr = GameManager.Instance;

			switch (gameMgr.configData.movePadType) {
			case ConfigData.MovePadType.MovePadA: padObject = GameObject.Instantiate (m_movePadAPrefab); break;
			case ConfigData.MovePadType.MovePadB: padObject = GameObject.Instantiate (m_movePadBPrefab); break;
			case ConfigData.MovePadType.MovePadC: padObject = GameObject.Instantiate (m_movePadCPrefab); break;
			}

			if (padObject != null) {
				padObject.transform.SetParent (transform, false);
				gameMgr.movePad = padObject.GetComponent(typeof(MovePad)) as MovePad;
			}
		}
	}
}
