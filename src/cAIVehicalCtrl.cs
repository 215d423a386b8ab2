/*
 * Per-frame driving logic for a computer-controlled car. It waits a random delay, then ramps the
 * throttle up on straights and down in turns, and steers toward a waypoint found ahead of the car.
 * When the car barely moves for 1 second it reverses for 1 second with its steering flipped. After
 * 10 seconds without moving, or at once when its place is more than one behind m_playerPlace, it
 * is reset onto the track.
 */
using UnityEngine;

public class cAIVehicalCtrl : IVehicalCtrl
{
	// for steering
	private float m_steeringCoeff;
	private Vector3 m_prevPosition;
	private float m_positionNotChangingTime;
	
	private bool m_isGoBack;
	private float m_isGoBackTime;
	// for speed
	private float m_speedUpCoeff;
	
	private float m_timeToReset;
	
	private float m_timeFromStartRace;
	private float m_timeWaitBeforeSteer;
	private float m_timeWaitBeforeSpeedUp;
	
	public int m_playerPlace = 10;
	public int m_myPlace = 1;

	private void Start()
	{
		initVehicalCtrl();
	}
	// set basic component (IVehical)
	protected new void initVehicalCtrl()
	{
		base.initVehicalCtrl();

		m_steeringCoeff = 0;
		m_prevPosition = m_vehical.transform.position;
		m_positionNotChangingTime = 0;
		
		m_isGoBack = false;
		
		m_speedUpCoeff = 1;

		m_timeToReset = 0;

		// Random start delays, so AI cars don't all launch and turn on the same frame.
		m_timeWaitBeforeSpeedUp = Random.Range(0,0.7f);
		m_timeWaitBeforeSteer = Random.Range(0f, 2f);
	}
	
	private void Update()
	{
		if (m_vehicalScript == null || m_trackData == null)
		{
			return;
		}

	    m_timeFromStartRace += Time.deltaTime;

		// Until the throttle delay runs out, the car gets no input at all.
		if (m_timeFromStartRace < m_timeWaitBeforeSpeedUp)
		{
		    return;
		}
		
		// if car is stand for 10 sec - then reset
		if (m_timeToReset >= 10)
		{
			m_isGoBack = false;
			m_steeringCoeff = 0;
			m_speedUpCoeff = 0;
			m_timeToReset = 0;
			resetVehical();
			return;
		}
		else if (m_isGoBack)
		{
			m_vehicalScript.speedUp(-1);
			m_vehicalScript.steer(m_steeringCoeff);
			m_isGoBackTime += Time.deltaTime;
			
			if (m_isGoBackTime >= 1)
			{
				m_isGoBack = false;
				m_positionNotChangingTime = 0;
			}
			return; // go back
		}
		
		// check don't move
		float distance = (m_prevPosition - m_vehical.transform.position).magnitude;
		// The threshold is per frame: the car counts as stationary when it moved less than 0.05
		// units since the previous Update.
		if (distance < 0.05f)
		{
			m_positionNotChangingTime += Time.deltaTime;
			m_timeToReset += Time.deltaTime;
		}
		else
		{
			m_positionNotChangingTime = 0;
			m_timeToReset = 0;
		}
		m_prevPosition = m_vehical.transform.position;
		
		if (m_positionNotChangingTime >= 1) // stop by any reason 1 sec
		{
			m_isGoBack = true;
			m_isGoBackTime = 0;
			m_steeringCoeff = -m_steeringCoeff;
			
			// With the defaults (10 and 1), 1 > 11 is false, so this only fires once the places
			// are updated, e.g. myPlace 5 and playerPlace 3 gives 5 > 4.
			if (m_myPlace > m_playerPlace + 1)
			{
				m_timeToReset += 100;
			}
		}
		// move forward
		Vector3 pos = m_vehical.transform.position;
		cWayPoint wayPoint = m_trackData.findNearestPointByTrackDirection(pos, 20);

		Vector3 relativeWayPoint = m_vehical.transform.InverseTransformPoint(wayPoint.position);
	    // Throttle falls at 0.5 per second in sharp turns and rises at 2 per second otherwise,
	    // then is clamped to 0..1.
	    if (Mathf.Abs(m_steeringCoeff) > 0.2f)
	    {
	        // slow down
	        m_speedUpCoeff -= Time.deltaTime * 0.5f;
	    }
	    else
	    {
	        // speed up
	        m_speedUpCoeff += Time.deltaTime * 2f;
	    }
        // check for full speed conditions
        if (m_speedUpCoeff > 1)
        {
            m_speedUpCoeff = 1;
        }
        // check for zero speed conditions
        else if (m_speedUpCoeff < 0)
        {
            m_speedUpCoeff = 0;
        }
	    bool limitForSpeed = false;
		// if in slow area and speed > then allow - slow down to normal
	    cVehicalCore core = m_vehical.GetComponent<cVehicalCore>();
	    if (m_isInSlowArea)
	    {
	        if (core.getVelocity().magnitude >= cConstants.c_maxSpeedForSlowArea)
	        {
				// if in slow area - we don't need speed up
	            limitForSpeed = true;
	        }
	    }
		
	    // Above the slow-area limit the same coefficient is sent negated, so the car brakes
	    // instead of accelerating.
	    if (limitForSpeed)
	    {
	        m_vehicalScript.speedUp(-m_speedUpCoeff);
	    }
		else
		{
	        m_vehicalScript.speedUp(m_speedUpCoeff);
	    }

        // for steering
        float changeSteeringCoeff = 0;
		
		float rx = relativeWayPoint.x;
		// change steering
		if (Mathf.Abs(rx) > 1)
		{
			// Steering moves toward the waypoint's side at 0.5 per second. For example, rx = 3
			// with dt = 0.02 adds 0.01.
			changeSteeringCoeff = 0.5f * (rx/Mathf.Abs(rx))* Time.deltaTime;
		}

		// calculate change coeff
		m_steeringCoeff += changeSteeringCoeff;
		// When the waypoint lies within 1 unit sideways, steering snaps straight to 0 instead of
		// easing back.
		if (changeSteeringCoeff == 0)
		{
			m_steeringCoeff = 0;
		}
		if (m_steeringCoeff > 1)
		{
			m_steeringCoeff = 1;
		}
		else if (m_steeringCoeff < -1)
		{
			m_steeringCoeff = -1;
		}

	    if (m_timeFromStartRace > m_timeWaitBeforeSteer)
	    {
            m_vehicalScript.steer(m_steeringCoeff);
        }
	}
}
