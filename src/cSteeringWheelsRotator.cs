/*
 * Turns the visible steering wheels about their local y axis, where 90 degrees is straight ahead,
 * following the vehicle's steering input.
 */
using UnityEngine;

public class cSteeringWheelsRotator : MonoBehaviour {

	public Transform[] m_steeringWheels;
	public IVehical    m_vehicalCore;
	public float       m_maxAngle = 20; 
	public float		m_rotationSpeed = 150;
	
	void Update () 
	{
		if ( m_vehicalCore == null || m_steeringWheels == null )
		{
			return;
		}
		
		
		float dt = Time.deltaTime; //this should be called here, not in nested loop
		float steering = m_vehicalCore.getSteeringFactor();
		
		for ( int i = 0, eCnt = m_steeringWheels.GetLength(0); i < eCnt; i++ )
		{
			Transform wheel = m_steeringWheels[i];
			
			Vector3 angle = wheel.localEulerAngles;
			
			if ( Mathf.Abs(steering) > 0.1f )
			{
				// Steering moves a wheel only while it is strictly inside 90 ± m_maxAngle, which
				// is 70 to 110 with the default of 20.
				if ( angle.y > 90 - m_maxAngle && angle.y < 90 + m_maxAngle )
				{
					angle.y += steering * m_rotationSpeed * dt;
				}
			}
			else
			{
				if ( angle.y > 90 )
				{
					// Without input the wheel returns at four times the rotation speed, for
					// example 150 * 4 * 0.02 = 12 degrees in a 0.02 s frame, and is clamped so it
					// stops at 90.
					angle.y -= m_rotationSpeed * dt * 4;
					
					if ( angle.y < 90 )
					{
						angle.y = 90;
					}
				}
				else if ( angle.y < 90 )
				{
					angle.y += m_rotationSpeed * dt * 4;
					
					if ( angle.y > 90 )
					{
						angle.y = 90;
					}
				}
			}
			
			wheel.localEulerAngles = angle;
		}
	}
}
