/*
 * Sets engine pitch and volume every frame from the sibling cVehicalCore, choosing a mode from its
 * state and ramping the pitch within that mode's range.
 */
using UnityEngine;

public class cEngineSoundCtrl : MonoBehaviour {
	
	public AudioSource m_engineSound;
	private cVehicalCore m_vehicalCore;
	
	private float m_pitch;
	private float m_pitchMin;
	private float m_pitchMax;
	private float m_pitchSpeed;
	/// <summary>
	/// It starts at -1 so that the setMode(0) call in Start always loads the tables.
	/// </summary>
	private int m_mode = -1;
	
	// Use this for initialization
	void Start () 
	{
		m_vehicalCore = GetComponent<cVehicalCore>();
		
		setMode(0);
		
		m_engineSound.Play();
	}
	
	// Update is called once per frame
	void Update () 
	{
		bool acceleration = m_vehicalCore.isCarAccelerate();
		int level = m_vehicalCore.getEnginePowerLevel();
		bool backMove = m_vehicalCore.isBackMove();
		float speed = m_vehicalCore.getCarSpeed();
		
		if ( backMove )
		{
			setMode(5);
		}
		else if ( !acceleration )
		{
			setMode(4);
		}
		else
		{
			setMode(level);
		}
		
		m_pitch += m_pitchSpeed * Time.deltaTime;
		if ( m_pitch > m_pitchMax )
		{
			m_pitch = m_pitchMax;
		}
		
		m_engineSound.pitch = m_pitch;
		
		// Volume follows the absolute speed, capped at 1: a speed of 0.5 gives 0.5, and anything
		// above 1 gives full volume.
		m_engineSound.volume = Mathf.Abs(speed);
		
		if ( m_engineSound.volume > 1 )
		{
			m_engineSound.volume = 1;
		}
	}
	
	private void setMode(int mode)
	{
		// Returning when the mode is unchanged keeps the ramp from restarting on every frame.
		if ( mode == m_mode )
		{
			return;
		}
		
		m_mode = mode;
		
		m_pitchMin   = cConstants.c_pitchMin[mode];
		m_pitchMax   = cConstants.c_pitchMax[mode];
		m_pitchSpeed = cConstants.c_pitchSpeed[mode];
		
		// Coasting keeps the current pitch, so releasing the throttle causes no jump; every other
		// new mode restarts the ramp at its minimum.
		if ( mode != 4 )
		{
			m_pitch = m_pitchMin;
		}
	}
}
