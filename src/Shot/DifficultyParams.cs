/*
 * Stores one value per difficulty level in serializable structs for int, float and bool, so
 * settings edited in the inspector can be read with a numeric difficulty index. Each struct has
 * the same shape: four public slots, a constructor, an indexer that maps 0 to 3 onto the slots,
 * and a Set that overwrites all four at once. The shot and trigger classes read every tuning value
 * through the indexer using their resolved m_difficulty.
 */
using UnityEngine;

namespace Shot
{
	[System.Serializable]
	public struct DifficultyParamsInt
	{
		public int m_easy;
		public int m_normal;
		public int m_hard;
		public int m_lunatic;

		public DifficultyParamsInt( int e, int n, int h, int l )
		{
			m_easy = e;
			m_normal = n;
			m_hard = h;
			m_lunatic = l;
		}

		/// <summary>
		/// Index 0 is m_easy, 1 m_normal, 2 m_hard and 3 m_lunatic, matching the m_difficulty
		/// values that ShotObject and TriggerObject compute.
		/// </summary>
		public int this[int idx]
		{
			get
			{
				switch( idx )
				{
				case 0:
					return m_easy;
				case 1:
					return m_normal;
				case 2:
					return m_hard;
				case 3:
					return m_lunatic;
				// Any index outside 0 to 3, such as -1 or 4, reads as 0 instead of throwing.
				default:
					return 0;
				}
			}
		// Writes to an index outside 0 to 3 are ignored.
		set
			{
				switch( idx )
				{
				case 0:
					m_easy = value;
					break;
				case 1:
					m_normal = value;
					break;
				case 2:
					m_hard = value;
					break;
				case 3:
					m_lunatic = value;
					break;
				}
			}
		}

		/// <summary>
		/// TriggerObject calls Set(0, 0, 0, 0) on its first wait time so the wait applies only
		/// before the first shot.
		/// </summary>
		public void Set(int e, int n, int h, int l )
		{
			m_easy = e;
			m_normal = n;
			m_hard = h;
			m_lunatic = l;
		}
	}

	[System.Serializable]
	public struct DifficultyParamsFloat
	{
		public float m_easy;
		public float m_normal;
		public float m_hard;
		public float m_lunatic;
		
		public DifficultyParamsFloat( float e, float n, float h, float l )
		{
			m_easy = e;
			m_normal = n;
			m_hard = h;
			m_lunatic = l;
		}
		
		public float this[int idx]
		{
			get
			{
				switch( idx )
				{
				case 0:
					return m_easy;
				case 1:
					return m_normal;
				case 2:
					return m_hard;
				case 3:
					return m_lunatic;
				default:
					// An out-of-range index yields 0f, so a speed or delay read this way becomes
					// zero.
					return 0f;
				}
			}
		set
			{
				switch( idx )
				{
				case 0:
					m_easy = value;
					break;
				case 1:
					m_normal = value;
					break;
				case 2:
					m_hard = value;
					break;
				case 3:
					m_lunatic = value;
					break;
				}
			}
		}
		
		public void Set(float e, float n, float h, float l )
		{
			m_easy = e;
			m_normal = n;
			m_hard = h;
			m_lunatic = l;
		}
	}

	[System.Serializable]
	public struct DifficultyParamsBool
	{
		public bool m_easy;
		public bool m_normal;
		public bool m_hard;
		public bool m_lunatic;
		
		public DifficultyParamsBool( bool e, bool n, bool h, bool l )
		{
			m_easy = e;
			m_normal = n;
			m_hard = h;
			m_lunatic = l;
		}
		
		public bool this[int idx]
		{
			get
			{
				switch( idx )
				{
				case 0:
					return m_easy;
				case 1:
					return m_normal;
				case 2:
					return m_hard;
				case 3:
					return m_lunatic;
				default:
					// An out-of-range index reads as false, so a trigger's m_enable lookup would
					// leave the trigger disabled.
					return false;
				}
			}
		set
			{
				switch( idx )
				{
				case 0:
					m_easy = value;
					break;
				case 1:
					m_normal = value;
					break;
				case 2:
					m_hard = value;
					break;
				case 3:
					m_lunatic = value;
					break;
				}
			}
		}
		
		public void Set(bool e, bool n, bool h, bool l )
		{
			m_easy = e;
			m_normal = n;
			m_hard = h;
			m_lunatic = l;
		}
	}
}
