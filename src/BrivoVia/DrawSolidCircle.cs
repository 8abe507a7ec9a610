/*
 * Builds a filled circle as a fan of m_vertexCount triangles around a centre vertex and draws it
 * each frame with the transform and m_material, also in edit mode. The mesh is built in Start and
 * only rebuilt when CreateMesh is called.
 */
using System;
using UnityEngine;

namespace BrivoVia
{
    [ExecuteInEditMode]
    public class DrawSolidCircle : DrawBase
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
            Vector3[] pv = new Vector3[m_vertexCount + 1];
            // The index array holds three indices per triangle, with one triangle per rim edge.
            int[] index  =new int[m_vertexCount * 3];
            Color[] color  =new Color[m_vertexCount + 1];
            float angleStep = 360.0f / m_vertexCount;
            // 頂点設定
            for(int i = 0; i < m_vertexCount; i++)
            {
                pv[i] = new Vector3(
                    Mathf.Cos(Mathf.Deg2Rad * i * angleStep) * m_r,
                    Mathf.Sin(Mathf.Deg2Rad * i * angleStep) * m_r,
                    0);
                color[i]=m_vertexColor;
            }
            // The last slot holds the centre, so the rim uses indices 0 to m_vertexCount - 1.
            pv[m_vertexCount]       = new Vector3(0, 0, 0);
            color[m_vertexCount]    = m_vertexColor;
            // インデックス設定
            int k = 0;
            for(int i = 0; i < m_vertexCount; i++)
            {
                index[k  ] = i % m_vertexCount;
                // The modulo wraps the final triangle back to vertex 0; with 4 vertices the
                // triangles are (0,1,4), (1,2,4), (2,3,4) and (3,0,4).
                index[k+1] = (i + 1) % m_vertexCount;
                index[k+2] = m_vertexCount;
                k += 3;
            }
            m_mesh.vertices = pv;
            m_mesh.colors   = color;
            m_mesh.SetIndices(index, MeshTopology.Triangles,0);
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
