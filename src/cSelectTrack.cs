/*
 * Track chooser: prev and next cycle an index with wraparound and show that track's sprite. Start
 * sets the index to -1 and calls onNextTrack, so track 0 is shown first.
 */
using UnityEngine;

public class cSelectTrack : IUI
{
    public UISprite m_trackSprite;
    public string[] m_trackSpriteNames;
    public string[] m_trackNames;
    private int m_currentTrackIndex;

    private void Start() 
    {
        m_currentTrackIndex = -1;
        onNextTrack(string.Empty);
    }

    private void onBack(string param)
    {
        globalState.changeGUI(globalState.m_uiMainMenu);
    }

    private void onContinue(string param)
    {
        cGlobal.resetStartData();

        cRaceStartData raceData = cGlobal.raceStartData;
        // The race data is reset, then set up as a single race of 3 laps with one racer-name slot
        // and four reward entries.
        raceData.m_sceneName = m_trackNames[m_currentTrackIndex];
        raceData.m_numLaps = 3;
        raceData.m_playerIndex = 0;
        raceData.m_racersNames = new string[1];
        raceData.m_reward = new int[4];
        raceData.m_unavailableCarTypes = new string[0];
        raceData.currentMode = cRaceStartData.eMODE_SINGLERACE;
        raceData.m_spriteName = m_trackSpriteNames[m_currentTrackIndex];

        // Random.Range with ints excludes 5, so the name is "#Line01" to "#Line04"; cRaceMain
        // later activates the child with this name.
        int randomObj = Random.Range(1, 5);
        string objName = "#Line0" + randomObj;
        bool isReverced = false;

        if (Random.value < 0.5)
        {
            isReverced = true;

            if (m_currentTrackIndex == 2 || m_currentTrackIndex == 3)
            {
                if (randomObj == 3)
                {
                    isReverced = false;
                }
            }
        }

        if (isReverced)
        {
            objName += "_rev";
        }

        raceData.m_activeObjects = new string[] { objName };

        cGlobal.raceStartData = raceData;
        globalState.changeGUI(globalState.m_uiSelectCar);
    }

    private void onPrevTrack(string param) 
    {
        m_currentTrackIndex--;

        if (m_currentTrackIndex < 0)
        {
            m_currentTrackIndex = m_trackSpriteNames.Length - 1;
        }

        showTrackSprite(m_currentTrackIndex);
    }

    private void onNextTrack(string param)
    {
        m_currentTrackIndex++;

        if (m_currentTrackIndex > m_trackSpriteNames.Length - 1)
        {
            m_currentTrackIndex = 0;
        }

        showTrackSprite(m_currentTrackIndex);
    }

    private void showTrackSprite(int trackIndex)
    {
        m_trackSprite.spriteName = m_trackSpriteNames[trackIndex];
    }
}
