/*
 * Pause overlay created by cModeRace. P, Escape or continue restores timeScale, clears m_isPaused,
 * reactivates the UI given to setMainUI and destroys the overlay. Restart and main menu unpause
 * and load a scene instead.
 */
using UnityEngine;

public class cUIPause : IUI
{
    private GameObject m_mainUI;

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.P) || Input.GetKeyUp(KeyCode.Escape))
        {
            onContinueRace(string.Empty);
        }
    }

    private void onContinueRace(string param)
    {
        cGlobal.showCursor(false);
        unPause();

        m_mainUI.SetActive(true);
        Destroy(gameObject);
    }

    private void onRestartRace(string param)
    {
        cGlobal.showCursor(false);
        if (globalState)
        {
            globalState.changeGUI(globalState.m_uiLoading);
        }
        Application.LoadLevel(cGlobal.raceStartData.m_sceneName);
        unPause();
    }

    private void onMainMenu(string param)
    {
        unPause();
        AsyncOperation async = Application.LoadLevelAsync("MainScene");
        GameObject instObj = globalState.changeGUI(globalState.m_uiMainMenu);
        DontDestroyOnLoad(instObj);
    }

    private void onMoreFreeGames(string param)
    {
        Debug.Log("onMoreFreeGames : " + cGlobal.getURL());
    }

    private void unPause()
    {
        cGlobal.m_isPaused = false;
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Must be called before continuing, since onContinueRace reactivates this object.
    /// </summary>
    public void setMainUI(GameObject ui)
    {
        m_mainUI = ui;
    }
}
