/*
 * Holds one racer's progress: its vehicle, lap number, waypoint counters, an active flag and one
 * timer per lap; cRaceManager writes these fields and reads them back to rank racers.
 */
using UnityEngine;

// ==================================
//
// Race vehical stats
//
// ==================================
public class cRacerStats
{
    private GameObject m_vehical;
    private int m_currentLap;
    private int m_numWayPointsPassed;
    /// <summary>
    /// At each finish crossing the manager resets this to -1, or to the waypoint count on reverse
    /// tracks.
    /// </summary>
    private int m_lastPointPassed;
    private bool m_isActive;
    private bool m_crossFinishLineAtLeastOneTime;

    private cTimeCounter[] m_lapsTime;

    public cRacerStats(GameObject _vehical, int numLaps)
    {
        m_vehical = _vehical;
        m_currentLap = 0;
        m_numWayPointsPassed = 0;
        m_lastPointPassed = 0;
        m_isActive = true;
        m_crossFinishLineAtLeastOneTime = false;
        // One timer per lap, so numLaps fixes how many laps can be timed.
        m_lapsTime = new cTimeCounter[numLaps];
        for (int i = 0; i < numLaps; ++i)
        {
            m_lapsTime[i] = new cTimeCounter();
        }
    }

    public GameObject vehical
    {
        get { return m_vehical; }
        set { m_vehical = value; }
    }

    public int currentLap
    {
        get { return m_currentLap; }
        set { m_currentLap = value; }
    }

    public int numWayPointsPassed
    {
        get { return m_numWayPointsPassed; }
        set { m_numWayPointsPassed = value; }
    }

    public int lastPointPassed
    {
        get { return m_lastPointPassed; }
        set { m_lastPointPassed = value; }
    }

    public cTimeCounter getLapTime(int lapIndex)
    {
        cTimeCounter time = null;
        // Indices at or past the lap count give null instead of a timer.
        if (lapIndex < m_lapsTime.Length)
        {
            time = m_lapsTime[lapIndex];
        }
        return time;
    }

    public bool crossFinishLineAtLeastOneTime
    {
        get { return m_crossFinishLineAtLeastOneTime; }
        set { m_crossFinishLineAtLeastOneTime = value; }
    }

    public bool active
    {
        get { return m_isActive; }
        set { m_isActive = value; }
    }

    /// <summary>
    /// Lap 0 is the starting best; each later lap below currentLap replaces it when its time is
    /// shorter.
    /// </summary>
    public cTimeCounter getBestLapTime()
    {
        cTimeCounter res = m_lapsTime[0];
        for (int i = 1; i < m_currentLap; ++i)
        {
            if (m_lapsTime[i].getTimePassedNumber() < res.getTimePassedNumber())
            {
                res = m_lapsTime[i];
            }
        }
        return res;
    }

    public void updateLapTime(float deltaTime, int lapIndex)
    {
        // Updates for laps beyond the timer array are dropped.
        if (lapIndex < m_lapsTime.Length)
        {
            m_lapsTime[lapIndex].update(deltaTime);
        }
    }

    public cTimeCounter getLastLapTime()
    {
        // The lap before currentLap, or lap 0 when no lap is done yet; e.g. currentLap 3 gives the
        // timer at index 2.
        int last = m_currentLap - 1;
        if (last < 0)
        {
            last = 0;
        }
        return m_lapsTime[last];
    }
}
