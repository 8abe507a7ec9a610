/*
 * Bullet whose heading blends from its fired angle plus m_addAngle toward the angle measured from
 * m_centerPosition to its spawn point. Once the blend is complete, it recomputes the heading each
 * frame from the centre and its current position.
 */
#define UNITY_CSHARP

using UnityEngine;

public class ScrewBullet : Bullet
{
	[SerializeField]
	Vector2 m_centerPosition;

	[SerializeField]
	float m_addAngle = 6.0f;

	// lerp用変数
	float m_t = 0;

	float m_screwTimeCount = 0;
	float m_waveTimeCount = 0;

	// 撃った時にセットするための角度
	float m_aimAngle = 0;

	// 初回のみ実行
	bool m_oneTime = true;


	float m_firstAngle = 0;

	protected override void BulletUpdate(float deltaTime)
	{
		if (m_oneTime == true)
		{
			m_oneTime = false;

			// Done once on the first update so that the angle assigned after creation is used.
			// m_aimAngle stays fixed from the spawn position.
			shotAngle += m_addAngle;
			m_firstAngle = shotAngle;

			// 中心点から得る情報
			m_aimAngle	= GetAimAngle(m_centerPosition, m_transform.position);

		}

		// 円周上を移動しつつ

		float newAngle = 0;

		// m_t grows by 0.01 per second of deltaTime, so the blend takes 100 seconds. After 10
		// seconds the heading is 10% of the way along the shortest arc from m_firstAngle to
		// m_aimAngle.
		m_t += 0.01f * deltaTime;

		if (m_t >= 1.0f)
		{
			m_t = 1.0f;

			// 中心点から得る情報
			newAngle = GetAimAngle(m_centerPosition, m_transform.position);
		}
		else
		{
			newAngle = Mathf.LerpAngle (m_firstAngle, m_aimAngle, m_t);
		}

		shotAngle = newAngle;

		base.BulletUpdate (deltaTime);
	}
}
