/*
 * Builds in code what the game expects the engine to load. boot() resets cEngine and registers the
 * race scenes as builder lambdas, so a scene's objects are made only when cEngine runs its lambda.
 * It also registers the car prefab and the music clips as resources. It then creates "GlobalState"
 * and gives cGlobal one prefab per screen. Every prefab made through screen() is remembered, and
 * describe() later looks for its "(Clone)" copy in the scene. The helpers node, hidden, label,
 * sprite, button, message and box each make one child object, so every build method reads as that
 * screen's layout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: builds the boot scene, the race scenes and the prefabs in
/// code, as the engine would load them, and describes the screens that are shown.
/// </summary>
public static class cExampleHost
{
	/// <summary>
	/// Scene names registered in boot and handed to cSelectTrack. Index i pairs with the sprite
	/// name at the same index in buildSelectTrack.
	/// </summary>
	public static string[] m_trackNames = { "Track01", "Track02" };
	/// <summary>
	/// Screen prefabs in the order screen() made them, which is also the order describe() prints
	/// them in.
	/// </summary>
	private static List<GameObject> m_screens = new List<GameObject>();

	/// <summary>
	/// Starts a clean engine with the boot scene: "GlobalState" with cGlobal and the screens.
	/// </summary>
	public static cGlobal boot()
	{
		// The reset comes first so that objects and registrations from an earlier boot are gone
		// before new ones are made. m_screens is cleared with them because it holds the old
		// prefabs.
		cEngine.reset();
		m_screens.Clear();

		cEngine.registerScene("MainScene", () => {});
		// Track02 runs the other way (direction -1), is a night track and has no extras. Its
		// heading of 180 puts its start grid on the +z side of its finish.
		cEngine.registerScene("Track01", () => buildRace("track01", 1, false, new Vector3(40, 1, -60), 0, true));
		cEngine.registerScene("Track02", () => buildRace("track02", -1, true, new Vector3(60, 1, 0), 180, false));
		// The resource key is the vehicles data path plus the same name the prefab itself carries.
		cEngine.registerResource(cGlobal.getVehicalsDataPath() + "playerSport01", buildCar());
		for (int i = 1; i <= 3; i++)
		{
			// Registers music01 to music03. The name is built as "music0" plus the index, so it
			// only reads right for indices below 10.
			cEngine.registerResource("RaceGame/ExtremeRacersSoundtracks/music0" + i, new AudioClip());
		}

		GameObject globalObj = new GameObject("GlobalState");
		cGlobal global = globalObj.AddComponent<cGlobal>();
		globalObj.AddComponent<cUnityAnalyticsIntegration>();
		// Screens made by screen() alone are empty prefabs. When shown, they print only their
		// bracketed name.
		global.m_uiLogo = screen("UILogo");
		global.m_uiMainMenu = buildMainMenu();
		global.m_uiSelectCar = screen("UISelectCar");
		global.m_uiGame = buildGame();
		global.m_uiLevelDone = buildLevelDone();
		global.m_uiChampionship = screen("UIChampionship");
		global.m_uiSelectTrack = buildSelectTrack();
		global.m_uiLoading = buildLoading();
		global.m_uiChangeProfile = screen("UIChangeProfile");
		global.m_uiPause = buildPause();
		return global;
	}

	// One line a shown screen: its name, then its active labels and sprites.
	public static string describe()
	{
		// Find returns only active objects in the scene, so screens that are hidden, destroyed or
		// never shown give no line. For example, a shown pause screen prints "[UIPause]
		// Paused='Pause'": its buttons carry no label or sprite and so add nothing.
		string text = string.Empty;
		foreach (GameObject prefab in m_screens)
		{
			GameObject shown = GameObject.Find(prefab.name + "(Clone)");
			if (shown)
			{
				text += "[" + prefab.name + "]" + describeWidgets(shown.transform) + "\n";
			}
		}
		return text;
	}

	private static string describeWidgets(Transform t)
	{
		// Walks depth-first, parent before children, so entries follow the order of the hierarchy.
		// An inactive child is skipped with its whole subtree, and a disabled label or sprite is
		// left out. A node holding both gives both entries, and an empty label prints as Name=''.
		string text = string.Empty;
		UILabel label = t.GetComponent<UILabel>();
		UISprite sprite = t.GetComponent<UISprite>();
		if (label && label.enabled)
		{
			text += " " + t.name + "='" + label.text + "'";
		}
		if (sprite && sprite.enabled)
		{
			text += " " + t.name + ":" + sprite.spriteName;
		}
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf)
			{
				text += describeWidgets(child);
			}
		}
		return text;
	}

	private static GameObject node(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		// With a null parent the object stays at the root. The position is set after parenting, so
		// x, y and z are always relative to the parent.
		GameObject go = new GameObject(name);
		if (parent)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	private static GameObject hidden(GameObject go)
	{
		// Returns the same object so that calls can be chained. The template stays invisible to
		// describe until something activates it or a copy of it.
		go.SetActive(false);
		return go;
	}

	private static UILabel label(string name, GameObject parent, string text = "")
	{
		UILabel l = node(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	private static UISprite sprite(string name, GameObject parent, string spriteName = "")
	{
		UISprite s = node(name, parent).AddComponent<UISprite>();
		s.spriteName = spriteName;
		return s;
	}

	// An NGUI button: a click sends its function to the screen with the button's name as value.
	private static void button(string name, GameObject target, string functionName)
	{
		// The button is a child of its target screen and is found by its own name by the "click"
		// command. Names such as Continue and MainMenu repeat across screens, so with two of them
		// shown, whichever Find meets first gets the click.
		cButtonTestNGUI b = node(name, target).AddComponent<cButtonTestNGUI>();
		b.m_target = target;
		b.m_functionName = functionName;
		b.m_value = name;
	}

	// A pop-up template: shown by copying it, gone two seconds later.
	private static GameObject message(string name, GameObject parent, string text)
	{
		// The label is the root of the template, so hiding it hides the text and the
		// TimedObjectDestructor travels with it.
		GameObject mes = hidden(label(name, parent, text).gameObject);
		mes.AddComponent<TimedObjectDestructor>().timeOut = 2;
		return mes;
	}

	private static GameObject screen(string name)
	{
		// Only the prefab made here is stored. describe() never looks at it directly, only at a
		// scene object named after it with "(Clone)".
		GameObject go = cEngine.makePrefab(new GameObject(name));
		m_screens.Add(go);
		return go;
	}

	private static GameObject buildMainMenu()
	{
		GameObject ui = screen("UIMainMenu");
		ui.AddComponent<cMainMenuTestNGUI>();
		// Both buttons call the same onButtonClick, and each passes its own name as the value, so
		// one handler can tell save from load.
		button("saveButton", ui, "onButtonClick");
		button("loadButton", ui, "onButtonClick");
		return ui;
	}

	private static GameObject buildSelectTrack()
	{
		GameObject ui = screen("UISelectTrack");
		cSelectTrack select = ui.AddComponent<cSelectTrack>();
		select.m_trackSprite = sprite("TrackSprite", ui);
		// Index 0 pairs scr_track01 with Track01, and index 1 pairs scr_track02 with Track02.
		select.m_trackSpriteNames = new string[] { "scr_track01", "scr_track02" };
		select.m_trackNames = m_trackNames;
		button("Prev", ui, "onPrevTrack");
		button("Next", ui, "onNextTrack");
		button("Back", ui, "onBack");
		button("Continue", ui, "onContinue");
		return ui;
	}

	private static GameObject buildLoading()
	{
		GameObject ui = screen("UILoading");
		cUILoading loading = ui.AddComponent<cUILoading>();
		loading.m_sprite = sprite("TrackSprite", ui);
		// All four mode icons start hidden, so a fresh loading screen prints only the TrackSprite
		// entry.
		loading.m_modeClassicIcon = hidden(sprite("ModeClassic", ui, "icon_classic").gameObject);
		loading.m_modeDuelIcon = hidden(sprite("ModeDuel", ui, "icon_duel").gameObject);
		loading.m_modeCheckPointsIcon = hidden(sprite("ModeCheckPoints", ui, "icon_checkpoints").gameObject);
		loading.m_modeTimeIcon = hidden(sprite("ModeTime", ui, "icon_time").gameObject);
		return ui;
	}

	private static GameObject buildGame()
	{
		GameObject ui = screen("UIGame");
		cModeRace race = ui.AddComponent<cModeRace>();
		race.m_placeLabel = label("Place", ui);
		race.m_lapLabel = label("Lap", ui);
		race.m_raceTimeLabel = label("RaceTime", ui);
		race.m_lapTimeLabel = label("LapTime", ui);
		// The checkpoint counter and the survive timer are labels under hidden nodes. They stay
		// out of describe until their parent node is activated, even though the labels themselves
		// are active.
		race.m_checkPointObject = hidden(node("CheckPoints", ui));
		race.m_checkpointLabel = label("CheckPointsLeft", race.m_checkPointObject);
		race.m_surviveTimerObject = hidden(node("SurviveTimer", ui));
		race.m_surviveTimer = label("SurviveTime", race.m_surviveTimerObject);
		// A bare transform with no label or sprite, so it never shows in describe.
		race.m_speedArrow = node("SpeedArrow", ui).transform;
		race.m_count = new GameObject[4];
		// The index equals the count shown: 0 is "GO!" and 1 to 3 are the digits. Each template
		// carries a one-second destructor.
		string[] counts = { "GO!", "1", "2", "3" };
		for (int i = 0; i < 4; i++)
		{
			race.m_count[i] = hidden(label("Count" + i, ui, counts[i]).gameObject);
			race.m_count[i].AddComponent<TimedObjectDestructor>().timeOut = 1;
		}
		race.m_mesResetCar = hidden(label("MesResetCar", ui, "Press R to reset the car").gameObject);
		race.m_firstTimeHelp = hidden(label("FirstTimeHelp", ui, "Arrows drive, R resets, P pauses. Press any key").gameObject);
		GameObject messages = node("Messages", ui);
		race.m_moneyUpMes = message("MesMoneyUp", messages, "+$");
		race.m_checkPointMes = message("MesCheckPoint", messages, "Checkpoint!");
		race.m_outMes = message("MesOut", messages, "Out of the track");
		race.m_mesWrongWay = message("MesWrongWay", messages, "Wrong way");
		race.m_raceEndInTimeMode = message("MesTimeModeEnd", messages, "Time is up");
		race.m_lapCountLabel = new GameObject[4];
		// Lap message 0 reads "Lap 2" and message 3 reads "Final lap", so the index is the lap
		// number minus 2 up to the last one.
		string[] laps = { "Lap 2", "Lap 3", "Lap 4", "Final lap" };
		for (int i = 0; i < 4; i++)
		{
			race.m_lapCountLabel[i] = message("MesLap" + i, messages, laps[i]);
		}
		race.m_rivalCountLabel = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Index i reads i + 1, so index 0 gives "1 rivals left" and index 2 gives "3 rivals
			// left".
			race.m_rivalCountLabel[i] = message("MesRivals" + i, messages, (i + 1) + " rivals left");
		}
		return ui;
	}

	private static GameObject buildLevelDone()
	{
		GameObject ui = screen("UILevelDone");
		cModeRaceComplited done = ui.AddComponent<cModeRaceComplited>();
		done.m_placeLabel = label("Place", ui);
		done.m_raceTimeLabel = label("RaceTime", ui);
		done.m_bestLapTimeLabel = label("BestLapTime", ui);
		done.m_lastLapTimeLabel = label("LastLapTime", ui);
		done.m_rewardsLabel = label("Reward", ui);
		// TryAgain and Won both start enabled. Cup has an empty sprite name, so it prints as
		// "Cup:" until a name is set.
		done.m_tryAgainSprite = sprite("TryAgain", ui, "try_again");
		done.m_wonSprite = sprite("Won", ui, "won");
		done.m_cupSprite = sprite("Cup", ui);
		button("Replay", ui, "onReplay");
		button("Continue", ui, "onContinue");
		button("MainMenu", ui, "onMainMenu");
		return ui;
	}

	private static GameObject buildPause()
	{
		GameObject ui = screen("UIPause");
		ui.AddComponent<cUIPause>();
		label("Paused", ui, "Pause");
		button("Continue", ui, "onContinueRace");
		button("Restart", ui, "onRestartRace");
		button("MainMenu", ui, "onMainMenu");
		button("MoreGames", ui, "onMoreFreeGames");
		return ui;
	}

	private static BoxCollider box(string name, GameObject parent, Vector3 position, Vector3 size, bool isTrigger)
	{
		// With a null parent, position is in world coordinates, as every race-scene box uses it.
		BoxCollider b = node(name, parent, position.x, position.y, position.z).AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = isTrigger;
		return b;
	}

	/// <summary>
	/// The car prefab: body, physics, wheels, lights and the effects scripts.
	/// </summary>
	private static GameObject buildCar()
	{
		// The hull is 2 wide, 1 tall and 4 long, centred 0.5 up, so it spans z -2 to 2. That
		// matches the tail lights at z -2 and the spotlight at z 2.
		GameObject car = cEngine.makePrefab(new GameObject("playerSport01"));
		car.AddComponent<Rigidbody>().mass = 20;
		BoxCollider hull = car.AddComponent<BoxCollider>();
		hull.center = new Vector3(0, 0.5f, 0);
		hull.size = new Vector3(2, 1, 4);
		cVehicalCore core = car.AddComponent<cVehicalCore>();

		GameObject body = node("Body", car);
		GameObject carBody = node("carBody", body);
		MeshRenderer paint = carBody.AddComponent<MeshRenderer>();
		// A new array of six is assigned first and then filled slot by slot. Each slot gets its
		// own Material, so no two slots share one.
		paint.sharedMaterials = new Material[6];
		for (int i = 0; i < 6; i++)
		{
			paint.sharedMaterials[i] = new Material();
		}
		carBody.AddComponent<RealtimeCubemap>();
		// Both tail lights share the name light_back, so a lookup by name finds only the first.
		hidden(node("light_back", body, -0.7f, 0.6f, -2));
		hidden(node("light_back", body, 0.7f, 0.6f, -2));
		hidden(node("Spotlight", body, 0, 0.6f, 2));
		node("CameraPivot", car, 0, 1.5f, 0);

		// wheels: front left, front right, rear left, rear right
		float[,] places = { { -0.9f, 1.4f }, { 0.9f, 1.4f }, { -0.9f, -1.4f }, { 0.9f, -1.4f } };
		Transform[] colliders = new Transform[4];
		Transform[] pivots = new Transform[4];
		Transform[] wheels = new Transform[4];
		// Slots 0 and 1 sit at z +1.4 and are the front, slots 2 and 3 are the rear. The front
		// pair steers and the rear pair drives.
		for (int i = 0; i < 4; i++)
		{
			GameObject wc = node("WheelCollider" + i, car, places[i, 0], 0.3f, places[i, 1]);
			// Sets every wheel collider as touching the ground from the start.
			wc.AddComponent<WheelCollider>().isGrounded = true;
			colliders[i] = wc.transform;
			pivots[i] = node("WheelPivot" + i, car, places[i, 0], 0.3f, places[i, 1]).transform;
			pivots[i].localEulerAngles = new Vector3(0, 90, 0);
			// Each wheel node sits at its pivot's origin, so it takes the pivot's position and its
			// 90-degree yaw.
			wheels[i] = node("Wheel" + i, pivots[i].gameObject).transform;
		}
		core.m_steeringWheelsColliders = new Transform[] { colliders[0], colliders[1] };
		core.m_drivingWheelsColliders = new Transform[] { colliders[2], colliders[3] };

		cEngineSoundCtrl sound = car.AddComponent<cEngineSoundCtrl>();
		sound.m_engineSound = car.AddComponent<AudioSource>();
		cVehicalBody roll = car.AddComponent<cVehicalBody>();
		roll.m_carBody = body.transform;
		roll.m_vehicalCore = core;
		cSteeringWheelsRotator steering = car.AddComponent<cSteeringWheelsRotator>();
		steering.m_steeringWheels = new Transform[] { pivots[0], pivots[1] };
		steering.m_vehicalCore = core;
		cWheelsSimulator simulator = car.AddComponent<cWheelsSimulator>();
		simulator.m_wheels = wheels;
		simulator.m_wheelsPivots = pivots;
		cDustTrailCtrl dust = car.AddComponent<cDustTrailCtrl>();
		// The two emitters sit at ground height under the rear wheels, x ±0.9 and z -1.4.
		dust.m_trailEmitters = new ParticleEmitter[] {
			node("DustLeft", car, -0.9f, 0, -1.4f).AddComponent<ParticleEmitter>(),
			node("DustRight", car, 0.9f, 0, -1.4f).AddComponent<ParticleEmitter>() };
		cCollisionEffects effects = car.AddComponent<cCollisionEffects>();
		effects.m_collisionSound = new AudioClip[] { new AudioClip(), new AudioClip() };
		// Sparks is its own prefab and not a child of the car. The car holds only its transform.
		GameObject sparks = cEngine.makePrefab(new GameObject("Sparks"));
		sparks.AddComponent<ParticleEmitter>();
		effects.m_sparks = sparks.transform;
		return car;
	}

	/// <summary>
	/// A race scene: route objects, the starter with its start points and finish, the camera, the
	/// ground; the first track also has pickups, a slow area, a reset area and a wall past it.
	/// </summary>
	private static void buildRace(string trackFile, int direction, bool isNight, Vector3 finish, float heading, bool withExtras)
	{
		GameObject main = new GameObject("RaceMain");
		main.AddComponent<cRaceMain>().m_isNightTrack = isNight;
		// Makes eight hidden route objects: #Line01 to #Line04, each with a _rev twin.
		for (int i = 1; i <= 4; i++)
		{
			hidden(node("#Line0" + i, main));
			hidden(node("#Line0" + i + "_rev", main));
		}

		// The ground is 1 tall and centred at y -0.5, so its top is at y 0. It spans x -150 to 150
		// and z -200 to 200, which holds every object placed below.
		box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(300, 1, 400), false);
		GameObject cam = node("GameCamera", null);
		cam.AddComponent<Camera>();
		cam.AddComponent<SmoothFollow>();

		GameObject starterObj = new GameObject("RaceStarter");
		cRaceStarter starter = starterObj.AddComponent<cRaceStarter>();
		// "as" gives null when the loaded object is not a TextAsset.
		starter.m_trackDataFile = Resources.Load(cGlobal.getLevelDataPath() + trackFile) as TextAsset;
		starter.m_trackDirection = direction;
		// The finish box is not turned by the heading; it is always 20 wide along x and 2 deep
		// along z.
		starter.m_finishObject = box("Finish", null, finish, new Vector3(20, 4, 2), true).transform;
		// start points behind the finish line, facing along the track
		Quaternion facing = Quaternion.Euler(0, heading, 0);
		starter.m_startObjects = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// The offsets before rotation are (-4,-1,-12), (4,-1,-12), (-4,-1,-20) and (4,-1,-20):
			// two rows of two, 8 apart. For Track01 (heading 0, finish (40,1,-60)), Start00 lands
			// at (36,0,-72). For Track02 the 180-degree turn makes offset 0 into (4,-1,12), so
			// Start00 lands at (64,0,12). The y of 0 puts every start point on the ground's top.
			Vector3 back = facing * new Vector3(i % 2 == 0 ? -4 : 4, -1, -12 - 8 * (i / 2));
			Transform start = node("Start0" + i, null, finish.x + back.x, finish.y + back.y, finish.z + back.z).transform;
			start.rotation = facing;
			starter.m_startObjects[i] = start;
		}

		if (withExtras)
		{
			box("BonusMoney", null, new Vector3(40, 1, -30), new Vector3(10, 4, 4), true).gameObject.AddComponent<cBonusTrigger>();
			cBonusTrigger checkPoint = box("BonusCheckPoint", null, new Vector3(40, 1, 0), new Vector3(10, 4, 4), true).gameObject.AddComponent<cBonusTrigger>();
			// The money pickup keeps cBonusTrigger's own values; this second trigger zeroes the
			// money and counts one checkpoint instead.
			checkPoint.m_money = 0;
			checkPoint.m_checkPoint = 1;
			GameObject slow = box("SlowArea", null, new Vector3(40, 1, 55), new Vector3(20, 4, 30), true).gameObject;
			slow.AddComponent<MeshRenderer>();
			slow.AddComponent<cAISlowTrigger>();
			// The reset area covers z 140 to 160. The solid wall right after it covers z 164 to
			// 166.
			box("ResetArea", null, new Vector3(45, 1, 150), new Vector3(20, 4, 20), true).gameObject.AddComponent<cResetTrigger>();
			box("Wall", null, new Vector3(45, 1, 165), new Vector3(20, 4, 2), false);
		}
	}
}
