/*
 * Fires a line of bullets from the given position toward one of a list of preset points, moving to
 * the next point on each call and wrapping back to the first. Bullets sit m_space apart along the
 * line, and each is turned a further step so that the turns spread m_angle over the whole line.
 */
using UnityEngine;
namespace Shot
{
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
			Vector2 point = m_positions[m_positionIndex];
			float distance = Vector2.Distance(pos, point);
			// Truncation means a point closer than m_space gives 0 bullets, and the loop does
			// nothing. Example: pos (0,0), point (3,4) and m_space 1 give a distance of 5, so 5
			// bullets, and a 144-degree step out of 720.
			int bulletCount = (int)(distance / m_space);
			float dx = point.x - pos.x;
			float dy = point.y - pos.y;
			float lineAngle = Mathf.Atan2(dy, dx);
			float angleStep = m_angle / bulletCount;
			for (int i = 0; i < bulletCount; i++)
			{
				// From here on, point holds the offset from pos, not the target.
				point.x = Mathf.Cos(lineAngle) * (m_space * i);
				point.y = Mathf.Sin(lineAngle) * (m_space * i);
				// lineAngle is in radians, and the multiplier converts it to degrees before it is added
				// to the turn angle.
				Bullet bullet = CreateBullet(m_bulletPrefab, pos + point, angleStep * i + lineAngle * 57.29578f);
				bullet.waitTime = m_waitTime;
			}
			m_positionIndex = (m_positionIndex + 1) % m_positions.Length;
		}
	}
}
