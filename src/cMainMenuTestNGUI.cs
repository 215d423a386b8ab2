/*
 * Test receiver for button messages such as those sent by cButtonTestNGUI, whose default method
 * name is onButtonClick.
 */
using UnityEngine;

public class cMainMenuTestNGUI : MonoBehaviour {


	public cMainMenuTestNGUI()
	{
	}
	
	private void onButtonClick(string param)
	{
		// The save branch is empty. The load branch logs the current profile and every profile
		// name, or a message when the manager reports it isn't ready.
		if (param == "saveButton")
		{
		}
		else if (param == "loadButton")
		{
            cProfileManager profileManager = new cProfileManager();
            
			if (profileManager.isOk())
			{
                Debug.Log("current player: " + profileManager.getCurrentProfile().name);

                string[] names;
                profileManager.getAllProfilesNames(out names);
                for (int i = 0; i < names.Length; ++i)
                {
                    Debug.Log(names[i]);
                }
			}
			else
			{
				Debug.Log("create new profile");
			}
        }
    }
}
