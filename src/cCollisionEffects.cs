/*
 * Plays a random impact sound and spawns sparks when a box collider of this object hits something
 * fast enough. Start must run first, because it builds one AudioSource per clip.
 */
using UnityEngine;

public class cCollisionEffects : MonoBehaviour {
	
	public  AudioClip[] m_collisionSound;
	public  Transform   m_sparks;
	public  float       m_minSpeed = 3;
	
	private AudioSource[] m_source;
	
	
	// Use this for initialization
	void Start () {
		m_source = new AudioSource[m_collisionSound.Length];
		for ( int i = 0; i < m_collisionSound.Length; i++ )
		{
			m_source[i] = gameObject.AddComponent<AudioSource>();
			m_source[i].clip = m_collisionSound[i];
		}
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		// Without a contact there is no point to place the sparks at, so nothing happens.
		if ( collision.contacts.Length == 0 ) 
		{
			return;
		}
			
		ContactPoint contact = collision.contacts[0];
		BoxCollider bc = contact.thisCollider as BoxCollider;
		if ( bc )
		{
			if ( collision.relativeVelocity.magnitude >= m_minSpeed )
			{
				System.Random rnd = new System.Random();
				// The upper bound of Next is exclusive, so any of the sources created in Start can
				// be picked.
				int soundIndex = rnd.Next(0, m_source.Length);
				m_source[soundIndex].Play();
				
				Transform cloneSparks = Instantiate(m_sparks) as Transform;
				cloneSparks.position = contact.point;
				TimedObjectDestructor tod = cloneSparks.gameObject.AddComponent<TimedObjectDestructor>();
				tod.timeOut = 2;
			}
		}
	}
}
