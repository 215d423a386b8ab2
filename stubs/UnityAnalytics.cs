// Stand-in for the engine's analytics SDK: it logs the start and each custom event with its data;
// nothing is sent anywhere.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string appId)
		{
			Debug.Log("Analytics SDK started with key '" + appId + "'");
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = string.Empty;
			foreach (KeyValuePair<string, object> pair in eventData)
			{
				data += " " + pair.Key + "=" + pair.Value;
			}
			Debug.Log("Analytics event '" + customEventName + "':" + data);
		}
	}
}
