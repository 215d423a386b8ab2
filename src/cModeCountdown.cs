/*
 * Counts down from 4, one step per second. At 1, three seconds in, it asks the manager for the
 * next mode; at 0 it removes this component.
 */
using UnityEngine;

public class cModeCountdown : IRaceMode 
{
    private int m_currentValue;
    private float m_timeToNextValue;

    void Start()
    {
        m_currentValue = 4;
        m_timeToNextValue = 0;
    }

    void Update()
    {
        m_timeToNextValue += Time.deltaTime;

        if (m_timeToNextValue >= 1.0f)
        {
            m_timeToNextValue = 0; m_currentValue--;

            if (m_currentValue == 1)
            {
				m_manager.setNextMode();
            }
            else
                if (m_currentValue == 0)
                {
                    Destroy(this);
                }
        }
    }
}
