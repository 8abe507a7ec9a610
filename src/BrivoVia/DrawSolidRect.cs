/*
 * Draws a filled unit square centred on the origin as two triangles each frame, also in edit mode.
 * The transform sets its size and placement.
 */
using UnityEngine;

namespace BrivoVia
{
    [ExecuteInEditMode]
    public class DrawSolidRect : DrawBase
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
            int[] index  =new int[6];
            Color[] color  =new Color[4];
            pv[0] = new Vector3(-0.5f, 0.5f, 0.0f);
            pv[1] = new Vector3( 0.5f, 0.5f, 0.0f);
            pv[2] = new Vector3( 0.5f,-0.5f, 0.0f);
            pv[3] = new Vector3(-0.5f,-0.5f, 0.0f);
            // Triangles (0,1,2) and (2,3,0) share the diagonal from top-right to bottom-left. Both
            // wind clockwise when x points right and y points up.
            index[0] = 0;
            index[1] = 1;
            index[2] = 2;
            index[3] = 2;
            index[4] = 3;
            index[5] = 0;
            color[0]=m_vertexColor;
            color[1]=m_vertexColor;
            color[2]=m_vertexColor;
            color[3]=m_vertexColor;
            // Vertices are set before colours and indices, since the indices must refer to
            // existing vertices.
            m_mesh.vertices = pv;
            m_mesh.colors = color;
            m_mesh.SetIndices(index, MeshTopology.Triangles, 0);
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
