/*
 * Copies the night flag into the race data, then activates each direct child whose name matches an
 * entry of raceStartData.m_activeObjects. Only the first matching child per entry is activated.
 */
using UnityEngine;

public class cRaceMain : MonoBehaviour 
{
    public bool m_isNightTrack;

    void Start()
    {
        cGlobal.raceStartData.isNight = m_isNightTrack;
        Debug.Log(gameObject.name);

        for (int i = 0; i < cGlobal.raceStartData.m_activeObjects.Length; i++)
        {
            Debug.Log("looking for '" + cGlobal.raceStartData.m_activeObjects[i] + "'");
            foreach (Transform t in this.gameObject.transform)
            {
                Debug.Log("Check '" + t.name + "'");
                if (cGlobal.raceStartData.m_activeObjects[i] == t.name)
                {
                    t.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }
}
