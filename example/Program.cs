/*
 * Reads a script of commands from standard input and drives the game with it. It first boots the
 * built scene, runs one 0.02-second frame and prints the screens that are shown. Then, for each
 * line, it echoes the line after "> ", runs the command and prints the screens again. Blank lines
 * and lines whose first word starts with # are skipped without any echo. An exception from a
 * command, such as a bad number or an unknown key name, is printed after "! " and the script goes
 * on.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Runs the game on the engine stand-in, reading the host's commands from standard input.
/// </summary>
public static class Program
{
	private const float c_frameTime = 0.02f;

	public static int Main()
	{
		// Makes any culture-dependent number formatting in the process use a dot for decimals,
		// whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		cGlobal global = cExampleHost.boot();
		cEngine.runFrame(c_frameTime);
		Console.Write(cExampleHost.describe());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			try
			{
				run(global, words);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
			Console.Write(cExampleHost.describe());
		}
		return 0;
	}

	private static void run(cGlobal global, string[] words)
	{
		switch (words[0])
		{
			case "wait":
				cEngine.runFor(float.Parse(words[1], CultureInfo.InvariantCulture), c_frameTime);
				break;
			case "key":
				// Case is ignored, so "space" and "Space" both parse. The key is held for exactly
				// one frame and then released in a frame of its own.
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
				cEngine.pressKey(key);
				cEngine.runFrame(c_frameTime);
				cEngine.releaseKey(key);
				cEngine.runFrame(c_frameTime);
				break;
			case "axis":
				cEngine.setAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
				cEngine.runFrame(c_frameTime);
				break;
			case "click":
				GameObject.Find(words[1]).SendMessage("OnClick", null, SendMessageOptions.RequireReceiver);
				cEngine.runFrame(c_frameTime);
				break;
			// these stand in for the menus that are not in this code
			case "open":
				// Reads by reflection the field named m_ui plus the word, so "open Pause" reads
				// m_uiPause. An unknown screen name gives a null field, and the resulting throw
				// shows up as a "!" line.
				GameObject prefab = (GameObject)typeof(cGlobal).GetField("m_ui" + words[1]).GetValue(global);
				global.changeGUI(prefab);
				cEngine.runFrame(c_frameTime);
				break;
			// This command and "profile" run no frame, so their effect only shows after the next
			// command that does.
			case "racers":
				string[] racers = new string[words.Length - 1];
				Array.Copy(words, 1, racers, 0, racers.Length);
				cGlobal.raceStartData.m_racersNames = racers;
				break;
			case "profile":
				cProfileManager profiles = new cProfileManager();
				profiles.addProfile(words[1]);
				profiles.setCurrentProfile(words[1]);
				profiles.save();
				break;
			default:
				Console.WriteLine("! commands: wait SECONDS, key KEYCODE, axis NAME VALUE, click BUTTON, open SCREEN, racers CAR..., profile NAME");
				break;
		}
	}
}
