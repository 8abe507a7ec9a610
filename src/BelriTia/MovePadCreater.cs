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

		/// <summary>
		/// Creates the pad chosen in the config. Any other type creates no pad and leaves movePad
		/// unchanged.
		/// </summary>
		void Start()
		{
			GameObject tmp = null;
			GameManager gameMgr = GameManager.Instance;

			switch (gameMgr.configData.movePadType) {
			case ConfigData.MovePadType.MovePadA: tmp = GameObject.Instantiate (m_movePadAPrefab); break;
			case ConfigData.MovePadType.MovePadB: tmp = GameObject.Instantiate (m_movePadBPrefab); break;
			case ConfigData.MovePadType.MovePadC: tmp = GameObject.Instantiate (m_movePadCPrefab); break;
			}

			if (tmp != null) {
				// worldPositionStays is false, so the pad takes its prefab layout under this
				// object.
				tmp.transform.SetParent (transform, false);
				gameMgr.movePad = tmp.GetComponent(typeof(MovePad)) as MovePad;
			}
		}
	}
}
