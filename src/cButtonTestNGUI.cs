/*
 * Forwards a click to m_target's named method, passing m_value; a missing receiver is ignored.
 */
using UnityEngine;

public class cButtonTestNGUI : MonoBehaviour {

	public GameObject m_target;
	public string m_functionName = "onButtonClick";
	
	public string m_value = string.Empty;
	
	private void OnClick()
	{
		m_target.SendMessage(m_functionName, m_value, SendMessageOptions.DontRequireReceiver);
	}
}
