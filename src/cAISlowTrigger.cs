/*
 * Hides its own mesh at start, then marks any vehicle with IVehicalCtrl as in a slow area while
 * that vehicle is inside the trigger.
 */
using UnityEngine;

public class cAISlowTrigger : MonoBehaviour {

	void Start () {
		MeshRenderer mr = this.transform.GetComponent<MeshRenderer>();
		mr.enabled = false;
	}
	
	void OnTriggerEnter(Collider other) 
	{
		IVehicalCtrl vehical = other.gameObject.GetComponent<IVehicalCtrl>();
		if(vehical)
		{
			vehical.m_isInSlowArea = true;
		}
	}
	
	void OnTriggerExit(Collider other) 
	{
		IVehicalCtrl vehical = other.gameObject.GetComponent<IVehicalCtrl>();
		if(vehical)
		{
			vehical.m_isInSlowArea = false;
		}
	}
}
