/*
 * Base for race UI modes; it holds the race manager that each mode reports to.
 */
using UnityEngine;

public class IRaceMode : IUI
{
    protected cRaceManager m_manager;

    public void setRaceManager(cRaceManager manager)
    {
        m_manager = manager;
    }
}
