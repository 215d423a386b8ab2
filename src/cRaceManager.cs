using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

// ==================================
//
// Race manager core class
//
// ==================================
public class cRaceManager : MonoBehaviour 
{
	//all racers, like bots and player
	private cRacerStats[] m_racers;
	/// <summary>
	/// Racers still in the race; survival mode decrements it as cars are eliminated.
	/// </summary>
	private int m_numActiveRacers;
	//player vehical index
	private int m_playerIndex;
	//current parsing vehical
	private int m_trakingIndex;
	private int m_numLaps;	
	//bonus money
	private int m_bonusMoney;
	private int m_checkPointsActivated;

	//survive mode: every X sec someone is eliminated from race
	private cTimeCounter m_surviveTimer;

	//current race time
	private cTimeCounter m_raceTime;

	//main camera to track vehical
	private Transform m_camera;

	//track data (wayp points)
	private cTrackData m_trackData;

	/// <summary>
	/// Race phase: -1 before start, 0 countdown, 1 racing, 2 level completed. Each phase is
	/// advanced by setNextMode.
	/// </summary>
	private int m_mode;

	private cGlobal m_globalState;

	//recalculate random vehicals places every 5 seconds
	private float m_timeToCheckPlaces;

	// Use this for initialization
	private void Start ()
	{
	}
	
	public void letsStartRace()
	{
		// Starts at -1 so the setNextMode call below moves to phase 0.
		m_mode = -1;
		m_raceTime = new cTimeCounter(0);

		m_numActiveRacers = m_racers.Length;
		//letsgo
		setNextMode();
	}

	//countdown, race, level completed, etc...
	public void setNextMode()
	{
		// Each call advances exactly one phase; calls after phase 2 change nothing.
		++m_mode;

		if (m_mode == 0)
		{
			cGlobal global = getGlobalState();
			GameObject gui = global.changeGUI(global.m_uiGame);
			IRaceMode mode = gui.GetComponent<IRaceMode>();
			mode.setRaceManager(this);

			var properties = new Dictionary<string, object>();
			properties.Add("levelIndex", "level" + cGlobal.raceStartData.m_levelIndex);

			UnityAnalytics.CustomEvent("levelStart", properties);
			Debug.Log("Send Custom Event 'levelStart' " + "level" + cGlobal.raceStartData.m_levelIndex);
		}
		else if (m_mode == 1)
		{
			//here we change 
			for (int i = 0; i < m_racers.Length; ++i)
			{
				// Assumes every slot was filled by initRacerStats; a null entry fails here.
				GameObject racer = m_racers[i].vehical;
				IVehicalCtrl ctrl = null;
				cVehicalCore core = racer.GetComponent<cVehicalCore>();

				if (i == m_playerIndex)
				{
					//make vehical player controlled
					cPlayerVehicalCtrl playerCtrl = racer.AddComponent<cPlayerVehicalCtrl>();
					ctrl = playerCtrl;
					//get vehical core to change controlling!

					core.m_isHumanCtrl = true;
					playerCtrl.m_steerUp = core.m_steerUpAccPlayer;
					playerCtrl.m_steerDown = core.m_steerDownAccPlayer;
				}
				else
				{
					//make vehical AI controlled
					core.m_isHumanCtrl = false;
					ctrl = racer.AddComponent<cAIVehicalCtrl>();
				}

				ctrl.m_vehical = racer;
				ctrl.m_trackData = m_trackData;
			}

			//in this mode we currently in
			m_surviveTimer = new cTimeCounter(cGlobal.raceStartData.m_surviveTimer);
		}
		else if (m_mode == 2)
		{
			//player complited the race
			//level completed
			Debug.Log("LEVEL DONE!");

			cGlobal global = getGlobalState();
			GameObject gui = global.changeGUI(global.m_uiLevelDone);
			cModeRaceComplited mode = gui.GetComponent<cModeRaceComplited>();
			mode.setRaceManager(this);

			int place = findRacePosition(m_playerIndex);
			// In survival mode the place is the count of cars still running when the race ended.
			if (cGlobal.raceStartData.m_surviveTimer > 0)
			{
				place = m_numActiveRacers;	//if survive mode we assign like last
			}

			//if there are check points then we did not received all money in this mode
			if (cGlobal.raceStartData.m_numCheckPoints > 0 &&
			    cGlobal.raceStartData.m_numCheckPoints != m_checkPointsActivated)
			{
				// Missing checkpoints costs one place, e.g. 2nd place becomes 3rd.
				place++;
			}

			//calculate reward for this race
			int[] reward = cGlobal.raceStartData.m_reward;
			// Pads a reward table shorter than four entries with defaults; this table is built but
			// not used by calculateReward below.
			if (reward.Length < 4)
			{
				reward = new int[4];
				for (int i = 0; i < 4; ++i)
				{
					if (i < cGlobal.raceStartData.m_reward.Length)
					{
						reward[i] = cGlobal.raceStartData.m_reward[i];
					}
					else
					{
						//require 4 items	
						reward[i] = cConstants.c_defaultRewards[i];	//this is default
					}
				}
			}

			//correct place
			int clampedPlace = place;
			// Reward uses places 1 to 4; the unclamped place is still shown and stored, e.g. 100
			// before the first finish-line crossing.
			if (clampedPlace > 4)	//max 4 pos for reward
			{
				clampedPlace = 4;
			}
			else if (clampedPlace <= 0)
			{
				clampedPlace = 1;	//min 1st place reward
			}
			int summaryReward = calculateReward(cGlobal.raceStartData.m_levelIndex, clampedPlace);
			summaryReward += m_bonusMoney;
						
			mode.setPlace(place);
			mode.setRaceTime(m_raceTime.getTimePassedString());
			//only player time by convention
			mode.setBestLapTime(m_racers[m_playerIndex].getBestLapTime().getTimePassedString());
			mode.setLastLapTime(m_racers[m_playerIndex].getLastLapTime().getTimePassedString());
			mode.setReward(summaryReward);

			//apply cash to profile
			cProfileManager profileMgr = new cProfileManager();
			cProfile currentProfile = profileMgr.getCurrentProfile();
			// Cash is added and the level is opened before save, so both persist together.
			currentProfile.setCash(currentProfile.getCash() + summaryReward);
			//update profile with new level data
			currentProfile.openLevel(cGlobal.raceStartData.m_levelIndex, place);

			profileMgr.save();

			//make player again vehical
			GameObject playerCar = m_racers[m_playerIndex].vehical;
			//remove player ctrl and placee AI control of this car
			Radical.RemoveComponent(playerCar, typeof(cPlayerVehicalCtrl));
			// The player's car is left for AI to drive on after the finish.
			IVehicalCtrl ctrl = playerCar.AddComponent<cAIVehicalCtrl>();
			ctrl.m_vehical = playerCar;
			ctrl.m_trackData = m_trackData;

			//unlock cursor
			cGlobal.showCursor(true);

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("levelIndex", "level" + cGlobal.raceStartData.m_levelIndex);
			if (place >= 1 && place <= 3)
			{
				data.Add("win", true);
			}
			else 
			{
				data.Add("win", false);
			}
			
			//send levelDone event
			UnityAnalytics.CustomEvent("levelDone", data);
			Debug.Log("Send Custom Event 'levelDone' " + "level" + cGlobal.raceStartData.m_levelIndex);

			Debug.Log("PLACE: " + place);
		}
	}

	private cGlobal getGlobalState()
	{
		if (!m_globalState)
		{
			GameObject globalObj = GameObject.Find("GlobalState");
			m_globalState = globalObj.GetComponent<cGlobal>();
		}
		return m_globalState;
	}

	private void Update ()
	{
		//first update race time
		if (m_mode > 0)
		{
			// Race time only counts once the race itself is on, not during the countdown.
			m_raceTime.update(Time.deltaTime);

			//move camera to player ctrl object
			updateCamera();

			if (cGlobal.m_resetPlayerDelay > 0)
			{
				cGlobal.m_resetPlayerDelay -= Time.deltaTime;
				// After the delay set by the reset trigger, the player car is reset once and the
				// pending reset cleared.
				if (cGlobal.m_resetPlayerDelay <= 0)
				{
					cGlobal.m_resetObject.resetVehical();
					cGlobal.m_resetObject = null;
					cGlobal.m_resetPlayerDelay = 0; //reset
				}
			}

			//race_complited
			if (cGlobal.m_endTimeModeDelay > 0)
			{
				cGlobal.m_endTimeModeDelay -= Time.deltaTime;
				if (cGlobal.m_endTimeModeDelay <= 0)
				{
					cGlobal.m_endTimeModeDelay = 0;
					setNextMode();
				}
			}

			m_timeToCheckPlaces += Time.deltaTime;
			//update ai speed
			if (m_timeToCheckPlaces >= 5f)
			{
				m_timeToCheckPlaces = 0;
				int playerPlace = findRacePosition(m_playerIndex);
				for (int i = 0; i < m_racers.Length; ++i)
				{
					if (i == m_playerIndex)
					{
						continue;
					}
					
					int place = findRacePosition(i);
					
					//NOTE: if vehical position is after player point it means we must brake
					//correct engine speed
					float velCorrection = cConstants.c_engineCorrectionFoward;	//рандомим скорость быстрее игрока, как в GTI
					if (place >= playerPlace)
					{
						//отстающие ускоряем немного
						velCorrection = cConstants.c_engineCorrectionBackward;
					}
					
					cVehicalCore core = m_racers[i].vehical.GetComponent<cVehicalCore>();
					if (core)
					{
						core.setEngineCorrectionCoeff(velCorrection);
					}
					
					cAIVehicalCtrl ctrl = m_racers[i].vehical.GetComponent<cAIVehicalCtrl>();
					if (ctrl)
					{
						ctrl.m_playerPlace = playerPlace;
						ctrl.m_myPlace = place;
					}
				}
			}

			//handle survive timer
			if (cGlobal.raceStartData.m_surviveTimer > 0)
			{
				// Counts down; cTimeCounter clamps at zero, so exactly zero means the interval
				// expired.
				m_surviveTimer.update(-Time.deltaTime);
				if (m_surviveTimer.getTimePassedNumber() == 0)
				{
					m_surviveTimer = new cTimeCounter(cGlobal.raceStartData.m_surviveTimer);

					//find last place and remove vehical from race (set it like inactive - will respawn later)
					int lastIndex = findLastRacerIndex();
					//if this vehical player controlled - then make it NOT controlled
					if (lastIndex != m_trakingIndex)
					{	
						m_racers[lastIndex].active = false;
						m_racers[lastIndex].vehical.SetActive(false);
					}
					else
					{
						Radical.RemoveComponent(m_racers[lastIndex].vehical, typeof(cPlayerVehicalCtrl));
					}
					
					--m_numActiveRacers;
					// The race ends when one car remains or when the tracked car was the one
					// eliminated.
					if (m_numActiveRacers == 1 || lastIndex == m_trakingIndex)
					{
						if (lastIndex == m_trakingIndex)
						{
							// The eliminated tracked car is counted back so its place is the count
							// of cars still running.
							++m_numActiveRacers;
						}

						//end of race - only one vehical remains!
						cGlobal.m_showMessageType = 6;
						cGlobal.m_endTimeModeDelay = 2f;
					}
					else
					{
						//show race vehical out message
						cGlobal.m_showMessageType = 5;
					}
				}
			}
		}
	}
	
	private void updateCamera()
	{
		Camera cam = m_camera.gameObject.GetComponent<Camera>();
		if (!cam)
		{
			return;
		}
		
		GameObject traked = m_racers[m_trakingIndex].vehical;
		float speed = traked.rigidbody.velocity.magnitude;
		// Maps speed to field of view: 0 gives 90 and 20 units/s gives 100; faster speeds go past
		// 100 with no clamp.
		float velCoeff = speed / cConstants.c_speedForMaxFOV;
		cam.fov = cConstants.c_minFOV + velCoeff * (cConstants.c_maxFOV - cConstants.c_minFOV);
	}

	public int playerIndex
	{
		get { return m_playerIndex; }
		set { m_playerIndex = value; }
	}

	public int numLaps
	{
		get { return m_numLaps; }
		set { m_numLaps = value; }
	}
	
	public void createRacersStatsArray(int numRacers)
	{
		m_racers = new cRacerStats[numRacers];
	}
	
	public void initRacerStats(GameObject vehical, int index)
	{
		// The lap count must be set before this call, since each racer gets one lap timer per lap.
		m_racers[index] = new cRacerStats(vehical, m_numLaps);
	}
	
	public cRacerStats getRacerStats(int index)
	{
		if (index >= 0 && index < m_racers.Length)
		{
			return m_racers[index];
		}
		else
		{
			return null;
		}
	}

	public void setRacerStats(int index, cRacerStats stats)
	{
		m_racers[index] = stats;
	}
	
	public int getNumRacers()
	{
		return m_racers.Length;
	}

	public void setCamera(Transform camera)
	{
		m_camera = camera;
	}

	public void cameraFollowVehical(int index)
	{
		m_trakingIndex = index;
		if (!m_camera)
		{
			return;
		}

		SmoothFollow follow = m_camera.GetComponent<SmoothFollow>();
		if (!follow)
		{
			return;
		}

		GameObject traked = m_racers[m_trakingIndex].vehical;
		Transform cameraPivot = traked.transform.FindChild("CameraPivot");
		if (!cameraPivot)
		{
			cameraPivot = traked.transform;
		}

		follow.target = cameraPivot;
	}

	public int getTrakingVehicalIndex()
	{
		return m_trakingIndex;
	}

	public cTimeCounter getRaceTime()
	{
		return m_raceTime;
	}

	public cTrackData trackData
	{
		get { return m_trackData; }
		set { m_trackData = value; }
	}

	public void onCrossFinishLine(GameObject vehical)
	{
		//reset way points counter and upgrade lap counter
		for (int i = 0; i < m_racers.Length; ++i)
		{
			cRacerStats stats = m_racers[i];
			if (stats.vehical == vehical)
			{
				//check if vehical really did all the loop for this lap
				float percent = (float) stats.numWayPointsPassed / m_trackData.getNumWayPoints();
				// A lap counts only when more than 80% of the way points were passed since the
				// last crossing; with 10 points that means at least 9.
				if (percent > 0.8f)	//8to10 points hit for loop - is minimum, ok
				{
					stats.currentLap++;	//upgrade lap
					cGlobal.m_showMessageType = 4;
				}

				// Resets the last passed point to just outside the range in the driving direction,
				// so the first way point of the new lap counts as progress.
				if (m_trackData.m_trackDirection < 0)
				{
					stats.lastPointPassed = m_trackData.getNumWayPoints();
				}
				else
				{
					stats.lastPointPassed = -1;
				}

				stats.numWayPointsPassed = 0;
				stats.crossFinishLineAtLeastOneTime = true;
				m_racers[i] = stats;
				
				break;
			}
		}
	}

	//find race position
	public int findRacePosition(int racerIndex)
	{
		// The tracked car is placed 100 until it first crosses the finish line.
		if (racerIndex == m_trakingIndex &&
		    !m_racers[racerIndex].crossFinishLineAtLeastOneTime)
		{
			return 100;
		}

		// Place is 1 plus the number of racers on a higher lap, or on the same lap further along
		// by way point in the track direction. Equal progress shares a place.
		int place = 1;
		for (int i = 0; i < m_racers.Length; ++i)
		{
			if (i == racerIndex)
			{
				continue;
			}
			
			int otherLap = m_racers[i].currentLap;
			int racerLap = m_racers[racerIndex].currentLap;
			if (racerLap > otherLap)
			{
				continue;
			}
			else if (racerLap < otherLap)
			{
				++place;
				continue;
			}
			else
			{
				//same place - compare way points
				//get surrent vehical wayp Index
				int otherWayPoint = m_racers[i].lastPointPassed;
				int racerWayPoint = m_racers[racerIndex].lastPointPassed;

				if (m_trackData.m_trackDirection > 0 && otherWayPoint > racerWayPoint)
				{
					++place;
				}
				else if (m_trackData.m_trackDirection < 0 && otherWayPoint < racerWayPoint)
				{
					++place;
				}
			}
		}

		return place;
	}

	public int findLastRacerIndex()
	{
		// Ties keep the lower index; if no racer is active, 0 is returned.
		int res = 0;
		int lastPlace = 0;
		for (int i = 0; i < m_racers.Length; ++i)
		{
			if (!m_racers[i].active)
			{
				continue;
			}

			int place = findRacePosition(i);
			if (place > lastPlace)
			{
				lastPlace = place;
				res = i;
			}
		}
		return res;
	}

	public int bonusMoney
	{
		get { return m_bonusMoney; }
		set { m_bonusMoney = value; }
	}

	public int checkPointsActivated
	{
		get { return m_checkPointsActivated; }
		set { m_checkPointsActivated = value; }
	}

	public string getSurviveTimeAsString()
	{
		return m_surviveTimer.getTimePassedString();
	}

	public int getNumActiveRacers()
	{
		return m_numActiveRacers;
	}

	/// <summary>
	/// Base reward by level band: 2650 up to 4, then 3100, 4200, 5300, 7400, 10500 up to 30; levels
	/// above 30 also get 2650.
	/// </summary>
	private int calculateReward(int level, int place)
	{
		//Reward calculation based on level and place
		float numRewardInLevel = 2650;
		if (level > 4 && level <= 10)
		{
			numRewardInLevel = 3100;
		}
		else if (level > 10 && level <= 16)
		{
			numRewardInLevel = 4200;
		}
		else if (level > 16 && level <= 22)
		{
			numRewardInLevel = 5300;
		}
		else if (level > 22 && level <= 27)
		{
			numRewardInLevel = 7400;
		}
		else if (level > 27 && level <= 30)
		{
			numRewardInLevel = 10500;
		}

		//univesal rule
		if (place == 2)
		{
			numRewardInLevel *= 0.8f;
		}
		else if (place == 3)
		{
			numRewardInLevel *= 0.6f;
		}
		else if (place > 3)
		{
			numRewardInLevel *= 0.2f;
		}

		Debug.Log("------------------------ REWARD FOR LEVEL " + level + " place " + place + " = " + (int)numRewardInLevel);
		return (int)numRewardInLevel;
	}
}
