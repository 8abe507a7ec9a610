/*
 * Base for the mesh drawing components below, holding the material and vertex colour they share.
 * GetMesh returns null unless a subclass overrides it.
 */
using UnityEngine;

namespace BrivoVia
{
    public class DrawBase : MonoBehaviour
    {
        [SerializeField]
        protected Material m_material = null;

        [SerializeField]
        protected Color m_vertexColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        public Color vertexColor
        {
            get { return m_vertexColor; }
            set { m_vertexColor = value; }
        }

        public virtual Mesh GetMesh()
        {
            return null;
        }
    }
}
