/*
 * A single-triangle mesh from three given points, drawn with an extra position and rotation or
 * with a transform baked into its vertices.
 */
using UnityEngine;

namespace MyGraphics
{
	public class DrawTriangle : DrawBase
	{
		private Vector3 m_position;
		private Quaternion m_q;
		private Mesh m_mesh;
		private Material m_material;

		public DrawTriangle(
			Vector3 p1,
			Vector3 p2,
			Vector3 p3,
			Material material
		)
		{
			m_q = Quaternion.identity;
			m_position = Vector3.zero;

			m_mesh = new Mesh();

			var v = new Vector3[]
			{
				p1,
				p2,
				p3
			};
			// The winding follows the argument order, which decides the triangle's facing.
			var indices = new int[] { 0, 1, 2 };
		
			m_mesh.vertices = v;
			m_mesh.SetIndices(indices, MeshTopology.Triangles, 0);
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
		/// Converts the stored points to world space in place; each call compounds on earlier ones.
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
