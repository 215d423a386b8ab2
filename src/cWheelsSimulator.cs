/*
 * Animates the visible wheels each frame. First, a downward raycast from each pivot sets the
 * wheel's local height as simple suspension. Then every wheel spins about its local z axis by the
 * signed body speed. Start turns off both steps unless m_wheels and m_wheelsPivots are set and
 * have the same length, since they are paired by index.
 */
using UnityEngine;

public class cWheelsSimulator : MonoBehaviour {
	
	public Transform[] m_wheels;
	public Transform[] m_wheelsPivots;
	
	public float m_rotateFactor = 100;
	public float m_wheelRadius = 0.3f;
	public float m_wheelDumping = 0.1f;
	
	private bool  m_isAllDataCorrect = false;
	
	// Use this for initialization
	void Start () {
		m_isAllDataCorrect = true;
		
		if ( m_wheels == null || m_wheelsPivots == null || m_wheels.GetLength(0) != m_wheelsPivots.GetLength(0) )
		{
			m_isAllDataCorrect = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if ( !m_isAllDataCorrect )
		{
			return;
		}
		
		dumpWheels();
		
		rotateWheels();
	}
	
	private void dumpWheels()
	{
		for ( int i = 0; i < m_wheels.GetLength(0); i++ )
		{
			Transform wheel = m_wheels[i];
			Transform wheelPivot = m_wheelsPivots[i];
			
			float dumpCoff = -m_wheelDumping;
			
			//make a raycast from pivot down
			RaycastHit rh;
			Vector3 pivPos = wheelPivot.position; 
			pivPos.y += m_wheelDumping; 
			if ( Physics.Raycast(pivPos, -transform.up, out rh, m_wheelRadius + m_wheelDumping * 2) )
			{
				Debug.DrawLine(pivPos, rh.point, Color.red);
				
				// With radius 0.3 and m_wheelDumping 0.1 the ray is 0.5 long. A hit at 0.4 gives
				// height 0, a hit at 0.3 lifts the wheel by 0.1, and no hit leaves it at -0.1.
				dumpCoff = (rh.distance - m_wheelRadius - m_wheelDumping) * -1;
			}
			
			Vector3 localPos = wheel.localPosition;
			localPos.y = dumpCoff;
			wheel.localPosition = localPos;
		}
	}
	
	private void rotateWheels()
	{
		float dT = Time.deltaTime;
		
		float speed = rigidbody.velocity.magnitude;
		
		Vector3 localVeloc = gameObject.transform.InverseTransformDirection(rigidbody.velocity);
		if ( localVeloc.z < 0 )
		{
			speed = - speed;
		}
		
		// Signed speed times m_rotateFactor gives degrees per second, for example 5 * 100 = 500.
		speed *= m_rotateFactor;
		
		for ( int i = 0; i < m_wheels.GetLength(0); i++ )
		{
			Transform wheel = m_wheels[i];
			
			wheel.Rotate(Vector3.forward * speed * dT, Space.Self);
		}
	}
}
