/*
 * Hides its own mesh and resets vehicles that enter it: the car named "player" is queued through
 * cGlobal for a reset two seconds later, and every other car resets at once.
 */
using UnityEngine;

// ==================================
//
// Reset trigger to reset vehical to last checkpoint
//
// ==================================
public class cResetTrigger : MonoBehaviour 
{
	// Use this for initialization
	private void Start ()
	{
		MeshRenderer rend = transform.GetComponent<MeshRenderer>();
		if (rend)
		{
			rend.enabled = false;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		IVehicalCtrl ctrl = other.gameObject.GetComponent<IVehicalCtrl>();
		if (ctrl)
		{
			if (other.gameObject.name == "player")
			{
				// A pending player reset is not restarted by further contacts.
				if (cGlobal.m_resetPlayerDelay == 0)
				{
					cGlobal.m_showMessageType = 3;
					cGlobal.m_resetPlayerDelay = 2f;
					cGlobal.m_resetObject = ctrl;
				}
			}
			else
			{
				ctrl.resetVehical();
			}

			Debug.Log("RESET");
		}
	}
}
