/*
 * Drives the in-race HUD. On Start it either shows first-run help until any key is pressed, or
 * starts a four-step countdown. Each Update then spawns any queued popup message, redraws place,
 * lap, time and speed, and once the countdown reaches 1 advances every racer's lap time and
 * waypoint progress. It shares state through cGlobal (m_showMessageType, m_isPaused,
 * raceStartData) and through the racer stats held by m_manager. It calls setNextMode when the
 * countdown reaches 1 and again when the player's lap count reaches numLaps.
 */
using UnityEngine;

public class cModeRace : IRaceMode
{
    public GameObject[] m_lapCountLabel;
    public GameObject[] m_rivalCountLabel;
    public GameObject m_raceEndInTimeMode;

    public UILabel m_countdownLabel;
    public UILabel m_placeLabel;
    public UILabel m_lapLabel;
    public UILabel m_raceTimeLabel;
    public UILabel m_lapTimeLabel;

    public GameObject m_checkPointObject;
    public UILabel m_checkpointLabel;

    public GameObject m_surviveTimerObject;
    public UILabel m_surviveTimer;

    public Transform m_speedArrow;
    public GameObject[] m_count;
    public GameObject m_moneyUpMes;
    public GameObject m_checkPointMes;
    public GameObject m_outMes;
    public GameObject m_mesResetCar;

    public GameObject m_mesWrongWay;
    public GameObject m_firstTimeHelp;

    private int m_currentValue;
    private float m_timeToNextValue;
    /// <summary>
    /// Highest lap-banner index already shown; -1 means none yet, so each banner appears at most
    /// once and in order.
    /// </summary>
    private int m_lapMessageShowedIndex = -1;

    /// <summary>
    /// Set when the player falls more than 15 waypoints behind lastPointPassed, and cleared once it
    /// moves forward again, so popup 7 is queued once per wrong-way episode.
    /// </summary>
    private bool m_isWrongWay;
    private int m_wrongWayLastPoint;
    private float m_wrongWayMessageMinTime;

    /// <summary>
    /// Seconds the player car has stayed below speed 1; after 2 seconds the reset hint is shown.
    /// </summary>
    private float m_playerCarDontMoveTime;

    /// <summary>
    /// True while the first-time help is up; it holds back the countdown and the HUD stats until a
    /// key is pressed.
    /// </summary>
    private bool m_isShowFirstTimeMes;

    void Start()
    {
        cProfileManager pm = new cProfileManager();
        cProfile p = pm.getCurrentProfile();

        // If the help is shown, startCoundown does not run here, so m_currentValue stays 0 and
        // countdownCounter does nothing until Update starts the countdown.
        if (p.firstTime != 0)
        {
            m_isShowFirstTimeMes = true;
            m_firstTimeHelp.SetActive(true);
        }
        else
        {
            startCoundown();
        }
    }

    /// <summary>
    /// Only m_count[3] is visible at first; each second countdownCounter reveals m_count[2], then
    /// [1], then [0] as the value drops 3, 2, 1.
    /// </summary>
    private void startCoundown()
    {
        m_currentValue = 4;
        m_timeToNextValue = 0;

        m_count[0].SetActive(false);
        m_count[1].SetActive(false);
        m_count[2].SetActive(false);
        m_count[3].SetActive(true);
    }

    private void countdownCounter()
    {
        if (m_currentValue <= 0)
            return;

        m_timeToNextValue += Time.deltaTime;

        if (m_timeToNextValue >= 1.0f)
        {
            m_timeToNextValue = 0;
            m_currentValue--;
			// On the final tick from 1 to 0 this guard avoids reading m_count[-1].
			if(m_currentValue - 1 >= 0)
			{
            	m_count[m_currentValue - 1].SetActive(true);
			}
            
            // The race starts three seconds after startCoundown; the checkpoint counter and
            // survive timer appear only when the race data configures them.
            if (m_currentValue == 1)
            {
				m_manager.setNextMode();
                
                if(cGlobal.raceStartData.m_numCheckPoints > 0)
                {
                    m_checkPointObject.SetActive(true);
                }
                
                if(cGlobal.raceStartData.m_surviveTimer > 0)
                {
                    //------------------------------
                    // ACTIVE SURVIVE TIMER
                    //------------------------------
                    m_surviveTimerObject.SetActive(true);
                }
            }
        }
    }

    void Update()
    {
        // Any key dismisses the help, starts the countdown and saves firstTime = 0, so the help
        // does not appear again for this profile.
        if (m_isShowFirstTimeMes && Input.anyKey)
        {
            m_isShowFirstTimeMes = false;

            startCoundown();

            cProfileManager pm = new cProfileManager();
            cProfile p = pm.getCurrentProfile();
            p.firstTime = 0;
            pm.save();

            m_firstTimeHelp.SetActive(false);
        }

        // Pausing freezes time, creates the pause UI and passes it this object, then deactivates
        // this object so its Update stops until cUIPause reactivates it.
        if(Input.GetKeyUp(KeyCode.P) || Input.GetKeyUp(KeyCode.Escape))
        {
            cGlobal.showCursor(true);
            if(!cGlobal.m_isPaused)
            {
                Time.timeScale = 0.0f;
                GameObject o = Instantiate(globalState.m_uiPause) as GameObject;
                cUIPause uip = o.GetComponent<cUIPause>();
                uip.globalState = globalState;
                uip.setMainUI(gameObject);

                cGlobal.m_isPaused = !cGlobal.m_isPaused;
                gameObject.SetActive(false);
            }
        }

        int numLaps = m_manager.numLaps;

        // m_showMessageType acts as a shared mailbox: other scripts and this class set a code, at
        // most one popup is created per frame, and the code is reset to 0 below. Codes: 1 money, 2
        // checkpoint, 3 out, 4 lap, 5 rivals, 6 time-mode end, 7 wrong way.
        if (cGlobal.m_showMessageType != 0)
        {
            GameObject obj = null;

            if (cGlobal.m_showMessageType == 1)
            {
                obj = Instantiate(m_moneyUpMes) as GameObject;
            }
            else if (cGlobal.m_showMessageType == 2)
            {
				obj = Instantiate(m_checkPointMes) as GameObject;
            }
            else if(cGlobal.m_showMessageType == 3)
            {
                obj = Instantiate(m_outMes) as GameObject;
            }
            else if(cGlobal.m_showMessageType == 4)
            {
                cRacerStats rs = m_manager.getRacerStats(m_manager.playerIndex);

                // Lap banner index is currentLap - 1, clamped to 3 above 3 or on the last lap, so
                // slot 3 is the final-lap banner. For example, with numLaps 3, currentLap 1 gives
                // 0 and currentLap 2 gives 3.
                int index = rs.currentLap - 1;

                if (index > 3 || rs.currentLap == numLaps - 1)
                {
                    index = 3;
                }

                if (index > m_lapMessageShowedIndex && rs.currentLap < numLaps)
                {
                    obj = Instantiate(m_lapCountLabel[index]) as GameObject;
                    m_lapMessageShowedIndex = index;
                }
            }
            else if (cGlobal.m_showMessageType == 5)
            {
                // Slot 0 of m_rivalCountLabel corresponds to two active racers.
                int index = m_manager.getNumActiveRacers() - 2;
                obj = Instantiate(m_rivalCountLabel[index]) as GameObject;
            }
            else if (cGlobal.m_showMessageType == 6)
            {
				obj = Instantiate(m_raceEndInTimeMode) as GameObject;
            }
            else if (cGlobal.m_showMessageType == 7)
            {
                obj = Instantiate(m_mesWrongWay) as GameObject;
            }

            if (obj)
            {
                obj.transform.parent = m_moneyUpMes.transform.parent;
                obj.transform.position = m_moneyUpMes.transform.position;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
            }

            cGlobal.m_showMessageType = 0;
        }

        renderGUI();

        countdownCounter();

        // HUD stats and waypoint tracking are skipped while the help shows and until the countdown
        // reaches 1.
        if (m_currentValue > 1 || m_isShowFirstTimeMes) { return; }

        // Remaining checkpoints are the configured count minus those activated.
        m_checkpointLabel.text = "" + (cGlobal.raceStartData.m_numCheckPoints - m_manager.checkPointsActivated);
        m_surviveTimer.text = m_manager.getSurviveTimeAsString();

        cTrackData track = m_manager.trackData;

        for (int i = 0; i < m_manager.getNumRacers(); i++)
        {
            cRacerStats rs = m_manager.getRacerStats(i);
            cWayPoint wp = track.getNearestWayPoint(rs.vehical.transform.position);
			
            rs.updateLapTime(Time.deltaTime, rs.currentLap);

            if (i == m_manager.playerIndex)
            {
                // When the player's lap count reaches numLaps the race mode ends; the return skips
                // the remaining racers for this frame.
                if (rs.currentLap == numLaps)
                {
					m_manager.setNextMode();
                    return;
                }
                else
                    if (rs.vehical.GetComponent<cVehicalCore>().getVelocity().magnitude < 1.0f)
                    {
                        m_playerCarDontMoveTime += Time.deltaTime;

                        if (m_playerCarDontMoveTime > 2)
                        {
                            m_mesResetCar.SetActive(true);
                        }
                    }
                    else
                    {
                        m_playerCarDontMoveTime = 0.0f;
                        m_mesResetCar.SetActive(false);
                    }
            }

            // Progress is tracked only for waypoint indices from 2 to count - 2; near the ends,
            // lastPointPassed and numWayPointsPassed stay unchanged and the stats are not written
            // back.
            if (wp.index >= 2 && wp.index <= track.getNumWayPoints() - 2)
            {
                bool isNextPoint = false;

                // A positive m_trackDirection means progress runs toward higher indices, otherwise
                // toward lower ones; a racer advances when its nearest waypoint lies beyond
                // lastPointPassed in that direction.
                if (track.m_trackDirection > 0)
                {
                    if (wp.index > rs.lastPointPassed)
                    {
                        isNextPoint = true;
                    }

                    if (i == m_manager.playerIndex)
                    {
                        if (m_isWrongWay)
                        {
                            if (wp.index > rs.lastPointPassed)
                            {
                                m_isWrongWay = false;
                            }
                        }
                        else
                        {
                            // Wrong way, for example: lastPointPassed 40 and nearest 24 gives 24 <
                            // 25, so the flag is set. lastPointPassed only moves forward, so the
                            // comparison is against the furthest point reached.
                            if (wp.index < rs.lastPointPassed - 15)
                            {
                                m_isWrongWay = true;
                                cGlobal.m_showMessageType = 7;
                            }
                        }
                    }
                }
                else
                {
                    if (wp.index < rs.lastPointPassed)
                    {
                        isNextPoint = true;
                    }

                    if (i == m_manager.playerIndex)
                    {
                        if (m_isWrongWay)
                        {
                            if (wp.index < rs.lastPointPassed)
                            {
                                m_isWrongWay = false;
                            }
                        }
                        else
                        {
                            if (wp.index > rs.lastPointPassed + 15)
                            {
                                m_isWrongWay = true;
                                cGlobal.m_showMessageType = 7;
                            }
                        }
                    }
                }

                if (isNextPoint)
                {
                    // numWayPointsPassed rises by one per frame in which the nearest point moves
                    // ahead, however many indices it skipped.
                    rs.lastPointPassed = wp.index;
                    rs.numWayPointsPassed++;
                }

                m_manager.setRacerStats(i, rs);
            }
        }
    }

    private void renderGUI()
    {
        // Shows the tracked vehicle, which may differ from the player; once that racer has done
        // all laps the labels stop updating.
        int playerIndex = m_manager.getTrakingVehicalIndex();
        cRacerStats rs = m_manager.getRacerStats(playerIndex);

        int numLaps = m_manager.numLaps;

        if (rs.currentLap >= numLaps)
        {
            return;
        }

        int numRacers = m_manager.getNumActiveRacers();
        int place = m_manager.findRacePosition(playerIndex);

        // Place is capped at the number of active racers.
        if (place > m_manager.getNumActiveRacers()) 
        {
            place = m_manager.getNumActiveRacers();
        }

        cTimeCounter lapTimer = rs.getLapTime(rs.currentLap);
        cTimeCounter raceTimer = m_manager.getRaceTime();

        m_placeLabel.text = place + " / " + numRacers;
        m_lapLabel.text = "" + (rs.currentLap + 1);

		// In survive-timer mode only the lap number is shown, without " / numLaps".
		if(cGlobal.raceStartData.m_surviveTimer <= 0)
		{
        	m_lapLabel.text += " / " + numLaps;
		}

        m_raceTimeLabel.text = raceTimer.getTimePassedString();
        m_lapTimeLabel.text = lapTimer.getTimePassedString();

        // Speed is the velocity magnitude times 3.4, and the needle turns -2 degrees per unit: 10
        // gives 34, which gives -68 degrees.
        float speed = rs.vehical.rigidbody.velocity.magnitude * 2.0f * 1.7f; 
        m_speedArrow.eulerAngles = new Vector3(0, 0, -speed * 2.0f);
    }
}
