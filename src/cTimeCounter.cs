/*
 * Accumulates seconds, counting down too when given negative deltas, and formats the total as
 * minutes, seconds and tenths.
 */
using UnityEngine;

// ==================================
//
// Simple time counter to calculate race time
//
// ==================================
public class cTimeCounter
{
    private float m_timePassed;

    public cTimeCounter(float startTime = 0)
    {
        m_timePassed = startTime;
    }

    public void update(float deltaTimeSeconds)
    {
        m_timePassed += deltaTimeSeconds;
        // Clamping at zero makes a countdown stop at exactly 0, which the survive timer check
        // relies on.
        if (m_timePassed < 0)
        {
            m_timePassed = 0;
        }
    }

    public int getNumMinutes()
    {
        return (int)(m_timePassed / 60);
    }

    public int getNumSeconds()
    {
        return (int)(m_timePassed - getNumMinutes() * 60);
    }

    public int getNumSubSeconds()
    {
        // Tenths of a second: 75.46 gives 4.
        return (int)((m_timePassed - (int)m_timePassed) * 10);
    }

    public float getTimePassedNumber()
    {
        return m_timePassed;
    }


    public string getTimePassedString()
    {
        int numMinutes = getNumMinutes();
        int numSeconds = getNumSeconds();
        int subSeconds = getNumSubSeconds();
        string timeStr = string.Empty;
        // Each part is zero-padded to two digits, so 75.46 seconds reads "01 : 15 : 04".
        if (numMinutes < 10)
        {
            timeStr += "0";
        }
        timeStr += numMinutes + " : ";
        if (numSeconds < 10)
        {
            timeStr += "0";
        }
        timeStr += numSeconds + " : ";
        if (subSeconds < 10)
        {
            timeStr += "0";
        }
        timeStr += subSeconds;

        return timeStr;
    }
}
