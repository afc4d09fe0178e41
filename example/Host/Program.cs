// The start: plays Unity's part for the game's scripts. It builds the scenes (Scenes.cs), runs the
// frame loop on simulated time and is the device: it reads the player's input from standard input,
// one command a line, and prints the game's log. It ends at Application.Quit or at the end of input.
//   dotnet run --project example/Host -- [--server 127.0.0.1:PORT] [--data DIR] [--develop] < commands.txt
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

internal static class Program
{
	private static int Main(string[] args)
	{
		string strServer = string.Empty;
		string strData = Path.Combine(Path.GetTempPath(), "sled-host-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server" && i + 1 < args.Length) strServer = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) strData = Path.GetFullPath(args[++i]);
			else if (args[i] == "--develop") Scenes.m_isDevelop = true;
		}

		CopyResources(strData);
		Directory.CreateDirectory(strData);
		Application.SetDataPath(strData);
		Console.WriteLine("data folder: " + strData);

		int nColon = strServer.LastIndexOf(':');
		Scenes.Register(nColon > 0 ? strServer.Substring(0, nColon) : string.Empty,
						nColon > 0 ? int.Parse(strServer.Substring(nColon + 1)) : 0);
		Screen.SetSize(800, 480);
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);

		string strLine;
		while (!HostPlayer.QuitCalled && (strLine = Console.ReadLine()) != null)
		{
			strLine = strLine.Trim();
			if (strLine.Length == 0 || strLine.StartsWith("#")) continue;
			Console.WriteLine("> " + strLine);
			try
			{
				if (!Command(strLine)) break;
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception: " + e);	// Unity logs it and plays on
			}
		}
		Console.WriteLine(HostPlayer.QuitCalled ? "Application.Quit" : "end of session");
		return 0;
	}

	/// <summary>One command of the player; false ends the session.</summary>
	internal static bool Command(string strLine)
	{
		string[] szArgs = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string strRest = strLine.Substring(szArgs[0].Length).Trim();
		KeyCode eKey;
		switch (szArgs[0])
		{
			case "wait":
				HostPlayer.Run(Number(szArgs[1]));
				break;
			case "click":
				CUIBase ub = FindButton(strRest);
				if (ub) Touch(ub.transform.position, 2);
				break;
			case "press":
				Input.SetKey(Enum.Parse<KeyCode>(szArgs[1], true), true);
				HostPlayer.Step();
				Input.SetKey(Enum.Parse<KeyCode>(szArgs[1], true), false);
				HostPlayer.Step();
				break;
			case "hold":	// a key, or a button held down by the finger
				if (Enum.TryParse(szArgs[1], true, out eKey))
				{
					Input.SetKey(eKey, true);
					HostPlayer.Run(Number(szArgs[2]));
					Input.SetKey(eKey, false);
					HostPlayer.Step();
				}
				else if (FindButton(szArgs[1]))
				{
					Touch(FindButton(szArgs[1]).transform.position, Math.Max(1, (int)Math.Round(Number(szArgs[2]) / Time.fixedDeltaTime)));
				}
				break;
			case "drag":	// a swipe, screen pixels: drag X1 Y1 X2 Y2
				Input.SetMouse(new Vector3(Number(szArgs[1]), Number(szArgs[2]), 0f), true);
				HostPlayer.Step();
				Input.SetMouse(new Vector3(Number(szArgs[3]), Number(szArgs[4]), 0f), true);
				HostPlayer.Step();
				Input.SetMouse(new Vector3(Number(szArgs[3]), Number(szArgs[4]), 0f), false);
				HostPlayer.Step();
				break;
			case "type":
				Input.SetTyped(strRest.Replace("\\b", "\b"));	// \b: backspace
				HostPlayer.Step();
				break;
			case "tilt":	// tilt to the right in g (-1..1): the gyro reads 10 per g
				Input.SetAcceleration(new Vector3(0f, -Number(szArgs[1]), 0f));
				HostPlayer.Step();
				break;
			case "trigger":
				Trigger(strRest);
				break;
			case "touch":	// touch PIECE [PART ...]: sled parts land on a course piece (default both skates)
			case "leave":	// leave PIECE: every part lets go of it
				Contact(szArgs[0] == "touch", szArgs[1], szArgs.Length > 2 ? szArgs.Skip(2).ToArray() : new[] { "SkateLeft", "SkateRight" });
				break;
			case "screen":
				PrintScreen();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + szArgs[0]);
				break;
		}
		return true;
	}

	/// <summary>The working data folder: save files, and a copy of Data/Resources (recordings already there stay).</summary>
	internal static void CopyResources(string strData)
	{
		string strResources = FindResources();
		if (strResources == null) return;
		foreach (string strFile in Directory.GetFiles(strResources, "*", SearchOption.AllDirectories))
		{
			string strTo = Path.Combine(strData, "Resources", Path.GetRelativePath(strResources, strFile));
			Directory.CreateDirectory(Path.GetDirectoryName(strTo));
			if (!File.Exists(strTo)) File.Copy(strFile, strTo);
		}
	}

	/// <summary>Data/Resources of the repo, found upward from the program or the current folder.</summary>
	internal static string FindResources()
	{
		foreach (string strStart in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			for (DirectoryInfo dir = new DirectoryInfo(strStart); dir != null; dir = dir.Parent)
			{
				string strPath = Path.Combine(dir.FullName, "Data", "Resources");
				if (Directory.Exists(strPath)) return strPath;
			}
		}
		Console.WriteLine("Data/Resources not found");
		return null;
	}

	private static float Number(string str)
	{
		return float.Parse(str, CultureInfo.InvariantCulture);
	}

	/// <summary>The active button of that name, a usable one first; null (and a line) when none is on screen.</summary>
	private static CUIBase FindButton(string strName)
	{
		CUIBase ub = Scenes.m_listButtons.Where(b => b && b.name == strName && b.gameObject.activeInHierarchy)
			.OrderBy(b => b.m_isNoUse).FirstOrDefault();
		Vector3 v3Pos = ub ? ub.transform.position : Vector3.zero;
		if (!ub || v3Pos.x < 0f || v3Pos.y < 0f || v3Pos.x > Screen.width || v3Pos.y > Screen.height)
		{
			Console.WriteLine("no button on screen: " + strName);
			return null;
		}
		return ub;
	}

	/// <summary>Finger down on a point for some frames, then up.</summary>
	private static void Touch(Vector3 v3Pos, int nFrames)
	{
		Input.SetMouse(v3Pos, true);
		for (int i = 0; i < nFrames; i++) HostPlayer.Step();
		Input.SetMouse(v3Pos, false);
		HostPlayer.Step();
	}

	/// <summary>The sled enters a trigger (a coin: CoinControl hears it, with the coin's collider).</summary>
	private static void Trigger(string strName)
	{
		GameObject obj = GameObject.Find(strName);
		if (obj == null)
		{
			Console.WriteLine("no trigger: " + strName);
			return;
		}
		Transform trsParent = obj.transform.parent;
		if (trsParent != null && trsParent.GetComponent<CoinControl>() != null)
			HostPlayer.Deliver(trsParent.gameObject, "OnTriggerEnter", obj.GetComponent<Collider>());
		else
			HostPlayer.Deliver(obj, "OnTriggerEnter", Scenes.m_colSled);
		HostPlayer.Step();
	}

	/// <summary>A contact of sled parts with a course piece, reported to EffectControl as a physics engine would.</summary>
	private static void Contact(bool isEnter, string strPiece, string[] szParts)
	{
		GameObject objPiece = GameObject.Find(strPiece);
		GameObject objEffect = GameObject.Find("EffectControl");
		if (objPiece == null || objEffect == null)
		{
			Console.WriteLine("no course piece: " + strPiece);
			return;
		}
		Collider colPiece = objPiece.GetComponent<Collider>();
		if (isEnter)
		{
			ContactPoint[] contacts = szParts.Select(strPart => new ContactPoint(
				Scenes.m_colSled.GetComponentsInChildren<Collider>(true).First(c => c.name == strPart))).ToArray();
			HostPlayer.Deliver(objEffect, "OnCollisionEnter", new Collision(colPiece, contacts));
		}
		else
		{
			HostPlayer.Deliver(objEffect, "OnCollisionExit", new Collision(colPiece));
		}
		HostPlayer.Step();
	}

	/// <summary>The active texts and buttons.</summary>
	private static void PrintScreen()
	{
		Console.WriteLine("--- screen: " + Application.loadedLevelName + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
		foreach (GameObject obj in HostPlayer.Objects.Where(o => o.activeInHierarchy).ToArray())
		{
			SpriteText spt = obj.GetComponent<SpriteText>();
			if (spt != null && spt.Text.Length > 0)
				Console.WriteLine("text   " + obj.name + ": " + spt.Text + (spt.Color.a < 0.5f ? "  (faint)" : ""));
		}
		foreach (CUIBase ub in Scenes.m_listButtons.Where(b => b && b.gameObject.activeInHierarchy))
		{
			Vector3 v3Pos = ub.transform.position;
			bool isShown = ub.m_fAlpha >= 0.5f && v3Pos.x >= 0f && v3Pos.y >= 0f && v3Pos.x <= Screen.width && v3Pos.y <= Screen.height;
			Console.WriteLine("button " + ub.name + (ub.m_isNoUse ? "  (off)" : "") + (isShown ? "" : "  (hidden)"));
		}
		Console.WriteLine("---");
	}
}
