/*
 * Stores the throttle and steering inputs that callers pass to speedUp and steer; cVehicalCore
 * reads them in its physics step, and the body and steering-wheel rotators read steering through
 * getSteeringFactor.
 */
using UnityEngine;

public class IVehical : MonoBehaviour {

	protected float m_speedUpCtrlFactor;
	protected float m_steeringCtrlFactor;
	
	
	public void speedUp(float speedUpFactor)
	{
		m_speedUpCtrlFactor = speedUpFactor;
	}
	
	public void steer(float steeringFactor)
	{
		m_steeringCtrlFactor = steeringFactor;
	}
	
	protected void resetCtrlFactors()
	{
		m_speedUpCtrlFactor = 0;
		m_steeringCtrlFactor = 0;
	}
	
	public float getSteeringFactor()
	{
		return m_steeringCtrlFactor;
	}
}
