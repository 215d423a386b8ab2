/*
 * Keeps every player profile and the current one, stored as XML in profiles.xml under
 * Application.persistentDataPath. The constructor loads the file at once. If the file is missing,
 * a stub with no profiles is written and read, so there is no current profile. Then isOk stays
 * false and save writes nothing until a profile is added and chosen with setCurrentProfile. save
 * rewrites the whole file from memory and records the current profile's name as lastUser.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.IO.IsolatedStorage;
using UnityEngine;


public class cProfileManager {
	
	private cProfile  m_currentProfile;
	private LinkedList<cProfile> m_profiles;
	/// <summary>
	/// A counter kept alongside the list; addProfile, removeProfile and load change it.
	/// </summary>
	private int       m_numProfiles;
	
	private string    m_filename;
	
	
	public cProfileManager()
	{
		m_filename = Path.Combine(Application.persistentDataPath, "profiles.xml");
		
		load();
	}
	
	public bool isOk()
	{
		if ( m_currentProfile == null )
		{
			return false;
		}
		
		return true;
	}
	
	public cProfile getCurrentProfile()
	{
		return m_currentProfile;
	}
	
	public void setCurrentProfile(string profileName)
	{
		// An unknown name leaves the current profile unchanged.
		foreach( cProfile p in m_profiles )
		{
			if ( p.name == profileName )
			{
				m_currentProfile = p;
				
				Debug.Log("set current profile to '" + profileName + "'");
				
				break;
			}
		}
	}
	
	public void setDefaultCurrentProfile()
	{
		if ( m_profiles.First != null )
		{
			setCurrentProfile(m_profiles.First.Value.name);
		}
	}
	
	public void addProfile(string profileName)
	{
		// Duplicate names are ignored, and the new profile is not made current.
		if ( isExist(profileName) )
		{
			return;
		}
		
		cProfile profile = new cProfile();
		profile.init(profileName);
		m_profiles.AddLast(profile);
		
		m_numProfiles++;
	}
	
	public void removeProfile(string profileName)
	{
		foreach( cProfile p in m_profiles )
		{
			if ( p.name == profileName )
			{
				// Breaking right after Remove stops the foreach from continuing over the changed
				// list.
				m_profiles.Remove(p);
				m_numProfiles--;
				break;
			}
		}
	}
	
	public void getAllProfilesNames(out string[] names)
	{
		names = new string[m_profiles.Count];
		
		int index = 0;
		foreach ( cProfile p in m_profiles )
		{
			names[index] = p.name;
			index++;
		}
	}
	
	public int getNumProfiles()
	{
		return m_numProfiles;
	}
	
	public void save()
	{
		if ( !isOk() )
		{
			return;
		}
		
		StreamWriter sWriter = new StreamWriter(m_filename);
		
		sWriter.WriteLine("<?xml version='1.0' encoding='windows-1251'?>\n");
		sWriter.WriteLine("<profiles>\n");
		
		// The name is escaped the same way cProfile.getXML writes names, so load can match it
		// against the parsed names.
		sWriter.WriteLine("<lastUser>" + System.Security.SecurityElement.Escape(m_currentProfile.name) + "</lastUser>\n");
		
		foreach ( cProfile p in m_profiles )
		{
			sWriter.WriteLine("<profile>\n");
			
			sWriter.WriteLine(p.getXML());
			
			sWriter.WriteLine("</profile>\n\n");
		}
		
		sWriter.WriteLine("</profiles>");
		
		sWriter.Close();
	}
	
	private void createProfilesFile()
	{
		StreamWriter sWriter = new StreamWriter(m_filename);
		
		sWriter.WriteLine("<?xml version='1.0' encoding='windows-1251'?>");
		sWriter.WriteLine("<profiles>");
		
		sWriter.WriteLine("<lastUser>Default</lastUser>");
		
		sWriter.WriteLine("</profiles>");
		
		sWriter.Close();
	}
	
	private void load()
	{
		//получим всех прфилей в xml файле
		//выставим последнего использванного как текущий
		
		m_currentProfile = null;
		m_profiles = new LinkedList<cProfile>();
		
		StreamReader sReader = null;
		try
		{
			sReader = new StreamReader(m_filename);
		}
		catch ( FileNotFoundException fnfExc)
		{
			// Both a missing file and an isolated storage failure write the stub and then call
			// load again.
			createProfilesFile();
			
			load();
			
			return;
		}
		catch ( IsolatedStorageException ise )
		{
			createProfilesFile();
			
			load();
			
			return;
		}
		
		string allString = string.Empty;
		
		while( !sReader.EndOfStream )
		{
			// Lines are joined again with '\n' so the whole file is parsed as one string.
			allString += sReader.ReadLine() + "\n";
		}
		
		sReader.Close();
		
		XmlDocument xDoc = new XmlDocument();
		// A null resolver keeps LoadXml from fetching external DTDs or entities.
		xDoc.XmlResolver = null;
		xDoc.LoadXml(allString);
		
		//find the last user
		XmlNodeList lastUsers = xDoc.GetElementsByTagName("lastUser");
		string lastUser = string.Empty;
		if ( lastUsers.Count > 0 )
		{
			lastUser = lastUsers[0].InnerText;
		}
		
		//find all elements of <profile>
		XmlNodeList nodes = xDoc.GetElementsByTagName("profile");
		
		for ( int i = 0; i < nodes.Count; i++ )
		{
			XmlNodeList childNodes = nodes[i].ChildNodes;
			
			cProfile profile = new cProfile();
			profile.parseXML(childNodes);
			m_profiles.AddLast(profile);
			m_numProfiles++;
			
			// If several profiles share lastUser's name, the last one read becomes current.
			if ( profile.name == lastUser )
			{
				m_currentProfile = profile;
			}
		}
	}
	
	public bool isExist(string profileName)
	{
		foreach ( cProfile p in m_profiles )
		{
			if ( p.name == profileName )
			{
				return true;
			}
		}
		
		return false;
	}
	
}
