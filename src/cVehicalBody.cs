/*
 * Leans the car body about its local z axis against the sideways velocity while steering and
 * levels it again when steering stops; the lean is clamped to ±m_maxAngleZ.
 */
using UnityEngine;

public class cVehicalBody : MonoBehaviour {

	public Transform m_carBody;
	public IVehical  m_vehicalCore;
	public float     m_maxAngleZ = 7;
	public float     m_rotationSpeedZ = 10;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( m_vehicalCore == null || m_carBody == null )
		{
			return;
		}
		
		
		float angleZ = m_carBody.localEulerAngles.z;
		// localEulerAngles gives 0 to 360, so values above 300 become negative (355 becomes -5),
		// which lets the clamps work around zero.
		if ( angleZ > 300 )
		{
			angleZ -= 360;
		}
		
		float steering = m_vehicalCore.getSteeringFactor();
		if ( steering != 0 )
		{
			Vector3 velocVector = gameObject.transform.InverseTransformDirection(rigidbody.velocity);
			// A sideways local speed of 2, with the default factor 10 and a 0.02 s frame, adds
			// -0.4 degrees.
			float increment = -velocVector.x * m_rotationSpeedZ * Time.deltaTime;
			angleZ += increment;
			
			if ( angleZ > m_maxAngleZ )
			{
				angleZ = m_maxAngleZ;
			}
			else if ( angleZ < -m_maxAngleZ )
			{
				angleZ = -m_maxAngleZ;
			}
		}
		else
		{
			// The return rate is in degrees per second; the checks below stop at 0 rather than
			// passing it.
			float decrement = 50;
			if ( angleZ > 0 )
			{
				angleZ -= decrement * Time.deltaTime;
				if ( angleZ < 0 )
				{
					angleZ = 0;
				}
			}
			else if ( angleZ < 0 )
			{
				angleZ += decrement * Time.deltaTime;
				if ( angleZ > 0 )
				{
					angleZ = 0;
				}
			}
		}
		
		Vector3 curCarAngles = m_carBody.localEulerAngles;
		curCarAngles.z = angleZ;
		m_carBody.localEulerAngles = curCarAngles;
	}
}
