/*
 * Bullet that builds a formation of child bullets from m_bulletPrefab in the chosen shape when it
 * wakes, then moves as an ordinary bullet. Each child gets speed 0 and the shared moveRange.
 * Children are parented with worldPositionStays false, so vPos is an offset from this bullet and
 * the whole shape travels with it. m_shapeSize sets the radius or side length, and
 * m_shapeBulletCount sets the spacing.
 */
#define UNITY_CSHARP

using UnityEngine;

public class ShapeBullet : Bullet
{
	public enum ShapeType
	{
		Circle,
		Rect,
		Triangle,
		Cross,
	}

	// 単体Bullet
	[SerializeField]
	GameObject m_bulletPrefab;

	[SerializeField]
	ShapeType m_shapeType;

	// Shape
	[SerializeField]
	float m_shapeSize = 1;
	[SerializeField]
	Vector2 m_shapeBulletRange = new Vector2(10,10);
	[SerializeField]
	int m_shapeBulletCount = 7;

	protected override void Awake()
	{
		base.Awake();

		// The shape is built only here, in Awake, so m_shapeType and the size fields must already
		// be set on the prefab when it is instantiated.
		switch (m_shapeType)
		{
			case ShapeType.Circle:
				CreateCircle();
				break;

			case ShapeType.Cross:
				CreateCross();
				break;

			case ShapeType.Rect:
				CreateRect();
				break;

			case ShapeType.Triangle:
				CreateTriangle();
				break;
		}
	}

	protected override void BulletUpdate(float deltaTime)
	{
		base.BulletUpdate(deltaTime);
	}

	private void CreateCircle()
	{
		//弾を生成する。
		GameObject prefab = null;
		Bullet prefabBullet = null;
		
		// 一つ当たりの角度
		float cycle = 360f / m_shapeBulletCount * Mathf.Deg2Rad;

		// 初期値
		Vector3 vPos = Vector3.zero;

		
		// 円形に配置
		for (int i = 0; i < m_shapeBulletCount; ++i)
		{
			// 角度と大きさを与える
			vPos.x = Mathf.Cos (i * cycle) * m_shapeSize;
			vPos.y = Mathf.Sin (i * cycle) * m_shapeSize;
			
			//弾を生成する。
			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;

			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}
	}

	private void CreateRect()
	{
		//弾を生成する。
		GameObject prefab = null;
		Bullet prefabBullet = null;
		
		// 初期値
		Vector3 vPos = Vector3.zero;
		
		// 幅
		float width = m_shapeSize / m_shapeBulletCount;


		float center = m_shapeSize / 2;

		// 上
		for (int i = 0; i < m_shapeBulletCount + 1; ++i)
		{
			vPos.x = -center + width * i;
			vPos.y = center;

			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}

		//下
		for (int i = 0; i < m_shapeBulletCount + 1; ++i)
		{
			vPos.x = -center + width * i;
			vPos.y = -center;

			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}

		// 左
		for (int i = 0; i < m_shapeBulletCount + 1; ++i)
		{
			// The left and right sides run bottom to top with the same step as the top and bottom
			// rows.
			vPos.x = -center;
			vPos.y = -center + width * i;


			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}

		// 右
		for (int i = 0; i < m_shapeBulletCount + 1; ++i)
		{
			vPos.x = center;
			vPos.y = -center + width * i;


			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}
	}

	private void CreateTriangle()
	{
		//弾を生成する。
		GameObject prefab = null;
		Bullet prefabBullet = null;
		
		// 初期値
		Vector3 vPos = Vector3.zero;

		// Sides start at the bottom corners (-center, -centerY) and (+center, -centerY). centerY =
		// size/π - 0.1, about 0.218 for size 1, sets how far below the origin the base sits.
		float width = (m_shapeSize / m_shapeBulletCount);
		float center = ((m_shapeSize / 2));
		float centerY = ((m_shapeSize / (Mathf.PI))) - 0.1f;
		float angle = 0.0f;

		// 0度
		for (int i = 0; i < m_shapeBulletCount; ++i)
		{
			// The base and the 60-degree side each get count points and stop one step short of
			// full length. With count 7 and size 1, the last point is 6/7 ≈ 0.857 along.
			vPos.x = Mathf.Cos(angle * Mathf.Deg2Rad) * (i * width) - center;
			vPos.y = Mathf.Sin(angle * Mathf.Deg2Rad) * (i * width) - centerY;

			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}

		// 60度
		angle = 60.0f;
		for (int i = 0; i < m_shapeBulletCount; ++i)
		{
			vPos.x = Mathf.Cos(angle * Mathf.Deg2Rad) * (i * width) - center;
			vPos.y = Mathf.Sin(angle * Mathf.Deg2Rad) * (i * width) - centerY;
			
			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}

		// 120度
		angle = 120.0f;
		// The 120-degree side runs from the right corner with count+1 points, so it reaches full
		// length. With size 1 its end lands at x = 0, about 0.866 above the base.
		for (int i = 0; i < m_shapeBulletCount + 1; ++i)
		{
			vPos.x = Mathf.Cos(angle * Mathf.Deg2Rad) * (i * width) + center;
			vPos.y = Mathf.Sin(angle * Mathf.Deg2Rad) * (i * width) - centerY;
			
			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}
	}

	private void CreateCross()
	{
		//弾を生成する。
		GameObject prefab = null;
		Bullet prefabBullet = null;
		
		// 初期値
		Vector3 vPos = Vector3.zero;
		
		// 幅
		float width = m_shapeSize / m_shapeBulletCount;
		// A vertical line, then a horizontal line, through the origin, each with count+1 points
		// from -size/2 to +size/2. For an even count the origin falls on i = count/2 in both
		// loops, so a child is placed there twice.
		float center = m_shapeSize / 2;
		
		for (int i = 0; i < m_shapeBulletCount + 1; ++i)
		{
			vPos.x = 0;
			vPos.y = -center + width * i;


			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}
		
		for (int i = 0; i < m_shapeBulletCount + 1; ++i)
		{
			vPos.x = -center + width * i;
			vPos.y = 0;


			// プレハブ生成
			prefab = Instantiate(m_bulletPrefab
			                     , vPos
			                     , Quaternion.identity) as GameObject;
			
			// プレハブからBulletを取得する
			prefabBullet = prefab.GetComponent<Bullet>();
			prefabBullet.speed = 0;
			prefabBullet.moveRange = m_shapeBulletRange;
			
			// 子オブジェクトにする
			prefab.transform.SetParent(this.transform, false);
		}
	}
}
