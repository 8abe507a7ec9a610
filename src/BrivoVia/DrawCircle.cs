/*
 * Builds a circle outline of m_vertexCount points at radius m_r as a closed line strip and draws
 * it every frame with the transform and m_material, also in edit mode. The mesh is built in Start,
 * so changed settings or colour show only after CreateMesh is called again.
 */
using System;
using UnityEngine;

namespace BrivoVia
{
    [ExecuteInEditMode]
    public class DrawCircle : DrawBase
    {
        private Mesh m_mesh = null;

        [Range(3.0f, 256.0f)]
        [SerializeField]
        private int m_vertexCount = 10;

        [SerializeField]
        private float m_r = 1.0f;

        void Start()
        {
            CreateMesh();
        }

        public void CreateMesh()
        {
            if (m_mesh != null) Destroy(m_mesh);
            m_mesh = new Mesh();
            Vector3[] pv = new Vector3[m_vertexCount+1];
            int[] index  =new int[m_vertexCount+1];
            Color[] color  =new Color[m_vertexCount+1];
            // With 4 vertices the step is 90 degrees, giving points at (r, 0), (0, r), (-r, 0) and
            // (0, -r).
            float angleStep = 360.0f / m_vertexCount;
            for(int i=0;i<m_vertexCount;i++)
            {
                pv[i] = new Vector3(
                    Mathf.Cos(Mathf.Deg2Rad * i * angleStep) * m_r,
                    Mathf.Sin(Mathf.Deg2Rad * i * angleStep) * m_r,
                    0);
                color[i]=m_vertexColor;
                index[i] = i;
            }
            // Repeating vertex 0 closes the loop; the extra slot in pv and color keeps its default
            // value.
            index[m_vertexCount] = 0;
            m_mesh.vertices = pv;
            m_mesh.SetIndices(index,MeshTopology.LineStrip,0);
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
