/*
 * Results screen: the setters store place, times and reward, and Update copies them into the
 * labels each frame. Places up to 3 use cup sprite "prize" plus the place and hide the try-again
 * sprite; other places use "prize4" and hide the won sprite. The button handlers either reload the
 * race scene or load MainScene asynchronously and switch the GUI.
 */
using UnityEngine;

public class cModeRaceComplited : IRaceMode
{
    public UILabel m_placeLabel;
    public UILabel m_raceTimeLabel;
    public UILabel m_bestLapTimeLabel;
    public UILabel m_lastLapTimeLabel;
    public UILabel m_rewardsLabel;

    public UISprite m_tryAgainSprite;
	public UISprite m_wonSprite;
	public UISprite m_cupSprite;

    private int m_place;
    private string m_raceTime;
    private string m_bestLapTime;
    private string m_lastLapTime;
    private int m_reward;

	void Update()
	{
        m_placeLabel.text = "" + m_place;
        m_raceTimeLabel.text = "" + m_raceTime;
        m_bestLapTimeLabel.text = "" + m_bestLapTime;
        m_lastLapTimeLabel.text = m_lastLapTime;
        m_rewardsLabel.text = "" + m_reward;
        
		if(m_place <= 3)
		{
			m_tryAgainSprite.enabled = false;

            // For example, place 2 gives "prize2".
            m_cupSprite.spriteName = "prize" + m_place;
		}
		else
		{
			m_wonSprite.enabled = false;
            m_cupSprite.spriteName = "prize4";
		}
	}

    private void onReplay(string param)
    {
        Application.LoadLevel(cGlobal.raceStartData.m_sceneName);
    }

    private void onContinue(string param)
    {
		AsyncOperation async = Application.LoadLevelAsync("MainScene");

		// The GUI from changeGUI is kept with DontDestroyOnLoad so it survives the async MainScene
		// load. Championship returns to its screen and single race to the main menu; other modes
		// only load the scene.
		if(cGlobal.raceStartData.currentMode == cRaceStartData.eMODE_CHAMPIONSHIP)
		{
	        GameObject instObj = globalState.changeGUI(globalState.m_uiChampionship);
			DontDestroyOnLoad(instObj);
		}
		else
		if(cGlobal.raceStartData.currentMode == cRaceStartData.eMODE_SINGLERACE)
		{
	        GameObject instObj = globalState.changeGUI(globalState.m_uiMainMenu);
			DontDestroyOnLoad(instObj);
		}
		
    }

    private void onMainMenu(string param)
    {
        AsyncOperation async = Application.LoadLevelAsync("MainScene");
        GameObject instObj = globalState.changeGUI(globalState.m_uiMainMenu);
        DontDestroyOnLoad(instObj);
    }

    public void setPlace(int place)
    {
        m_place = place;
    }

    public void setRaceTime(string time)
    {
        m_raceTime = time;
    }

    public void setBestLapTime(string time)
    {
        m_bestLapTime = time;
    }

    public void setReward(int reward)
    {
        m_reward = reward;
    }

    public void setLastLapTime(string time)
    {
        m_lastLapTime = time;
    }
}
