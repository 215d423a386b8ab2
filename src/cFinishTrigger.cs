/*
 * Passes every collider that enters the trigger to onCrossFinishLine; setRaceManager must run
 * before any entry.
 */
using UnityEngine;

public class cFinishTrigger : MonoBehaviour 
{
	private cRaceManager m_raceManager;

	void Start () 
	{
	}
	
	void OnTriggerEnter(Collider other) 
	{
		GameObject otherObj = other.gameObject;
		
		m_raceManager.onCrossFinishLine(otherObj);
	}

	public void setRaceManager(cRaceManager manager)
	{
		m_raceManager = manager;
	}
}
