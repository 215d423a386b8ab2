/*
 * Arcade car physics on the rigidbody. Each FixedUpdate reads a signed speed and pushes the car
 * with a forward force from the throttle minus a drag that grows with speed. It also turns the car
 * by an amount scaled by speed and switches the brake lights. The inputs come from the inherited
 * control factors. Speed, reverse state and engine power level computed here are read by
 * cEngineSoundCtrl.
 */
using UnityEngine;

public class cVehicalCore : IVehical {

	public float m_steerUpAccPlayer;
	
	public float m_steerDownAccPlayer;
	
	public Vector3 m_shiftCenterOfMass = new Vector3(0, -1, 0);
	
	public float m_enginePower = 3500;
	
	public float m_minSpeed = 0.5f;
	public float m_maxSpeed = 30;
	
	public float m_decPower075 = 5;
	public float m_decPower050 = 15;
	public float m_decPower025 = 25;
	
	public float m_rotationSpeed = 150;
	public float m_verticalFactor = 40;
	public float m_driftFactor = 20;
	
	public Vector3 torque = Vector3.zero;
	
	public string m_type = "none";
	public int    m_price = 1000;
	
	public Transform[] m_drivingWheelsColliders;
	public Transform[] m_steeringWheelsColliders;
	
	public bool m_isHumanCtrl = false;
	public float m_controlsCoeffHuman = 0.5f;
	
	private Vector3 m_localVelocity;
	private float   m_speed;
	private Vector3 m_prevPosition;
	
	private int 	m_curEnginePowerLevel;
	
	private float 	m_engineCorrectionCoeff = 1.0f;
	
	/// <summary>
	/// lightBack switches both slots, so two light_back children must be found under Body.
	/// </summary>
	private Transform[] m_lightBack = new Transform[2];
	private Material    m_backLights = null;
	
	// Use this for initialization
	void Start () 
	{
		// Moves the centre of mass by m_shiftCenterOfMass, which is one unit down by default.
		rigidbody.centerOfMass += m_shiftCenterOfMass;
		
		m_prevPosition = transform.position;
		
		resetCtrlFactors();
		
		cSubobjectFinder finder = new cSubobjectFinder();
		
		GameObject go = finder.find(gameObject, "Body");
		
		bool isNight = cGlobal.raceStartData.isNight;
		
		int backLightIndex = 0;
		if ( go )
		{
			foreach ( Transform t in go.transform )
			{
				if ( t.name == "Spotlight" && isNight )
				{
					t.gameObject.SetActive(true);
				}
				else if ( t.name == "light_back" )
				{
					m_lightBack[backLightIndex] = t;
					backLightIndex++;
				}
			}
		}
		
		go = finder.find(gameObject, "carBody");
		m_backLights = go.renderer.materials[5];
		
		if ( isNight )
		{
			lightBack(true);
		}
	}
	
	private void lightBack(bool on)
	{
		if ( on )
		{
			m_lightBack[0].gameObject.SetActive(true);
			m_lightBack[1].gameObject.SetActive(true);
			
			m_backLights.SetFloat("_Intensity", 3.0f);
		}
		else
		{
			m_lightBack[0].gameObject.SetActive(false);
			m_lightBack[1].gameObject.SetActive(false);
			
			m_backLights.SetFloat("_Intensity", 0.0f);
		}
	}
	
	void FixedUpdate() 
	{
		//convert time
		float dT = Time.fixedDeltaTime;
		
		m_localVelocity = transform.InverseTransformDirection(rigidbody.velocity);
		m_speed = rigidbody.velocity.magnitude;
		// Speed takes the sign of the local forward velocity, so it is negative when the car rolls
		// backwards.
		if ( m_localVelocity.z < 0 )
		{
			m_speed = -m_speed;
		}
		
		m_prevPosition = transform.position;
		
		// Resistance force
		Vector3 resistance = calculateResistanceForce();
		
		// Traction force
		Vector3 traction = calculateTractionForce();
		
		//slip force
		Vector3 slipLeftRight = Vector3.left * m_driftFactor * m_localVelocity.x;
		
		Vector3 finalForce = traction + resistance;
		
		//Moving car
		rigidbody.AddRelativeForce(finalForce * dT);
		
		//stop lights
		if ( !cGlobal.raceStartData.isNight )
		{
			// In daytime the brake lights show when reversing or when coasting at or above
			// m_minSpeed; at night Start has already switched them on and this block is skipped.
			if ( m_speed < 0 || (m_speedUpCtrlFactor == 0 && Mathf.Abs(m_speed) >= m_minSpeed) )
			{
				lightBack(true);
			}
			else
			{
				lightBack(false);
			}
		}
		
		//Turn
		Vector3 steeringTorque = calculateSteeringTorque();
		
		if ( m_isHumanCtrl )
		{
			// A human-driven car splits steering between a direct rotation and a torque; with the
			// default 0.5, that is half the rotation plus 1.5 - 0.5 = 1.0 times the torque applied
			// as acceleration.
			transform.Rotate(steeringTorque * dT * m_controlsCoeffHuman);
			rigidbody.AddTorque((1.50f - m_controlsCoeffHuman) * steeringTorque * dT, ForceMode.Acceleration);
		}
		else
		{
			transform.Rotate(steeringTorque * dT);
		}
		
		//prevent stuck at collision
		if ( m_speedUpCtrlFactor == 0 && Mathf.Abs(m_speed) < m_minSpeed )
		{
			rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
		}
	}
	
	public bool isCarAccelerate()
	{
		if ( m_speedUpCtrlFactor == 0 )
		{
			return false;
		}
		
		return true;
	}
	
	public int getEnginePowerLevel()
	{
		return m_curEnginePowerLevel;
	}
	
	public bool isBackMove()
	{
		if ( m_speed < 0 )
		{
			return true;
		}
		
		return false;
	}
	
	public float getCarSpeed()
	{
		return m_speed;
	}
	
	/// <summary>
	/// Drag opposes motion in local space and grows linearly with speed, so a speed of 10 gives 10
	/// units backwards.
	/// </summary>
	private Vector3 calculateResistanceForce()
	{
		//This is simple force to stop car right now
		return -Vector3.forward * m_speed;
	}
	
	private Vector3 calculateTractionForce()
	{
		//find how many wheels, grounded, accoring it's calculate force
		
		int wheelCount = m_drivingWheelsColliders.GetLength(0);
		int groundedWheelCount = getNumGroundedDrivingWheels();
		
		// The force scales with the share of driving wheels on the ground, so 1 of 2 grounded
		// halves it.
		float drivenWheelsRatio = (float)groundedWheelCount / wheelCount;
		
		float enginePower = getCurrentEnginePower();
		// Throttle against the direction of travel, such as braking while moving forward, doubles
		// the power.
		if ( m_speed * m_speedUpCtrlFactor < 0 )
		{
			enginePower *= 2; //quick breaking because direction changes
		}
		
		// At speed 10, a power of 3500 is cut to 2625, so full throttle with every wheel grounded
		// gives 2 * 1 * 2625 = 5250 before the time-step multiply.
		float totalForce = 2 * m_speedUpCtrlFactor * enginePower;
		
		totalForce *= m_engineCorrectionCoeff;
		
		return Vector3.forward * totalForce * drivenWheelsRatio;
	}
	
	private Vector3 calculateSteeringTorque()
	{
		int wheelCount = m_steeringWheelsColliders.GetLength(0);
		int groundedWheelCount = getNumGroundedSteeringWheels();
		
		float drivenWheelsRatio = (float)groundedWheelCount / wheelCount;
		
		// Torque grows with speed and changes sign in reverse: steering 1, rotation speed 150 and
		// speed 10 give 0.05 * 1 * 150 * 10 = 75 about y.
		float torqueTotal = 0.05f * m_steeringCtrlFactor * m_rotationSpeed * m_speed;
		torque = new Vector3(0, torqueTotal * drivenWheelsRatio, 0);
		
		return torque;
	}
	
	/// <summary>
	/// Clamps pitch and roll to at most 70 degrees either way, treating 290 to 360 as the negative
	/// side.
	/// </summary>
	private void preventOverturn()
	{
		Vector3 curAngles = transform.eulerAngles;
		
		if ( curAngles.x < 180 && curAngles.x > 70 )
		{
			curAngles.x = 70;
		}
		if ( curAngles.x >= 180 && curAngles.x < 290 )
		{
			curAngles.x = 290;
		}
		
		
		if ( curAngles.z < 180 && curAngles.z > 70 )
		{
			curAngles.z = 70;
		}
		if ( curAngles.z >= 180 && curAngles.z < 290 )
		{
			curAngles.z = 290;
		}
			
		transform.eulerAngles = curAngles;
	}
	
	private float getCurrentEnginePower()
	{
		//The closer speed to max_speed the less engine power are provided
		float enginePower = m_enginePower;
		
		// The level is reset on each call, so it reads 0 below m_decPower075 and above m_maxSpeed;
		// getEnginePowerLevel reports this value.
		m_curEnginePowerLevel = 0;
		
		float absSpeed = Mathf.Abs(m_speed);
		// Thresholds are checked from the top down: a speed of 20 passes 15 but not 25, which
		// gives half power and level 2.
		if ( absSpeed > m_maxSpeed )
		{
			enginePower = 0;
		}
		else if ( absSpeed > m_decPower025 )
		{
			enginePower *= 0.25f;
			m_curEnginePowerLevel = 1;
		}
		else if ( absSpeed > m_decPower050 )
		{
			enginePower *= 0.5f;
			m_curEnginePowerLevel = 2;
		}
		else if ( absSpeed > m_decPower075 )
		{
			enginePower *= 0.75f;
			m_curEnginePowerLevel = 3;
		}
		
		return enginePower;
	}
	
	private int getNumGroundedDrivingWheels()
	{
		int groundedWheelsCount = 0;
		
		int wheelCount = m_drivingWheelsColliders.GetLength(0);
		for ( int i = 0; i < wheelCount; i++ )
		{
			Transform wheel = m_drivingWheelsColliders[i];
			WheelCollider wc = wheel.GetComponent<WheelCollider>();
			if ( wc.isGrounded )
			{
				groundedWheelsCount++;
			}
		}
		
		return groundedWheelsCount;
	}
	
	private int getNumGroundedSteeringWheels()
	{
		int groundedWheelsCount = 0;
		
		int wheelCount = m_steeringWheelsColliders.GetLength(0);
		for ( int i = 0; i < wheelCount; i++ )
		{
			Transform wheel = m_steeringWheelsColliders[i];
			WheelCollider wc = wheel.GetComponent<WheelCollider>();
			if ( wc.isGrounded )
			{
				groundedWheelsCount++;
			}
		}
		
		return groundedWheelsCount;
	}
	
	public Vector3 getVelocity()
	{
		return m_localVelocity;
	}
	
	public void setEngineCorrectionCoeff(float enginePowerCoeff)
	{
		m_engineCorrectionCoeff = enginePowerCoeff;
	}
}
