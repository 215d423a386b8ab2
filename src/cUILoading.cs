/*
 * Loading screen: shows the track sprite, falling back to "scr_track02" when the name is empty,
 * and one mode icon. The icon is chosen by priority: survive timer, then checkpoints, then duel
 * when there are exactly two racer names, otherwise classic.
 */
using UnityEngine;

public class cUILoading : MonoBehaviour
{
    public UISprite m_sprite;
    public GameObject m_modeClassicIcon;
    public GameObject m_modeDuelIcon;
    public GameObject m_modeCheckPointsIcon;
    public GameObject m_modeTimeIcon;

    private float m_timeFromStart;
    public bool m_isLoading;

    private void Start()
    {
        cRaceStartData rsd = cGlobal.raceStartData;
        m_sprite.spriteName = rsd.m_spriteName;

        if (m_sprite.spriteName == string.Empty)
            m_sprite.spriteName = "scr_track02";

        if (rsd.m_surviveTimer > 0)
        {
            Debug.Log("Active Time Mode Icon");
            m_modeTimeIcon.SetActive(true);
        }
        else
            if (rsd.m_numCheckPoints > 0)
            {
                Debug.Log("Active Check Points Mode Icon");
                m_modeCheckPointsIcon.SetActive(true);
            }
            else
                if (rsd.m_racersNames.Length == 2)
                {
                    Debug.Log("Active Duel Mode Icon");
                    m_modeDuelIcon.SetActive(true);
                }
                else
                {
                    Debug.Log("Active Classic Mode Icon");
                    m_modeClassicIcon.SetActive(true);
                }
    }

    private void Update()
    {
        // After one second of scaled time the race scene is loaded and the cursor hidden;
        // m_isLoading makes sure LoadLevel is called only once.
        if (!m_isLoading)
        {
            m_timeFromStart += Time.deltaTime;

            if (m_timeFromStart >= 1.0f)
            {
                m_isLoading = true;
                cGlobal.showCursor(false);
                Application.LoadLevel(cGlobal.raceStartData.m_sceneName);
            }
        }
    }
}
