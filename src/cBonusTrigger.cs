/*
 * Works as a one-shot pickup for the object named "player": it adds money and checkpoints to the
 * RaceManager found by name. It queues popup 1 if money is positive, otherwise popup 2 if
 * checkpoints are positive. It then destroys itself even when no manager was found.
 */
using UnityEngine;

public class cBonusTrigger : MonoBehaviour 
{
	public int m_checkPoint;
	public int m_money = 100;
    
	void OnTriggerEnter(Collider other) 
	{
        if (other.gameObject.name == "player")
        {
			GameObject manager = GameObject.Find("RaceManager");
			cRaceManager raceManager = manager ? manager.GetComponent<cRaceManager>() : null;
			
			if(raceManager)
			{
				raceManager.bonusMoney += m_money;
				raceManager.checkPointsActivated += m_checkPoint;
				
				Debug.Log("added $" + m_money + " and " + m_checkPoint + " points; result: $" 
					+ raceManager.bonusMoney + " and " + raceManager.checkPointsActivated + " points");
				
				if(m_money > 0)
				{
					cGlobal.m_showMessageType = 1;
				}
				else
				if(m_checkPoint > 0)
				{
					cGlobal.m_showMessageType = 2;
				}
			}
			
            Destroy(gameObject);
        }
	}
}
