/*
 * Loads a track's waypoints from a text asset, moves each through a temporary transformed parent
 * to get its stored position, and numbers them so that index 0 is the waypoint at the finish.
 * Lookups take these shifted indices and map them back to array slots, stepping forwards or
 * backwards by m_trackDirection and wrapping at either end. cRaceStarter builds it and sets
 * finishPointShift once before handing it to the race manager.
 */
using UnityEngine;

// ==================================
//
// TrackData contains way points
//
// ==================================
public class cTrackData : ScriptableObject 
{
	/// <summary>
	/// Cleared when parsing stops on a bad line; it only chooses which message is logged.
	/// </summary>
	private bool m_isOK = false;
	
	//Track way points
	private cWayPoint[] m_wayPoints;
	
	//Way point index shift (must be finish way point as current)
	private int m_finishPointShift = 0;
	/// <summary>
	/// Added to an index to step along the track, so its sign sets the direction.
	/// </summary>
	public int m_trackDirection = 1;
	
	public cTrackData(TextAsset trackDataFile, int direction)
	{
		init(trackDataFile, direction);
	}
	
	public void init(TextAsset trackDataFile, int direction)
	{
		if (trackDataFile == null)
		{
			return;
		}

		m_trackDirection = direction;

		//create way points
		m_isOK = true;
		
		string strConent = trackDataFile.text;
		// Lines are split on spaces and tabs: "*SHAPE_VERTEXCOUNT n" allocates n slots, each
		// "*SHAPE_VERTEX_KNOT i x y z" fills slot i, and other lines with two or more tokens are
		// ignored.
		string[] arrLines = strConent.Split('\n');
		int wayPointCounter = 0;
		for (int i = 0; i < arrLines.Length; ++i)
		{
			string curLine = arrLines[i];
			char[] separators = {' ', '\t'};
			string[] arrTokens = curLine.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
			// Any line with fewer than two tokens, blank lines included, ends parsing at that
			// point.
			if (arrTokens.Length < 2)
			{
				m_isOK = false;
				break;
			}
			
			if (arrTokens[0] == "*SHAPE_VERTEXCOUNT")
			{
				int numPoints = int.Parse(arrTokens[1]);
				m_wayPoints = new cWayPoint[numPoints];
			}
			else if (arrTokens[0] == "*SHAPE_VERTEX_KNOT")
			{
				if (m_wayPoints == null)
				{
					m_isOK = false;
					break;
				}
				if (arrTokens.Length < 5)
				{
					m_isOK = false;
					break;
				}
				
				int wayPointIndex = int.Parse(arrTokens[1]);
				// Knots must be numbered 0, 1, 2 and so on in order; a gap or a repeat ends
				// parsing.
				if (wayPointCounter != wayPointIndex)
				{
					m_isOK = false;
					break;	//quest for wrong format
				}
				
				// Parsed with the invariant culture, so coordinates use a dot as the decimal
				// separator.
				float x = float.Parse(arrTokens[2], System.Globalization.CultureInfo.InvariantCulture);
				float y = float.Parse(arrTokens[3], System.Globalization.CultureInfo.InvariantCulture);
				float z = float.Parse(arrTokens[4], System.Globalization.CultureInfo.InvariantCulture);
				
				m_wayPoints[wayPointCounter] = new cWayPoint();
				m_wayPoints[wayPointCounter].x = x;
				m_wayPoints[wayPointCounter].y = y;
				m_wayPoints[wayPointCounter].z = z;
				m_wayPoints[wayPointCounter].index = wayPointCounter;
				
				++wayPointCounter;
			}
		}
		
		// Keeps only the points read; with no count line there are none.
		System.Array.Resize(ref m_wayPoints, wayPointCounter);
		
		if (!m_isOK)
		{
			Debug.Log("cTrackData: INVALID DATA FILE!");
		}
		else
		{
			Debug.Log("cTrackData: " + m_wayPoints.GetLength(0) + " way points loaded");
		}
		
		m_finishPointShift = 0;

		hookTransform();
	}

	public int finishPointShift
	{
		set 
		{
			m_finishPointShift = value;
			//also need to correct datas start and stop indices
			for (int i = 0; i < m_wayPoints.Length; ++i)
			{
				// Renumbers so that the given slot becomes index 0; with 100 points and a shift of
				// 30, slot 30 becomes 0 and slot 10 becomes 80. Each call shifts the current
				// indices again.
				m_wayPoints[i].index -= m_finishPointShift;
				
				//correct way point indices
				if (m_wayPoints[i].index < 0)
				{
					m_wayPoints[i].index += m_wayPoints.Length; 
				}
			}
		}
		
		get { return m_finishPointShift; }
	}
	
	//find way point close to vehical
	public cWayPoint getNearestWayPoint(Vector3 position)
	{
		// Linear scan for the closest point, keeping the first one on ties; it needs at least one
		// point.
		float len = 0;
		int pointIndex = 0;
		for (int i = 0; i < m_wayPoints.Length; ++i)
		{
			float curLen = (m_wayPoints[i].position - position).magnitude;
			if (i == 0 || curLen < len)
			{
				len = curLen;
				pointIndex = i;
			}
		}
		
		return m_wayPoints[pointIndex];
	}

	//using for finding new AI spawn point if needed
	//this is find way point by trach data in backward and foward direction
	public cWayPoint findNearestPointByTrackDirection(Vector3 vehicalPosition, 
	                                                  float minDist = 20)
	{
		cWayPoint curWayPoint = getNearestWayPoint(vehicalPosition);
		while (true)
		{
			// Steps from the nearest point along the track direction, wrapping, until it finds a
			// point at least minDist away.
			int newIndex = curWayPoint.index + m_trackDirection;
			//make correction
			if (newIndex < 0)
			{
				newIndex += getNumWayPoints();
			}
			else if (newIndex >= getNumWayPoints())
			{
				newIndex -= getNumWayPoints();
			}
			
			curWayPoint = getWayPoint(newIndex);
			
			if ((curWayPoint.position - vehicalPosition).magnitude >= minDist)
			{
				break;
			}
		}
		
		return curWayPoint;
	}

	public cWayPoint getWayPoint(int index)
	{
		// Maps a shifted index back to its slot: with a shift of 30 and 100 points, index 80 gives
		// slot 10. Only the upper end wraps, so the index must lie in 0..count-1.
		int newIndex = index + m_finishPointShift;
		if (newIndex > getNumWayPoints() - 1)
		{
			newIndex -= getNumWayPoints();
		}
		return m_wayPoints[newIndex];
	}
	
	public int getNumWayPoints()
	{
		return m_wayPoints.Length;
	}
	
	public cWayPoint getNextWayPoint(int index)
	{
		// The shifted index is wrapped by direction first, so on a reverse track index 0 leads to
		// the last index, and is then mapped to a slot.
		int nextPointIndex = index + m_trackDirection;
		//make correction
		if (nextPointIndex < 0)
		{
			nextPointIndex += getNumWayPoints();
		}
		else if (nextPointIndex >= getNumWayPoints())
		{
			nextPointIndex -= getNumWayPoints();
		}
		
		return getWayPoint(nextPointIndex);
	}

	private void createDebugObjects()
	{
		GameObject wayPointsParent = new GameObject(); 
		wayPointsParent.name = "WayPointsContainer";
		
		for (int i = 0; i < m_wayPoints.GetLength(0); ++i)
		{
			Vector3 curPos = m_wayPoints[i].position;
			
			GameObject newSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			newSphere.transform.position = curPos;
			newSphere.name = "wayPoint" + i;
			// The collider is removed so the markers do not affect physics.
			Destroy(newSphere.GetComponent<SphereCollider>());
			
			Radical.SetParent(newSphere, wayPointsParent);
		}
	}

	private void hookTransform()
	{
		// A rotated capsule scaled by -0.1 on z serves as a temporary parent: each point is placed
		// as a sphere in world space, parented to it through Radical.SetParent, and its world
		// position read back.
		GameObject terr = GameObject.CreatePrimitive(PrimitiveType.Capsule);
		terr.transform.position = new Vector3(0, 1, 0);
		terr.transform.eulerAngles = new Vector3(90, 180, 0);
		terr.transform.localScale = new Vector3(0.1f, 0.1f, -0.1f);

		for (int i = 0; i < m_wayPoints.GetLength(0); ++i)
		{
			Vector3 curPos = m_wayPoints[i].position;
			
			GameObject newSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			newSphere.transform.position = curPos;
			Radical.SetParent(newSphere, terr);
			//world coords
			m_wayPoints[i].position = newSphere.transform.position;
		}

		GameObject.Destroy(terr);
	}
}
