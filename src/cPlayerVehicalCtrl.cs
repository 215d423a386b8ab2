/*
 * Turns keyboard axes into throttle and steering for the player's car every frame, and resets the
 * car when R is released.
 */
using UnityEngine;

public class cPlayerVehicalCtrl : IVehicalCtrl {

	private float m_steerCoeff;
	
	// public
	public float m_steerUp;
	public float m_steerDown = 0.9f;

	private void Start()
	{
		initVehicalCtrl();
		
		m_steerCoeff = 0;
	}
	// set basic component (IVehical)
	protected new void initVehicalCtrl()
	{
		base.initVehicalCtrl();
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (m_vehical == null)
		{
			return;
		}
		
		// setup speedCoeff
		speedUpVehical(Input.GetAxis("Vertical"));

        // setup steerCoeff
        float dc = Input.GetAxis("Horizontal");
        float dt = Time.deltaTime;
	    // setup steerCoeff
	    if (!Input.GetButton("Horizontal"))
		{
			if (m_steerCoeff != 0)
			{
				if (m_steerCoeff > 0)
				{
					m_steerCoeff -= m_steerDown * dt;
					
					if (m_steerCoeff < 0)
					{
						m_steerCoeff = 0;
					}
				}
				else if (m_steerCoeff < 0)
				{
					m_steerCoeff += m_steerDown * dt;
					
					if (m_steerCoeff > 0)
					{
						m_steerCoeff = 0;
					}
				}
			}
		}
		else
		{
			// With m_steerUp at 0 the raw axis is used directly. Otherwise only the axis sign
			// matters, and steering builds up at m_steerUp per second, clamped to -1..1.
			if (m_steerUp == 0)
			{
				m_steerCoeff = dc;
			}
			else
			{
				if (dc != 0)
				{
					dc = dc / Mathf.Abs(dc);
				}
				m_steerCoeff += m_steerUp * dc * dt;
				if (m_steerCoeff > 1)
				{
					m_steerCoeff = 1;
				}
				else if (m_steerCoeff < -1)
				{
					m_steerCoeff = -1;
				}
			}
		}
		steerVehical(m_steerCoeff);
		
		// check for reset
		if (Input.GetKeyUp(KeyCode.R))
		{
			resetVehical();
		}
	}
}
