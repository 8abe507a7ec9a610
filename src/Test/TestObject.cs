using UnityEngine;

namespace Test
{
    public class TestObject : MonoBehaviourEx
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Logs each frame a collision persists, which makes it usable for collision testing.
        /// </summary>
        public override void HitStay(object o)
        {
            Debug.Log("Hit");
        }
    }
}
