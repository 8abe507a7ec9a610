/*
 * Fires a fan of bullets spread evenly over a range of degrees centered on the given angle. After
 * each fire, the bullet count and the range grow by their add amounts. Each snaps back to its
 * starting value once it reaches its max. A nonempty m_rangeTable overrides the range with its
 * entries in turn, though the growing range still advances.
 */
using UnityEngine;
namespace Shot
{
	public class XWayShot : ShotObject
	{
		private int m_shotCountBackup;
		private float m_rangeBackup;
		private int m_nowShotCount;
		private float m_nowRange;
		[SerializeField]
		private DifficultyParamsInt m_shotCount = new DifficultyParamsInt(3, 3, 3, 3);
		[SerializeField]
		private DifficultyParamsFloat m_range = new DifficultyParamsFloat(45f, 45f, 45f, 45f);
		[SerializeField]
		private float[] m_rangeTable;
		private int m_rangeIndex;
		[SerializeField]
		private DifficultyParamsInt m_addShotCount;
		[SerializeField]
		private DifficultyParamsInt m_maxAddShotCount;
		[SerializeField]
		private DifficultyParamsFloat m_addRange;
		[SerializeField]
		private DifficultyParamsFloat m_maxAddRange;
		protected override void Awake()
		{
			base.Awake();
			m_shotCountBackup = m_shotCount[m_difficulty];
			m_rangeBackup = m_range[m_difficulty];
			m_nowShotCount = m_shotCount[m_difficulty];
			m_nowRange = m_range[m_difficulty];
		}
		public override void Fire(Vector2 pos, float angle)
		{
			float range = m_nowRange;
			if (m_rangeTable.Length > 0)
			{
				range = m_rangeTable[m_rangeIndex];
				m_rangeIndex = (m_rangeIndex + 1) % m_rangeTable.Length;
			}
			if (m_nowShotCount > 1)
			{
				for (int i = 0; i < m_nowShotCount; i++)
				{
					// Example: 3 bullets over 45 degrees give offsets of -22.5, 0 and +22.5 from
					// the angle.
					Bullet bullet = CreateBullet(m_bulletPrefab, pos, angle + range * ((float)i / (m_nowShotCount - 1) - 0.5f));
				}
			}
			else
			{
				Bullet bullet = CreateBullet(m_bulletPrefab, pos, angle);
			}
			m_nowShotCount += m_addShotCount[m_difficulty];
			m_nowRange += m_addRange[m_difficulty];
			// Example: a start of 3, an add of 2 and a max of 7 give fires with 3, 5, 3, 5
			// bullets, since reaching 7 resets the count to 3.
			if (m_nowShotCount >= m_maxAddShotCount[m_difficulty])
			{
				m_nowShotCount = m_shotCountBackup;
			}
			if (m_nowRange >= m_maxAddRange[m_difficulty])
			{
				m_nowRange = m_rangeBackup;
			}
		}
	}
}
