/*
 * Bullet that reflects once. The first time it passes the ±m_reflectionRange bound on an enabled
 * axis, it spawns one bullet from the reflection prefab at its own position. The new bullet has
 * the same speed, and its direction is mirrored on each axis that was crossed.
 */
#define UNITY_CSHARP

using UnityEngine;

public class ReflectionBullet : Bullet
{
	[SerializeField]
	Vector2 m_reflectionRange;

	// 反射するプレハブをアタッチ
	[SerializeField]
	GameObject m_reflectionBulletPrefab;

	// 反射するかどうかをX軸とY軸それぞれ設定できるようにする
	[SerializeField]
	bool m_reflectionX;
	[SerializeField]
	bool m_reflectionY;

	// 反射Flag
	bool m_reflectOneTime = true;

	protected override void BulletUpdate(float deltaTime)
	{
		base.BulletUpdate(deltaTime);

		// m_reflectOneTime limits this to one spawn per bullet. The Y check also tests the flag,
		// so crossing both bounds in one frame still yields a single bullet.
		if (gameObject.activeSelf == true && m_reflectionBulletPrefab != null && m_reflectOneTime == true)
		{
			// 反射してほしい
			if (m_reflectionX)
			{
				if (m_transform.position.x > m_reflectionRange.x)
				{
					CreateReflectionBullet();
				}
				else if (m_transform.position.x < -m_reflectionRange.x)
				{
					CreateReflectionBullet();
				}
			}
			
			if (m_reflectionY && m_reflectOneTime)
			{
				if (m_transform.position.y > m_reflectionRange.y)
				{
					CreateReflectionBullet();
				}
				else if (m_transform.position.y < -m_reflectionRange.y)
				{
					CreateReflectionBullet();
				}
			}
		}
	}

	private void CreateReflectionBullet()
	{
		m_reflectOneTime = false;

		GameObject obj = Instantiate(m_reflectionBulletPrefab);
		obj.transform.position = this.transform.position;
		Bullet bullet = obj.GetComponent<Bullet>();
		bullet.speed = speed;
		// Mirrors the direction on each enabled axis whose bound was crossed.
		Vector2 dir = this.direction; 

		// Both axes are tested again here, so a corner crossing flips both components. For
		// direction (1, 1) past the X bound only, dir becomes (-1, 1) and shotAngle becomes 135
		// degrees.
		if (m_reflectionX && Mathf.Abs(m_transform.position.x) > m_reflectionRange.x)
		{
			dir.x *= -1;
		
		}

		if (m_reflectionY && Mathf.Abs(m_transform.position.y) > m_reflectionRange.y)
		{
			dir.y *= -1;
		}

		// Atan2 gives radians in -π to π, so shotAngle lands in -180 to 180 degrees.
		bullet.shotAngle = (Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
	}
}
