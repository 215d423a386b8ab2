using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine with the example's boot scene and a data folder of its own.
/// </summary>
public class cEngineTest : IDisposable
{
	protected cGlobal m_global;
	protected string m_dataPath;

	public cEngineTest()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		m_dataPath = Path.Combine(Path.GetTempPath(), "racegame-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dataPath);
		Environment.SetEnvironmentVariable("RACEGAME_DATA_PATH", m_dataPath);

		cGlobal.raceStartData = null;
		cGlobal.m_isPaused = false;
		cGlobal.m_showMessageType = 0;
		cGlobal.m_resetPlayerDelay = 0;
		cGlobal.m_endTimeModeDelay = 0;
		cGlobal.m_resetObject = null;
		cGlobal.setCarBodyColor(new Color(1, 0, 0, 1));
		cGlobal.setCarBWColor(0);
		m_global = cExampleHost.boot();
	}

	// No callback of the game threw along the way.
	public void Dispose()
	{
		Directory.Delete(m_dataPath, true);
		Assert.DoesNotContain(cEngine.m_log, line => line.StartsWith("ERROR"));
	}

	protected static void frames(float seconds)
	{
		cEngine.runFor(seconds);
	}

	protected static bool logged(string text)
	{
		return cEngine.m_log.Exists(line => line.Contains(text));
	}

	protected static GameObject shown(string screenName)
	{
		return GameObject.Find(screenName + "(Clone)");
	}

	protected static void click(string buttonName)
	{
		GameObject.Find(buttonName).SendMessage("OnClick", null, SendMessageOptions.RequireReceiver);
		cEngine.runFrame(0.02f);
	}
}
