/*
 * Base controller that drives a vehicle object through its IVehical component. Start clears the
 * slow-area flag and calls the virtual initVehicalCtrl, which caches that component. The steer and
 * speed-up helpers pass a coefficient on only once the component has been found, and resetVehical
 * puts the vehicle back on the track using m_trackData.
 */
using UnityEngine;

public class IVehicalCtrl : MonoBehaviour
{
	public GameObject m_vehical;

	public cTrackData m_trackData;
	
	protected IVehical m_vehicalScript; // Script representation of vehical
	
	public bool m_isInSlowArea;

	private void Start()
	{
		m_isInSlowArea = false;
		initVehicalCtrl();
	}
	// set basic component (IVehical)
	protected virtual void initVehicalCtrl()
	{
		if (m_vehical)
		{
			m_vehicalScript = m_vehical.GetComponent<IVehical>();
		}
	}
	// simple steer
	protected void steerVehical(float coeff)
	{
		if (m_vehicalScript)
		{
			m_vehicalScript.steer(coeff);
		}
	}
	// simple speed up
	protected void speedUpVehical(float coeff)
	{
		if (m_vehicalScript)
		{
			m_vehicalScript.speedUp(coeff);
		}
	}
	// reset to original position
	public void resetVehical()
	{
		if (m_trackData == null)
		{
			return;
		}
		
		// placed near current point
		cWayPoint point = m_trackData.findNearestPointByTrackDirection(m_vehical.transform.position, 0);
		// The vehicle is placed on the nearest waypoint and faces the following one, so it points
		// along the track. Its velocity is zeroed so it doesn't keep sliding after the jump.
		cWayPoint nextPoint = m_trackData.getNextWayPoint(point.index);
		Vector3 newPos = point.position;
		
		// placed to track direction
		Vector3 newForvard = nextPoint.position - point.position;
		newForvard.Normalize();
		
		m_vehical.transform.position = newPos;
		m_vehical.transform.forward = newForvard;
		m_vehical.rigidbody.velocity = Vector3.zero;
		
		Debug.Log("Vehical '" + m_vehical.name + "' was reseted");
	}
}
