/*
 * Bullet whose heading wanders around its fired angle. Once per second it picks a random offset
 * within ±m_randomAngleRange, then eases toward it over the next second before the base class
 * moves the bullet.
 */
#define UNITY_CSHARP

using UnityEngine;

public class RandomAngleBullet : Bullet
{
	MyRandom m_random;

	[SerializeField]
	int m_randomAngleRange = 10;

	float m_randomTimeCount = 0;

	float m_shotAngleBackUp;
	float m_newAngle;

	bool m_oneTime = true;

	protected override void Awake ()
	{
		base.Awake();
	}

	// 子クラスでタイミングをずらして更新
	protected override void BulletUpdate(float deltaTime)
	{
		// Seeding waits for the first update so that the shotAngle assigned after creation is
		// used. Adding the angle and frame count gives bullets with different angles or spawn
		// frames different sequences.
		if (m_oneTime == true)
		{
			m_oneTime = false;

			int addSeed = (int)shotAngle;

			m_random = new MyRandom(m_gameMgr.randomSeed + addSeed + (int)m_gameMgr.frameCount);

			m_shotAngleBackUp = shotAngle;
			m_newAngle = shotAngle;
		}

		m_randomTimeCount += deltaTime;

		if (m_randomTimeCount >= 1)
		{
			m_newAngle = m_shotAngleBackUp + m_random.GetInt(-m_randomAngleRange, m_randomAngleRange);
			m_randomTimeCount = 0;
		}

		// t is the time since the last pick, so the angle ramps from the base toward the new
		// target and snaps back to the base at each pick. For example, base 90 with offset +6
		// gives 93 after half a second. During the first second the target equals the base.
		shotAngle = Mathf.Lerp(m_shotAngleBackUp, m_newAngle, m_randomTimeCount);
		
		base.BulletUpdate(deltaTime);
	}
}
