/*
 * Holds one player's progress and converts it to and from flat XML elements for cProfileManager.
 * That progress is the name, cash, a first-game flag, finished levels with their best place,
 * unlocked cars and per-car upgrade levels. init or parseXML must run before any other member,
 * since they create the lists. init adds the default cars and getXML leaves them out, so parseXML,
 * which calls init first, restores them on load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class cProfile {
	
	private string m_name;
	
	private int    m_cash;
	
	private int m_isFirstGame = 1;
	
	private LinkedList<stOpenedLevel> m_openedLevels;
	private LinkedList<string> m_openedCarNames;
	private LinkedList<stCarUpgrade> m_upgrades;
	
	
	public cProfile() 
	{}
	
	public void init(string profileName) 
	{
		m_name = profileName;
		m_cash = 0;
		m_isFirstGame = 1;
		
		m_openedLevels = new LinkedList<stOpenedLevel>();
		
		m_openedCarNames = new LinkedList<string>();
		for ( int i = 0; i < cConstants.c_defaultCars.Length; i++ )
		{
			m_openedCarNames.AddLast(cConstants.c_defaultCars[i]);
		}
		
		m_upgrades = new LinkedList<stCarUpgrade>();
	}
	
	public string getXML()
	{
		string profileStr = string.Empty;
		
		profileStr +=  "<name>" + System.Security.SecurityElement.Escape(m_name) + "</name>\n";
		profileStr +=  "<cash>" + m_cash + "</cash>\n";
		profileStr +=  "<firstTime>" + m_isFirstGame + "</firstTime>\n";
		
		// Each level is written as '<level>index;place</level>', the form that parseXML splits on
		// ';'.
		for ( LinkedListNode<stOpenedLevel> node = m_openedLevels.First; node != null; node = node.Next )
		{
			string elem =  "<level>";
			elem +=  node.Value.levelIndex.ToString() + ";" + node.Value.place.ToString();
			elem +=  "</level>\n";
			
			profileStr += elem;
		}
		
		for ( LinkedListNode<string> node = m_openedCarNames.First; node != null; node = node.Next )
		{
			if ( !isDefaultCar(node.Value) )
			{
				string elem = "<car>";
				elem += node.Value;
				elem += "</car>\n";
				
				profileStr += elem;
			}
			
		}
		
		for ( LinkedListNode<stCarUpgrade> node = m_upgrades.First; node != null; node = node.Next )
		{
			string elem =  "<upgrade>";
			// An upgrade line holds the car name and its four levels, five ';' fields in all,
			// which is the count parseXML checks for.
			elem +=  node.Value.carName 
				+ ";" + node.Value.levels[0] 
				+ ";" + node.Value.levels[1]
				+ ";" + node.Value.levels[2]
				+ ";" + node.Value.levels[3]; 
			elem +=  "</upgrade>\n";
			
			profileStr += elem;
		}
		
		return profileStr;
	}
	
	public void parseXML(XmlNodeList nodes)
	{
		// Resetting first clears any earlier data and seeds the default cars before the saved
		// entries are appended.
		init(string.Empty);
		
		for ( int i = 0; i < nodes.Count; i++ )
		{
			XmlNode node = nodes[i];
			
			if ( node.Name == "name" )
			{
				// InnerText returns the unescaped name, undoing the Escape used in getXML.
				m_name = node.InnerText;
			}
			else if ( node.Name == "cash" )
			{
				m_cash = int.Parse(node.InnerText);
			}
			else if ( node.Name == "firstTime" )
			{
				m_isFirstGame = int.Parse(node.InnerText);
			}
			else if ( node.Name == "car" )
			{
				m_openedCarNames.AddLast(node.InnerText);
			}
			else if ( node.Name == "upgrade" )
			{
				string[] elements = node.InnerText.Split(';');
				// A line without exactly five fields is dropped, but a non-numeric field still
				// makes int.Parse throw.
				if ( elements.Length == 5 )
				{
					stCarUpgrade upg = new stCarUpgrade();
					upg.carName    = elements[0];
					upg.levels[0] = int.Parse(elements[1]);
					upg.levels[1] = int.Parse(elements[2]);
					upg.levels[2] = int.Parse(elements[3]);
					upg.levels[3] = int.Parse(elements[4]);
					
					m_upgrades.AddLast(upg);
				}
			}
			else if ( node.Name == "level" )
			{
				string[] elements = node.InnerText.Split(';');
				
				stOpenedLevel opened = new stOpenedLevel();
				// A saved line such as '3;1' means level 3 was finished in first place.
				opened.levelIndex = int.Parse(elements[0]);
				opened.place      = int.Parse(elements[1]);
				Debug.Log ("Level " + opened.levelIndex + " finished; " + opened.place + " place");
				m_openedLevels.AddLast(opened);
			}
		}
	}
	
	
	public string name 
	{
		get { return m_name; }
		set { m_name = value; }
	}
	
	public int firstTime 
	{
		get { return m_isFirstGame; }
		set { m_isFirstGame = value; }
	}
	
	
	public int getNumPoints()
	{
		int numPoints = 0;
		
		LinkedListNode<stOpenedLevel> node;
		for ( node = m_openedLevels.First; node != null; node = node.Next )
		{
			// Each level scores 4 - place: first place gives 3 points and third gives 1, so levels
			// finished first and second add up to 5.
			numPoints += (4 - node.Value.place);
		}
		
		return numPoints;
	}
	
	public int getPlaceOnLevel(int levelIndex)
	{
		// 100 is returned for a level that has no record.
		int place = 100;
		
		for ( LinkedListNode<stOpenedLevel> node = m_openedLevels.First; node != null; node = node.Next )
		{
			if ( node.Value.levelIndex == levelIndex )
			{
				place = node.Value.place;
				break;
			}
		}
		
		return place;
	}
	
	public int getCash()
	{
		return m_cash;
	}
	
	public void setCash(int cash)
	{
		m_cash = cash;
	}
	
	public bool isCarOpen(string carName)
	{
		bool isOpen = false;
		
		for ( LinkedListNode<string> node = m_openedCarNames.First; node != null; node = node.Next )
		{
			if ( node.Value == carName )
			{
				isOpen = true;
				break;
			}
		}
		
		return isOpen;
	}
	
	public void openCar(string carName)
	{
		// Checking first keeps each car name in the list only once.
		if ( !isCarOpen(carName) )
		{
			m_openedCarNames.AddLast(carName);
		}
	}
	
	public int[] getUpgrades(string carName)
	{
		for ( LinkedListNode<stCarUpgrade> node = m_upgrades.First; node != null; node = node.Next )
		{
			if ( node.Value.carName == carName )
			{
				// This returns the stored array itself, so writing into it changes this profile;
				// an unknown car gets a fresh zeroed array that is not stored.
				return node.Value.levels;
			}
		}
		
		return new int[4];
	}
	
	public void setUpgrades(string carName, int upgradeIndex, int level)
	{
		// curNode is a class instance, so writing its levels after finding it, or after AddLast,
		// updates the entry in the list.
		stCarUpgrade curNode = null;
		for ( LinkedListNode<stCarUpgrade> node = m_upgrades.First; node != null; node = node.Next )
		{
			if ( node.Value.carName == carName )
			{
				curNode = node.Value;
				break;
			}
		}
		
		if ( curNode == null )
		{
			curNode = new stCarUpgrade();
			curNode.carName = carName;
			m_upgrades.AddLast(curNode);
		}
		
		// upgradeIndex must be 0 to 3 to fit the four-slot array.
		curNode.levels[upgradeIndex] = level;
	}
	
	public void openLevel(int levelIndex, int place)
	{
		Debug.Log ("Check level "+levelIndex);
		bool isOpened = false;
		
		for ( LinkedListNode<stOpenedLevel> node = m_openedLevels.First; node != null; node = node.Next )
		{
			if ( node.Value.levelIndex == levelIndex )
			{
				isOpened = true;
				Debug.Log ("Level " + levelIndex + " is already open!");
				
				// Only a better (lower) place replaces the stored one; stOpenedLevel is a class,
				// so this edits the list entry in place.
				if ( node.Value.place > place )
				{
					node.Value.place = place;
				}
				break;
			}
		}
		
		if ( !isOpened )
		{
			stOpenedLevel opened = new stOpenedLevel();
			opened.levelIndex = levelIndex;
			opened.place      = place;
			m_openedLevels.AddLast(opened);
			Debug.Log ("Level " + levelIndex + " open! Place " + place);
		}
	}
	
	private void logUpgrades()
	{
		for ( LinkedListNode<stCarUpgrade> node = m_upgrades.First; node != null; node = node.Next )
		{
		}
	}
	
	private bool isDefaultCar(string carName)
	{
		bool isDefault = false;
		
		for ( int i = 0; i < cConstants.c_defaultCars.Length; i++ )
		{
			if ( carName == cConstants.c_defaultCars[i] )
			{
				isDefault = true;
				break;
			}
		}
		
		return isDefault;
	}
	
	/// <summary>
	/// It is a reference type, so entries reached through list nodes can be changed without
	/// inserting them again.
	/// </summary>
	private class stOpenedLevel
	{
		public int levelIndex;
		public int place;
	}
	
	private class stCarUpgrade
	{
		public string carName;
		/// <summary>
		/// Four upgrade slots, indexed by upgradeIndex in setUpgrades and written as four fields by
		/// getXML.
		/// </summary>
		public int[] levels = new int[4];
		
		public stCarUpgrade()
		{
			for (int i = 0; i < levels.Length; i++ )
			{
				levels[i] = 0;
			}
		}
	}
}
