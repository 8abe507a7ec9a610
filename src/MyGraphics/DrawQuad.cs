/*
 * A rectangle mesh centred on the origin, either filled or drawn as an outline. It can be drawn
 * with an extra position and rotation, have its vertices replaced, or have a transform baked in.
 */
using UnityEngine;

namespace MyGraphics
{
	public class DrawQuad : DrawBase
	{
		private Vector3 m_position;
		private Quaternion m_q;
		private Mesh    m_mesh;
		private Material m_material;

		public DrawQuad(
			float width,
			float height,
			Material material,
			bool line = false
		)
		{
			m_q = Quaternion.identity;
			m_position = Vector3.zero;
			
			m_mesh = new Mesh();

			// For example, width 2 and height 1 put the corners at plus or minus 1 on x and plus
			// or minus 0.5 on y.
			float halfWidth = width / 2;
			float halfHeight = height / 2;

			// Corners go top-left, top-right, bottom-right, bottom-left, and both index lists rely
			// on this order.
			var vts = new Vector3[]
			{
				new Vector3(-halfWidth, halfHeight, 0),
				new Vector3(halfWidth, halfHeight, 0),
				new Vector3(halfWidth, -halfHeight, 0),
				new Vector3(-halfWidth, -halfHeight, 0),
			};
		
			m_mesh.vertices = vts;

			if (line) {
				// Repeating index 0 closes the outline back to the first corner.
				var idx = new int[] { 0, 1, 2, 3, 0 };
				m_mesh.SetIndices(idx, MeshTopology.LineStrip, 0);
			}
			else {
				var idx = new int[] { 0, 1, 2, 3 };
				m_mesh.SetIndices(idx, MeshTopology.Quads, 0);
			}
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

		public Vector3[] vertices {
			get {
				return m_mesh.vertices;
			}
			// The indices still refer to vertices 0 to 3, so a replacement array needs at least
			// four entries.
			set {
				m_mesh.vertices = value;
			}
		}

		public void SetTransform(Transform transform) {
			var verts = m_mesh.vertices;
			for (int i = 0; i < verts.Length; ++i) {
				verts[i] = transform.TransformPoint(verts[i]);
			}
			m_mesh.vertices = verts;
		}
	}
}
