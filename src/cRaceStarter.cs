/*
 * Sets up a race when its object starts. It adds a cRaceManager to the same GameObject, reads
 * cGlobal.raceStartData, and spawns one vehicle per start point up to the racer count, tinting
 * each, upgrading the player's car from the current profile and registering it with the manager.
 * Then it wires up the camera, finish trigger and track data, starts the race and looping music,
 * and removes itself. Lap count and player index go to the manager before its stats array is
 * filled, because each cRacerStats sizes its lap timers from the lap count.
 */
using UnityEngine;
using System;
using UnityEngine.Cloud.Analytics;

// ==================================
//
// Race starter class. Creates race manager  
// and other core objects
//
// ==================================
public class cRaceStarter : MonoBehaviour 
{
	public TextAsset m_trackDataFile;
	/// <summary>
	/// Passed to cTrackData, which adds it to waypoint indices to step along the track, so its sign
	/// picks the driving direction.
	/// </summary>
	public int m_trackDirection;
	public Transform m_finishObject;
	/// <summary>
	/// One spawn point per racer slot; every entry is destroyed during Start, whether or not a car
	/// spawned on it.
	/// </summary>
	public Transform[] m_startObjects;
	public Transform m_cameraObject;

	// Use this for initialization
	private void Start ()
	{
		Debug.Log("Start!");
		
		//first add manager
		cRaceManager raceMgr = gameObject.AddComponent<cRaceManager>();
		name = "RaceManager";
		
		if (!m_cameraObject)
		{
			m_cameraObject = GameObject.Find("GameCamera").transform;
		}


		//begin start...
		cRaceStartData startData = cGlobal.raceStartData;
		// Survive mode always runs ten laps, which also sizes every racer's lap timers.
		if (startData.m_surviveTimer > 0)
		{
			startData.m_numLaps = 10;
		}

		// Copied into static cConstants, where the manager reads them every five seconds to set
		// each AI car's engine correction by its place relative to the player.
		cConstants.c_engineCorrectionFoward = startData.engineCorrFoward;
		cConstants.c_engineCorrectionBackward = startData.engineCorrBackward;

		int racersCount = startData.m_racersNames.Length;
		int playerIndex = startData.m_playerIndex;
		int numLaps = startData.m_numLaps;
		raceMgr.playerIndex = playerIndex;
		raceMgr.numLaps = numLaps;
		raceMgr.createRacersStatsArray(racersCount);

		// Start points past the racer count spawn nothing and are only destroyed at the end of the
		// loop.
		for (int i = 0; i < m_startObjects.Length; i++)
		{
			Transform spawnObject = m_startObjects[i];

			if (i < racersCount)
			{
				string vehicalName = startData.m_racersNames[i];

				//Access data from XML vehicles description file
				//now create vehical
				TextAsset vehicalsDataFile = Resources.Load(cGlobal.getVehicalsDescriptionFilename()) as TextAsset;
				GameObject vehicalPrefab = cGlobal.createVehicalEntityFromXMLDescription(vehicalsDataFile.text, vehicalName);

				// With no prefab the error is logged, that stats slot stays unset, and the start
				// point is destroyed at the end of the loop.
				if (vehicalPrefab)
				{
					GameObject vehical = Instantiate(vehicalPrefab) as GameObject;
					vehical.name = "Car" + i + "_" + vehicalName;
					Vector3 spawnPos = spawnObject.position;
					spawnPos.y += 10;
					Quaternion spawnRot = spawnObject.rotation;
					// The start point is removed at once and the reference is cleared, so the
					// check at the end of the loop does not destroy it a second time.
					DestroyImmediate(spawnObject.gameObject);
					spawnObject = null;

					//get correct spawn point relatively to terrain
					//if we will place vehical inside terrain - then it will start upside down
					//so shift start position
				
					RaycastHit hit;
					// Raised 10 units and cast down up to 1000, the car lands on the first surface
					// below its start point; with no hit it stays 10 units above it.
					if (Physics.Raycast(spawnPos, - Vector3.up, out hit, 1000))
					{
						spawnPos = hit.point;
						Debug.Log("Touched object " + hit.transform.gameObject.name + " layer is " + hit.transform.gameObject.layer);
					}

					vehical.transform.position = spawnPos;
					vehical.transform.rotation = spawnRot;

					//set car body color
					cSubobjectFinder finder = new cSubobjectFinder();
					GameObject carBodyObj = finder.find(vehical, "carBody");
					//set random HSV mod 0..1
					float hsv = UnityEngine.Random.Range(0f, 1f);
					Color tintColor = new Color(
						UnityEngine.Random.Range(0f, 1f),
						UnityEngine.Random.Range(0f, 1f),
						UnityEngine.Random.Range(0f, 1f),
						1f);

					// The player car gets the name that cResetTrigger checks for, and the colour
					// from cGlobal instead of the random tint.
					if (i == playerIndex)
					{
						vehical.name = "player";
						//custom color
						tintColor = cGlobal.getCarBodyColor();
					}

					if (carBodyObj)
					{
						Material mtl = carBodyObj.renderer.materials[0];
						mtl.SetColor("_Color", tintColor);
						mtl.SetColor("_HighlightColor", tintColor);
					}

					//upgrading vehicals
					if (i == playerIndex)
					{
						cProfileManager profileMgr = new cProfileManager();
						cProfile currentProfile = profileMgr.getCurrentProfile();
						int[] upgrades = currentProfile.getUpgrades(vehicalName);

						cVehicalCore core = vehical.GetComponent<cVehicalCore>();

						string strUpg = "Car '" + vehicalName + "' upgrades: ";
						// Four upgrade slots, each value indexing its own table: slot 0 adds to
						// max speed, 1 to engine power, 2 to the human control coefficient, and 3
						// is only logged; e.g. a slot 0 value of 2 adds c_upgradeMaxSpeed[2] to
						// m_maxSpeed.
						for (int u = 0; u < 4; u++)
						{
							strUpg += upgrades[u] + "(";
							if (u == 0)
							{
								strUpg += cConstants.c_upgradeMaxSpeed[upgrades[u]];
								core.m_maxSpeed += cConstants.c_upgradeMaxSpeed[upgrades[u]]; 
							}
							else if (u == 1)
							{
								strUpg += cConstants.c_upgradeAcc[upgrades[u]];
								core.m_enginePower += cConstants.c_upgradeAcc[upgrades[u]];
							}
							else if (u == 2)
							{
								strUpg += cConstants.c_upgradeControl[upgrades[u]];
								core.m_controlsCoeffHuman += cConstants.c_upgradeControl[upgrades[u]];
							}
							else if (u == 3)
							{
								//nitro not implemented!!!
								strUpg += cConstants.c_upgradeNitro[upgrades[u]];
							}
							strUpg += ") ";
						}							
						Debug.Log(strUpg);
					}

					raceMgr.initRacerStats(vehical, i);
				}
				else
				{
					Debug.LogError("Erros with vehical '" + vehicalName + "'");
				}
			}

			if (spawnObject)
			{
				Destroy(spawnObject.gameObject);
			}
		}

		//setup camera
		raceMgr.setCamera(m_cameraObject);
		// A player index outside 0..racersCount-1 makes the camera follow racer 0.
		int cameraTargetIndex = playerIndex;
		if (cameraTargetIndex < 0 || cameraTargetIndex > racersCount - 1)
		{
			cameraTargetIndex = 0;
		}
		raceMgr.cameraFollowVehical(cameraTargetIndex);

		//setup finish check point
		cFinishTrigger trigger = m_finishObject.gameObject.AddComponent<cFinishTrigger>();
		trigger.setRaceManager(raceMgr);
	
		//setup track data
		cTrackData trackData = new cTrackData(m_trackDataFile, m_trackDirection);
		// The waypoint nearest the finish object becomes index 0 in the track data.
		trackData.finishPointShift = trackData.getNearestWayPoint(m_finishObject.position).index;
		raceMgr.trackData = trackData;

		//letsgo!
		raceMgr.letsStartRace();

		//music
		GameObject musicObj = new GameObject();
		musicObj.name = "MusicSource";
		AudioSource musicSource = musicObj.AddComponent<AudioSource>();
		System.Random rnd = new System.Random();
		// Next(1, 4) returns 1 to 3, so one of three numbered tracks is picked.
		string soundFile = "RaceGame/ExtremeRacersSoundtracks/music0" + rnd.Next(1, 4);
		musicSource.clip = Resources.Load(soundFile) as AudioClip;
		musicSource.loop = true;
		musicSource.Play();

		//destroy this starter script
		Destroy(this);
	}

	/// <summary>
	/// Depth-first search by name: each child is compared before its own children are searched, the
	/// first match wins, and null comes back when nothing matches.
	/// </summary>
	private Transform findSubObject(GameObject obj, string nm)
	{
		Transform res = null;

		foreach(Transform child in obj.transform)
		{
			if (child.name == nm)
			{
				return child;
			}
			res = this.findSubObject(child.gameObject, nm);
			if (res)
			{
				return res;
			}
		}

		return res;
	}


}
