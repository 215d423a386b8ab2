/*
 * A position plus an index that cTrackData renumbers relative to the finish waypoint.
 */
using UnityEngine;

// ==================================
//
// Way point object - used by track data
//
// ==================================
public class cWayPoint 
{
    //vehical index on way points array
    private Vector3 m_position;
    /// <summary>
    /// Starts as the array slot and becomes the finish-relative index once
    /// cTrackData.finishPointShift is set.
    /// </summary>
    private int m_index;

    public cWayPoint(float px = 0, float py = 0, float pz = 0, int wayPointIndex = 0)
    {
        m_position = new Vector3(px, py, pz);
        m_index = wayPointIndex;
    }

    public Vector3 position
    {
        get { return m_position; }
        set { m_position = value; }
    }

    public int index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    /// <summary>
    /// x, y and z read and write single components of the stored position.
    /// </summary>
    public float x
    {
        get { return m_position.x; }
        set { m_position.x = value; }
    }
    public float y
    {
        get { return m_position.y; }
        set { m_position.y = value; }
    }
    public float z
    {
        get { return m_position.z; }
        set { m_position.z = value; }
    }
}
