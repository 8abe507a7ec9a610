/*
 * Singleton of precomputed sine and cosine values for each whole degree from 0 to 359, looked up
 * by integer degree with wraparound.
 */
using UnityEngine;

public class MyMath : Singleton<MyMath>
{
    float[] m_sinTable;
    float[] m_cosTable;

    public MyMath() {
        m_sinTable = new float[360];
        m_cosTable = new float[360];

        float rad = 0;
        for (int i = 0; i < 360; i++) {
            rad = i * Mathf.Deg2Rad;
            m_sinTable[i] = Mathf.Sin(rad);
            m_cosTable[i] = Mathf.Cos(rad);
        }
    }

    public float GetSin(int deg) {
        int index = deg % 360;

        // The C# remainder keeps the dividend's sign, so a negative result is shifted up; for
        // example, -90 % 360 is -90, giving index 270.
        if (index < 0) {
            return m_sinTable[360 + index];
        }

        return m_sinTable[index];
    }

    public float GetCos(int deg) {
        int index = deg % 360;
        if (index < 0) {
            return m_cosTable[360 + index];
        }

        return m_cosTable[index];
    }
}
