/*
 * Only caches the GameManager's config data in a field at start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scene
{
    public class OptionSound : MonoBehaviour
    {
        private ConfigData m_config;

		// Use this for initialization
		void Start ()
        {
            m_config = Singleton<GameManager>.Instance.configData;
		}
    }
}
