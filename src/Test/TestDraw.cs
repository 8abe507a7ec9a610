using UnityEngine;

namespace Test
{
    public class TestDraw : MonoBehaviour
    {
        [SerializeField]
        private Material m_material;

        private MyGraphics.DrawBase m_draw;

        // Use this for initialization
        void Start()
        {
            // A 3 by 1 quad rotated 45 degrees about Z and drawn every frame.
            m_draw = new MyGraphics.DrawQuad(3.0f, 1.0f, m_material, false);
            m_draw.SetRotation(Quaternion.Euler(0.0f, 0.0f, 45.0f));
        }

        // Update is called once per frame
        void Update()
        {
            m_draw.Draw();
        }
    }
}
