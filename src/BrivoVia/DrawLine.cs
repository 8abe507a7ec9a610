/*
 * Draws an open polyline through m_points as a line-strip mesh each frame, in the object's local
 * space and also in edit mode. Setting points does not rebuild the mesh, so CreateMesh must be
 * called afterwards.
 */
using UnityEngine;

namespace BrivoVia
{
    [ExecuteInEditMode]
    public class DrawLine : DrawBase
    {
        private Mesh m_mesh = null;

        [SerializeField]
        private Vector3[] m_points = { new Vector3(0, 0), new Vector3(1, 0) };

        public Vector3[] points
        {
            get { return m_points; }
            set { m_points = value; }
        }

        void Start()
        {
            CreateMesh();
        }

        public void CreateMesh()
        {
            // The previous mesh is destroyed before it is replaced, so repeated rebuilds do not
            // pile up meshes.
            if (m_mesh != null) Destroy(m_mesh);
            m_mesh = new Mesh();
            Vector3[] pv = new Vector3[m_points.Length];
            int[] index  =new int[m_points.Length];
            Color[] color  =new Color[m_points.Length];

            for(int i=0;i<m_points.Length;i++)
            {
                pv[i] = m_points[i];
                color[i] = m_vertexColor;
                // Indices simply follow point order; unlike the circle and rect, this strip is not
                // closed.
                index[i] = i;
            }
            m_mesh.vertices = pv;
            m_mesh.SetIndices(index, MeshTopology.LineStrip, 0);
            m_mesh.colors = color;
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
