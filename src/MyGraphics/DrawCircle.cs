/*
 * A filled circle mesh, built as a triangle fan around a centre vertex, that can be drawn with an
 * extra position and rotation or have a transform baked into its vertices.
 */
using UnityEngine;

namespace MyGraphics
{
	public class DrawCircle : DrawBase
	{
		private Vector3 m_position;
		private Quaternion m_q;
		private Mesh    m_mesh;
		private Material m_material;


		public DrawCircle(
			float r, 
			int vertCount,
			Material material,
			MeshTopology topology = MeshTopology.Triangles
		)
		{
			m_q = Quaternion.identity;
			m_position = Vector3.zero;

			m_mesh = new Mesh();

			var v = new Vector3[vertCount + 1];
			var indices = new int[vertCount * 3];

			// For example, vertCount 4 gives a 90 degree step, placing rim points at (r,0), (0,r),
			// (-r,0) and (0,-r), with the centre at index 4.
			float angleStep = 360.0f / vertCount;

			for (int j = 0; j < vertCount; ++j)
			{
				v[j] = new Vector3(
					Mathf.Cos(Mathf.Deg2Rad * j * angleStep) * r,
					Mathf.Sin(Mathf.Deg2Rad * j * angleStep) * r,
					0
				);
			}

			// The centre goes last, so rim index j matches angle j * angleStep.
			v[vertCount] = new Vector3(0, 0, 0);
			int k = 0;

			for (int j = 0; j < vertCount; ++j)
			{
				indices[k] = (j + 0) % vertCount;
				// The modulo wraps the last triangle back to vertex 0, closing the fan; with 4 rim
				// points the triangles are (0,1,4), (1,2,4), (2,3,4) and (3,0,4).
				indices[k + 1] = (j + 1) % vertCount;
				indices[k + 2] = vertCount;
				k += 3;
			}
		
			m_mesh.vertices = v;
			m_mesh.SetIndices(indices, topology, 0);
			m_material = material;
		}

		public void Draw() {
			// The mesh is drawn for this frame only, on layer 0, so it must be called every frame.
			Graphics.DrawMesh(m_mesh, m_position, m_q, m_material, 0);
		}

		public void SetPosition(Vector3 position) {
			this.m_position = position;
		}

		public void SetRotation(Quaternion q) {
			this.m_q = q;
		}

		public Mesh GetMesh() {
			return m_mesh;
		}

		/// <summary>
		/// Bakes the transform into the stored vertices, so each call compounds on earlier ones.
		/// </summary>
		public void SetTransform(Transform transform) {
			var verts = m_mesh.vertices;
			for (int i = 0; i < verts.Length; ++i) {
				verts[i] = transform.TransformPoint(verts[i]);
			}
			m_mesh.vertices = verts;
		}
	}
}
