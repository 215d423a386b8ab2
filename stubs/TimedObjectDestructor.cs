// Stand-in for the engine's standard timed-destruction script: it destroys its object timeOut
// seconds after it starts.
using UnityEngine;

public class TimedObjectDestructor : MonoBehaviour
{
	public float timeOut = 1.0f;
	private float m_timePassed;

	void Update()
	{
		m_timePassed += Time.deltaTime;
		if (m_timePassed >= timeOut)
		{
			Destroy(gameObject);
		}
	}
}
