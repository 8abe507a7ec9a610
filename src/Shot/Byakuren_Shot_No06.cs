using UnityEngine;
namespace Shot
{
	/// <summary>
	/// Lays a line of bullets from pos toward the next point in the list, spaced m_space apart,
	/// with the angle turning along the line.
	/// </summary>
	public class Byakuren_Shot_No06 : ShotObject
	{
		[SerializeField]
		private Vector2[] m_positions;
		[SerializeField]
		private float m_space = 1f;
		[SerializeField]
		private float m_angle = 720f;
		[SerializeField]
		private float m_waitTime = 3f;
		private int m_positionIndex;
		public override void Fire(Vector2 pos, float angle)
		{
			Vector2 vector = m_positions[m_positionIndex];
			float num = Vector2.Distance(pos, vector);
			// If the distance is shorter than m_space, this is 0, so no bullets are fired and the
			// angle step divides by zero.
			int num2 = (int)(num / m_space);
			float num3 = vector.x - pos.x;
			float num4 = vector.y - pos.y;
			float num5 = Mathf.Atan2(num4, num3);
			// The turn angle is spread across the line; for example 720 over 8 bullets gives 90
			// degrees per bullet.
			float num6 = m_angle / (float)num2;
			for (int i = 0; i < num2; i++)
			{
				vector.x = Mathf.Cos(num5) * (m_space * (float)i);
				vector.y = Mathf.Sin(num5) * (m_space * (float)i);
				// num5 is in radians, and the multiplier converts it to degrees before it is added
				// to the turn angle.
				Bullet bullet = CreateBullet(m_bulletPrefab, pos + vector, num6 * (float)i + num5 * 57.29578f);
				bullet.waitTime = m_waitTime;
			}
			m_positionIndex = (m_positionIndex + 1) % m_positions.Length;
		}
	}
}
