/*
 * An open polyline mesh joining the given points in order, drawn with an extra position and
 * rotation or with a transform baked in.
 */
using UnityEngine;

namespace MyGraphics
{
	public class DrawPolyLine : DrawBase
	{
		private Vector3 m_position;
		private Quaternion m_q;
		private Mesh    m_mesh;
		private Material m_material;

		public DrawPolyLine(
			Vector3[] points,
			Material material
		)
		{
			m_q = Quaternion.identity;
			m_position = Vector3.zero;

			m_mesh = new Mesh();

			var indices = new int[points.Length];

			// Indices run 0 to n-1, so the strip does not join the last point back to the first.
			for (int k = 0; k < indices.Length; ++k) {
				indices[k] = k;
			}
		
			m_mesh.vertices = points;
			// The mesh keeps the caller's points as its vertices.
			m_mesh.SetIndices(indices, MeshTopology.LineStrip, 0);
			m_material = material;
		}

		public void Draw() {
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
		/// Repeated calls stack transforms, since the baked result replaces the vertices.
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
