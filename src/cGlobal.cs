/*
 * Persistent game-wide state that survives scene loads and swaps UI screens. Start keeps the
 * object alive, loads the main scene asynchronously and then shows the logo screen. changeGUI
 * replaces the current screen instance and hands it a reference back to this object. Static
 * members hold race start data, the chosen car colour and pause flags, and build vehicles from an
 * XML description. That builder loads a prefab from Resources and applies each named child element
 * to its cVehicalCore.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class cGlobal : MonoBehaviour
{
	// and some options
	public string[] m_playerCars;
	
	public GameObject m_uiLogo;
	public GameObject m_uiMainMenu;
	public GameObject m_uiSelectCar;
	public GameObject m_uiGame;
	public GameObject m_uiLevelDone;
	public GameObject m_uiChampionship;
	public GameObject m_uiSelectTrack;
	public GameObject m_uiLoading;
	public GameObject m_uiChangeProfile;
	public GameObject m_uiPause;

    // for car color changing
    public static int g_lastCarIndex = 0;
    public static int g_lastColorIndex = 0;
	
	// car color
	private static Color m_carBodyColor = Color.red;
	/// <summary>
	/// Set through setCarBWColor; calculateCarColorBWCoeffByBarValue produces values in this range
	/// from a 0..1 bar.
	/// </summary>
	private static float m_carBWColorAddValue = 0; // -1 - 1 - mean black -> white
	
    // for pause state
	public static bool m_isPaused = false;

    // for hint dialog
    public static int m_showMessageType = 0;

    public static float m_resetPlayerDelay = 0.0f;
    public static float m_endTimeModeDelay = 0.0f;

    private GameObject m_prevGUIPrefab;
	private GameObject m_currentGUIPrefab;
	
	private GameObject m_currentGUI;

	/// <summary>
	/// Static, so it outlives scene changes; read and replaced through raceStartData and
	/// resetStartData.
	/// </summary>
	private static cRaceStartData m_raceStartData;
	// use for menu-menu reseting
	public static IVehicalCtrl m_resetObject;
	
	
	IEnumerator Start()
	{
		// Keeps this object and its UI state alive when MainScene replaces the current scene.
		DontDestroyOnLoad(this);
		
		m_prevGUIPrefab = null;
		m_currentGUIPrefab = null;
		m_currentGUI = null;
		
		AsyncOperation async = Application.LoadLevelAsync("MainScene");
		// The logo screen is created only after the scene load finishes, so it isn't destroyed by
		// the load.
		yield return async;
		changeGUI(m_uiLogo);
	}
	
	/// <summary>
	/// Only one screen instance exists at a time, so the old one is destroyed before the new prefab
	/// is instantiated. The prefab just left is remembered as the previous one, and any IUI
	/// component on the new instance gets a reference to this object. The new instance is returned.
	/// </summary>
	public GameObject changeGUI(GameObject newGUIPrefab)
	{
		if (m_currentGUI)
		{
			Destroy(m_currentGUI);
			m_currentGUI = null;
		}
		
		m_prevGUIPrefab = m_currentGUIPrefab;
		m_currentGUIPrefab = newGUIPrefab;
		m_currentGUI = Instantiate(newGUIPrefab) as GameObject;
		
		// set global ref
		IUI ui = m_currentGUI.GetComponent<IUI>();
		if (ui)
		{
			ui.globalState = this;
		}
		return m_currentGUI;
	}
	
	/// <summary>
	/// Only one step of history is kept: the current and previous prefabs swap, so two calls in a
	/// row return to the same screen.
	/// </summary>
	public GameObject changeGUIPrev()
	{
		return changeGUI(m_prevGUIPrefab);
	}

	public static cRaceStartData raceStartData
	{
		get
		{
			return m_raceStartData;
		}
		set
		{
			m_raceStartData = value;
		}
	}
	
	public static void resetStartData()
	{
		// Replaces the static data with a fresh instance rather than clearing fields on the old
		// one.
		m_raceStartData = new cRaceStartData();
	}
	
	// load vehical description from xml file
	public static GameObject createVehicalEntityFromXMLDescription(string xmlDesc, string vehicalTag)
	{
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external resources the document may reference.
        xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xmlDesc);
        
        // Only the first element with the given tag is read. Missing tags log an error and return
        // null.
        XmlNodeList vehiclList = xmlDoc.GetElementsByTagName(vehicalTag);
		GameObject vehicalObj = null;
        
        if (vehiclList.Count > 0)
        {
			XmlNodeList parameters = vehiclList[0].ChildNodes;
			for (int j = 0; j < parameters.Count; j++)
			{
				XmlNode parameter = parameters[j];
				// Child elements are ignored until one named prefab has loaded the object.
				// Resources.Load returns null when the path under the vehicles folder doesn't
				// exist.
				if (vehicalObj)
				{
					setVehicalParam(vehicalObj, parameter.Name, parameter.InnerText);
				}
				else
				{
					// first param - prefab
					if (parameter.Name == "prefab")
					{
						string resPath = getVehicalsDataPath() + parameter.InnerText;
						vehicalObj = Resources.Load(resPath) as GameObject;
						// Rewinding the counter makes the later iterations pass elements to
						// setVehicalParam. The prefab element itself then matches no branch there.
						// The returned object is the loaded prefab, not an instance.
						j = 0; // reset for search for needed params
					}
				}
			}
		}
		else
		{
			Debug.LogError("Can't find vehical description with tag '" + vehicalTag + "'");
		}
		return vehicalObj;
	}
	
	/// <summary>
	/// Does nothing when the object has no cVehicalCore, or when the name matches no branch.
	/// float.Parse and int.Parse use the current culture and throw on malformed text.
	/// </summary>
	private static void setVehicalParam(GameObject vehical, string paramName, string textValue)
	{
		// try to cast to script-version
		cVehicalCore vScript = vehical.GetComponent<cVehicalCore>();
		if (vScript)
		{
			if (paramName == "EnginePower")
			{
				// EnginePower
				vScript.m_enginePower = float.Parse(textValue);
			}
			else if (paramName == "MaxSpeed")
			{
				// MaxSpeed
				vScript.m_maxSpeed = float.Parse(textValue);
			}
			else if (paramName == "DecPower075")
			{
				// DecPower075
				vScript.m_decPower075 = float.Parse(textValue);
			}
			else if (paramName == "DecPower050")
			{
				// DecPower050
				vScript.m_decPower050 = float.Parse(textValue);
			}
			else if (paramName == "DecPower025")
			{
				// DecPower025
				vScript.m_decPower025 = float.Parse(textValue);
			}
			else if (paramName == "RotationSpeed")
			{
				// RotationSpeed
				vScript.m_rotationSpeed = float.Parse(textValue);
			}
			else if (paramName == "ControlsCoeffHuman")
			{
				// ControlCoeffHuman
				vScript.m_controlsCoeffHuman = float.Parse(textValue);
			}
			else if (paramName == "StiffnessFactor")
			{
				// StiffnessFactor
				float coeff = float.Parse(textValue);
				// Driving and steering colliders are walked as one list. With 4 driving and 2
				// steering wheels, i = 5 maps to steering index 1.
				int wheelCount = vScript.m_drivingWheelsColliders.Length;
				wheelCount += vScript.m_steeringWheelsColliders.Length;
                // Sets the stiffness factor for the sidewaysFriction.
				for (int i = 0; i < wheelCount; i++)
				{
					// get transform
					int idx = i;
					Transform[] trSet = vScript.m_drivingWheelsColliders;
					if (i >= vScript.m_drivingWheelsColliders.Length)
					{
						trSet = vScript.m_steeringWheelsColliders;
						idx -= vScript.m_drivingWheelsColliders.Length;
					}
					Transform tr = trSet[idx];
					WheelCollider wc = tr.GetComponent<WheelCollider>();
					if (wc)
					{
						// WheelFrictionCurve is a struct, so it is copied, changed and assigned
						// back for the change to take effect.
						WheelFrictionCurve fc = wc.sidewaysFriction;
						fc.stiffness = coeff;
						wc.sidewaysFriction = fc;
					}
				}
			}
			else if (paramName == "type")
			{
				// vehicalType
				vScript.m_type = textValue;
			}
			else if (paramName == "price")
			{
				// price
				vScript.m_price = int.Parse(textValue);
            } else if(paramName == "steerUpAcc")
            {
				vScript.m_steerUpAccPlayer = float.Parse(textValue);
			}else if(paramName == "steerDownAcc")
			{
				vScript.m_steerDownAccPlayer = float.Parse(textValue);
            }
        }
	}

    public static string getResourcePath()
    {
        return "RaceGame/";
    }

    /// <summary>
    /// Paths are relative to a Resources folder and have no file extension.
    /// </summary>
    public static string getLevelDataPath()
    {
        return getResourcePath() + "LevelData/";
    }

    public static string getVehicalsDataPath()
    {
        return getResourcePath() + "VehicalData/";
    }

    public static string getVehicalsDescriptionFilename()
    {
        return getVehicalsDataPath() + "vehicalsDescriptions"; // without ext
    }

    // for vehical save - load
    public static string getPlayerCarDefaultToken()
    {
        return "PLAYER_SELECTED_CAR";
    }

    public static string getURL()
    {
        return "http://www.racing-portal.example/stats/supercars-racing.html";
    }
    // for custom color

    public static void setCarBodyColor(Color col)
    {
        m_carBodyColor = col;
    }

    public static Color getCarBodyColor()
    {
        return m_carBodyColor;
    }

    public static void setCarBWColor(float coeff)
    {
        m_carBWColorAddValue = coeff;
    }

    public static float getCarBWColor()
    {
        return m_carBWColorAddValue;
    }

    /// <summary>
    /// Maps 0 to -1 (black), 0.5 to 0 and 1 to 1 (white).
    /// </summary>
    public static float calculateCarColorBWCoeffByBarValue(float scrollValue)
    {
        // colors are: bl->wh
        return 2 * scrollValue - 1;
    }

    /// <summary>
    /// Splits 0..1 into six segments and blends linearly through red, yellow, green, cyan, blue,
    /// magenta and back toward red. For example, 0.08 gives (1, 0.5, 0) and 0.5 gives (0, 1, 1).
    /// Values outside 0..1 return black.
    /// </summary>
    public static Color calculateCarColorByBarValue(float scrollValue)
    {
        float[] colorPoints = { 0f, 0.16f, 0.32f, 0.5f, 0.66f, 0.84f, 1f };
        Color col = Color.black;
        if (scrollValue >= 0f && scrollValue < colorPoints[1])
        {
            col.r = 1;
            col.g = (scrollValue - colorPoints[0]) / (colorPoints[1] - colorPoints[0]);
            col.b = 0;
        }
        else if (scrollValue >= colorPoints[1] && scrollValue < colorPoints[2])
        {
            col.r = 1 - (scrollValue - colorPoints[1]) / (colorPoints[2] - colorPoints[1]);
            col.g = 1;
            col.b = 0;
        }
        else if (scrollValue >= colorPoints[2] && scrollValue < colorPoints[3])
        {
            col.r = 0;
            col.g = 1;
            col.b = (scrollValue - colorPoints[2]) / (colorPoints[3] - colorPoints[2]);
        }
        else if (scrollValue >= colorPoints[3] && scrollValue < colorPoints[4])
        {
            col.r = 0;
            col.g = 1 - (scrollValue - colorPoints[3]) / (colorPoints[4] - colorPoints[3]);
            col.b = 1;
        }
        else if (scrollValue >= colorPoints[4] && scrollValue < colorPoints[5])
        {
            col.r = (scrollValue - colorPoints[4]) / (colorPoints[5] - colorPoints[4]);
            col.g = 0;
            col.b = 1;
        }
        else if (scrollValue >= colorPoints[5] && scrollValue <= colorPoints[6])
        {
            col.r = 1;
            col.g = 0;
            col.b = 1 - (scrollValue - colorPoints[5]) / (colorPoints[6] - colorPoints[5]);
        }
        return col;
    }

    public static void showCursor(bool show)
    {
        // Toggles the system cursor's visibility.
        Screen.showCursor = show;
    }
}
