/// <summary>
/// What the menus choose for the next race: scene, mode, racers, laps and rewards.
/// </summary>
public class cRaceStartData
{
    public const int eMODE_SINGLERACE = 0;
    public const int eMODE_CHAMPIONSHIP = 1;

    public string m_sceneName;
    public string m_spriteName = string.Empty;
    public int m_numLaps;
    public int m_playerIndex;
    public string[] m_racersNames;
    public int[] m_reward;
    public string[] m_unavailableCarTypes;
    public string[] m_activeObjects = new string[0];
    public int m_numCheckPoints;
    // seconds between two eliminations in survival mode; 0 is no survival
    public float m_surviveTimer;
    public int m_levelIndex;

    public int currentMode;
    public bool isNight;
    public float engineCorrFoward = 0.6f;
    public float engineCorrBackward = 1.5f;
}
