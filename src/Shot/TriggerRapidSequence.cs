/*
 * Fires a timed burst that cycles through several shot objects, in one of two index orders. In
 * Type1 the index advances on every call, fired or not, except on the call that ends the burst. In
 * Type2 it advances only after a shot. The rotation offset grows per shot and wraps at plus or
 * minus 360, and Fire returns true after m_rapidCount shots.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRapidSequence : TriggerObject
	{
		public enum SequenceType
		{
			Type1,
			Type2
		}
		private int m_shotCount;
		private float m_rapidRotate;
		private float m_timeCount;
		[SerializeField]
		private DifficultyParamsInt m_rapidCount = new DifficultyParamsInt(5, 5, 5, 5);
		[SerializeField]
		private DifficultyParamsFloat m_rapidDelay = new DifficultyParamsFloat(0.1f, 0.1f, 0.1f, 0.1f);
		[SerializeField]
		private DifficultyParamsFloat m_rapidAngleShift;
		[SerializeField]
		private TriggerRapidSequence.SequenceType m_sequenceType;
		/// <summary>
		/// Serialized, so the Inspector sets the starting shot object. It is not reset between
		/// bursts.
		/// </summary>
		[SerializeField]
		private int m_shotIndex;
		[SerializeField]
		private ShotObject[] m_shotObjects;
		[SerializeField]
		private string m_fastOnlyShotSEName = string.Empty;
		protected override bool Fire(float deltaTime)
		{
			m_timeCount += deltaTime;
			switch (m_sequenceType)
			{
			case TriggerRapidSequence.SequenceType.Type1:
                    if (m_timeCount >= m_rapidDelay[m_difficulty]) {
                        m_timeCount = 0f;
                        m_soundPlayer.playSE(m_shotSEName);
                        m_shotObjects[m_shotIndex].Fire(m_transform.position, m_shotAngle[m_difficulty] + m_rapidRotate + m_rotate);
                        m_rapidRotate += m_rapidAngleShift[m_difficulty];
                        if (m_rapidRotate >= 360f || m_rapidRotate <= -360f) {
                            m_rapidRotate = 0f;
                        }
                        m_shotCount++;
                        if (m_rapidCount[m_difficulty] <= m_shotCount) {
                            m_shotCount = 0;
                            return true;
                        }
                    }
                    // Example: with three shot objects and a delay spanning four calls, the index
                    // moves on all four calls. Which object fires therefore depends on the frame
                    // count, not just the shot count.
                    m_shotIndex = (m_shotIndex + 1) % m_shotObjects.Length;
				break;
			case TriggerRapidSequence.SequenceType.Type2:
                    if (m_timeCount >= m_rapidDelay[m_difficulty]) {
                        m_timeCount = 0f;
                        m_soundPlayer.playSE(m_shotSEName);
                        m_shotObjects[m_shotIndex].Fire(m_transform.position, m_shotAngle[m_difficulty] + m_rapidRotate + m_rotate);
                        // Example: with three shot objects, shots use index 0, 1, 2, 0 and so on,
                        // and the index carries over into the next burst.
                        m_shotIndex = (m_shotIndex + 1) % m_shotObjects.Length;
                        m_rapidRotate += m_rapidAngleShift[m_difficulty];
                        if (m_rapidRotate >= 360f || m_rapidRotate <= -360f) {
                            m_rapidRotate = 0f;
                        }
                        m_shotCount++;
                        if (m_rapidCount[m_difficulty] <= m_shotCount) {
                            m_shotCount = 0;
                            return true;
                        }
                    }
				break;
			}
			return false;
		}
	}
}
