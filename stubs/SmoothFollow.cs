// Stand-in for the engine's standard follow-camera script: each late update it puts its object
// behind and above the target and turns it toward the target.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;

	void LateUpdate()
	{
		if (!target)
		{
			return;
		}
		transform.position = target.position - target.forward * distance + Vector3.up * height;
		transform.forward = target.position - transform.position;
	}
}
