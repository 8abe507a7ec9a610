/*
 * Draws the outline of a unit square centred on the origin as a five-index line strip each frame,
 * also in edit mode. The transform sets its size and placement.
 */
using UnityEngine;

namespace BrivoVia
{
    [ExecuteInEditMode]
    public class DrawRect : DrawBase
    {
        private Mesh m_mesh = null;

        void Start()
        {
            CreateMesh();
        }

        public void CreateMesh()
        {
            if (m_mesh != null) Destroy(m_mesh);
            m_mesh = new Mesh();
            Vector3[] pv = new Vector3[4];
            int[] index  =new int[5];
            Color[] color  =new Color[4];
            // Corners go top-left, top-right, bottom-right, bottom-left, so each side is 1 and
            // localScale sets the size.
            pv[0] = new Vector3(-0.5f, 0.5f, 0.0f);
            pv[1] = new Vector3( 0.5f, 0.5f, 0.0f);
            pv[2] = new Vector3( 0.5f,-0.5f, 0.0f);
            pv[3] = new Vector3(-0.5f,-0.5f, 0.0f);
            index[0] = 0;
            index[1] = 1;
            index[2] = 2;
            index[3] = 3;
            // Returning to corner 0 closes the outline.
            index[4] = 0;
            // The colour is taken from m_vertexColor only when the mesh is built.
            color[0]=m_vertexColor;
            color[1]=m_vertexColor;
            color[2]=m_vertexColor;
            color[3]=m_vertexColor;
            m_mesh.vertices = pv;
            m_mesh.colors = color;
            m_mesh.SetIndices(index, MeshTopology.LineStrip, 0);
        }

        void Update()
        {
            Graphics.DrawMesh(
                m_mesh,
                transform.localToWorldMatrix,
                m_material,
                0
            );
        }

        public override Mesh GetMesh()
        {
            return m_mesh;
        }
    }
}
