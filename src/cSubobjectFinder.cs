/*
 * Depth-first search of an object's descendants by name. The root itself is never compared, and
 * the result is null when nothing matches.
 */
using UnityEngine;

public class cSubobjectFinder
{
	private Transform m_founded;
	
	public cSubobjectFinder()
	{
	}
	
	public GameObject find(GameObject obj, string nm)
	{
		m_founded = null;

		findSubTransform(obj, nm);
		
		if(m_founded)
		{
			return m_founded.gameObject;
		}
		return null;
	}
	
	
	private void findSubTransform(GameObject obj, string nm)
	{
		// Once any match is stored, deeper recursive calls return at once and stop the search.
		if (m_founded)
		{
			return;
		}
        foreach (Transform child in obj.transform)
		{
			if (child.name == nm)
			{
				m_founded = child;
				break;
			}
			findSubTransform(child.gameObject, nm);
		}
	}
}
