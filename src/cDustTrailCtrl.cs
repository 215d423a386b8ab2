/*
 * Switches the dust trail emitters on above 7 units of rigidbody speed and off at or below it;
 * Start switches them off first.
 */
using UnityEngine;

public class cDustTrailCtrl : MonoBehaviour {
	
	public ParticleEmitter[] m_trailEmitters;
	private  bool m_isEmittersEnabled = false;
	
	// Use this for initialization
	void Start () {
		enableEmitters(false);
	}
	
	// Update is called once per frame
	void Update () {
		float minSpeed2Turn = 7;
		float curSpeed = rigidbody.velocity.magnitude;
		// The flag makes the emitter loop run only when the speed crosses the threshold, not on
		// every frame.
		if ( curSpeed > minSpeed2Turn && !m_isEmittersEnabled )
		{
			enableEmitters(true);
		}
		else if ( curSpeed <= minSpeed2Turn && m_isEmittersEnabled )
		{
			enableEmitters(false);
		}
	}
	
	public void enableEmitters(bool on)
	{
		m_isEmittersEnabled = on;
		
		for ( int i = 0; i < m_trailEmitters.Length; i++ )
		{
			m_trailEmitters[i].emit = m_isEmittersEnabled;
		}
	}
}
