using UnityEngine;
using System.Collections;                   // ArrayList
using System.IO;
using System.Xml;
using System.Globalization;

/// <summary>
/// Reads and writes the play-data files: tutorial lessons with their help pages, the review of a
/// course, coin-zone data and replay zones. Frames use the one format EventPlayData reads
/// (ReplayData with Count, Data_i with the frame's attributes); the files sit where
/// EventPlayData.PathForDocumentsFile puts them (Application.dataPath/Resources on desktop).
/// </summary>
public static class XMLPlayData
{
	public const uint REVIEW_KIND = 1000u;		// LoadFileData kind of the course's review

	private static int m_nSelCourse = 0;
	private static ArrayList m_alTutorialHelp = new ArrayList();
	private static EventPlayData m_clsEventPlayData = new EventPlayData();

	/// <summary>
	/// Takes the course whose review and coin data are read and written.
	/// </summary>
	public static void Init(GameManager clsGameManager)
	{
		m_nSelCourse = clsGameManager.m_nSelCourse;
	}

	// "TutorialData_2" for lesson 2, "ReviewData_03" for the review of course 3.
	private static string GetFileName(uint dwLoadKind)
	{
		if (dwLoadKind == REVIEW_KIND)
		{
			return "ReviewData_" + m_nSelCourse.ToString("00");
		}
		return "TutorialData_" + dwLoadKind.ToString();
	}

	/// <summary>
	/// Loads the frames of a tutorial lesson (by number) or, for 1000, of the course's review.
	/// A missing file gives an empty list. The help pages of the file are kept for
	/// GetTutorialHelpData.
	/// </summary>
	public static ArrayList LoadFileData(uint dwLoadKind)
	{
		string strPath = m_clsEventPlayData.PathForDocumentsFile(GetFileName(dwLoadKind));

		ArrayList alPlayData = m_clsEventPlayData.LoadXMLData(strPath, dwLoadKind);
		m_alTutorialHelp = LoadHelpData(strPath);

		Define.Log("XMLPlayData Load " + strPath + " Count = " + alPlayData.Count + " Help = " + m_alTutorialHelp.Count);
		return alPlayData;
	}

	/// <summary>
	/// The help pages of the file loaded last, in zone-step order.
	/// </summary>
	public static ArrayList GetTutorialHelpData()
	{
		return m_alTutorialHelp;
	}

	/// <summary>
	/// Saves recorded frames: a full course as the course's review, a part course as the next
	/// unused lesson number.
	/// </summary>
	public static void SaveFileData(bool isFull, ArrayList alPlayData)
	{
		if (isFull)
		{
			SaveXMLData(GetFileName(REVIEW_KIND), alPlayData);
			return;
		}

		uint dwLesson = 1;
		while (File.Exists(m_clsEventPlayData.PathForDocumentsFile(GetFileName(dwLesson))))
		{
			dwLesson++;
		}
		SaveXMLData(GetFileName(dwLesson), alPlayData);
	}

	/// <summary>
	/// Saves the frames recorded in a coin zone as the course's coin data ("CoinData_03").
	/// </summary>
	public static void SaveCoinData(ArrayList alCoinData)
	{
		SaveXMLData("CoinData_" + m_nSelCourse.ToString("00"), alCoinData);
	}

	/// <summary>
	/// Writes frames under the given name (no extension), in the format EventPlayData reads.
	/// </summary>
	public static void SaveXMLData(string strName, ArrayList alPlayData)
	{
		string strPath = m_clsEventPlayData.PathForDocumentsFile(strName);

		XmlDocument xmlDoc = new XmlDocument();
		XmlElement elmReplay = xmlDoc.CreateElement("ReplayData");
		elmReplay.SetAttribute("Count", alPlayData.Count.ToString());

		for (int i = 0; i < alPlayData.Count; i++)
		{
			ReplayData csPlayData = (ReplayData)alPlayData[i];
			XmlElement elmData = xmlDoc.CreateElement("Data_" + i.ToString());

			elmData.SetAttribute("RecordTime", csPlayData.m_nRecordTime.ToString());
			elmData.SetAttribute("PositionX", csPlayData.m_v3ReplayPosition.x.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("PositionY", csPlayData.m_v3ReplayPosition.y.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("PositionZ", csPlayData.m_v3ReplayPosition.z.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("RotationX", csPlayData.m_rotReplayRotation.x.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("RotationY", csPlayData.m_rotReplayRotation.y.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("RotationZ", csPlayData.m_rotReplayRotation.z.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("RotationA", csPlayData.m_rotReplayRotation.w.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("Speed", csPlayData.m_fSpeed.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("AniName", csPlayData.m_strReplayAniName);
			elmData.SetAttribute("ReplayAniFrame", csPlayData.m_nReplayAniFrame.ToString());
			elmData.SetAttribute("KeyInput", csPlayData.m_dwKeyInput.ToString());
			elmData.SetAttribute("EffecOn", csPlayData.m_dwEffecOn.ToString());
			elmData.SetAttribute("CharAngle", csPlayData.m_fCharAngle.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("Distance", csPlayData.m_fDistance.ToString(CultureInfo.InvariantCulture));
			elmData.SetAttribute("GameState", ((int)csPlayData.m_eGameState).ToString());

			elmReplay.AppendChild(elmData);
		}

		xmlDoc.AppendChild(elmReplay);
		xmlDoc.Save(strPath);

		Define.Log("XMLPlayData Save " + strPath + " Count = " + alPlayData.Count);
	}

	// Help pages: TutorialHelp with Count, Help_i with ZoneStep, TextIndex, HelpImage1,
	// HelpImage2 and AfterActive, in the same file as the frames.
	private static ArrayList LoadHelpData(string strPath)
	{
		ArrayList alHelpData = new ArrayList();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;

		if (Application.platform == RuntimePlatform.Android)
		{
			TextAsset textAssetObj = Resources.Load(strPath, typeof(TextAsset)) as TextAsset;
			if (textAssetObj == null)
			{
				return alHelpData;
			}
			xmlDoc.LoadXml(textAssetObj.text);
		}
		else
		{
			if (!File.Exists(strPath))
			{
				return alHelpData;
			}
			xmlDoc.LoadXml(File.ReadAllText(strPath, System.Text.Encoding.UTF8));
		}

		XmlNodeList nodeList = xmlDoc.GetElementsByTagName("TutorialHelp");
		if (nodeList.Count == 0)
		{
			return alHelpData;
		}

		int nCount = int.Parse(nodeList[0].Attributes["Count"].Value);
		for (int i = 0; i < nCount; i++)
		{
			XmlAttributeCollection attrCollection = xmlDoc.GetElementsByTagName("Help_" + i.ToString())[0].Attributes;

			TutorialHelpData csHelpData = new TutorialHelpData();
			csHelpData.m_nZoneStep = int.Parse(attrCollection["ZoneStep"].Value);
			csHelpData.m_nTextIndex = int.Parse(attrCollection["TextIndex"].Value);
			csHelpData.m_strHelpImage1 = attrCollection["HelpImage1"].Value;
			csHelpData.m_strHelpImage2 = attrCollection["HelpImage2"].Value;
			csHelpData.m_isAfterActive = bool.Parse(attrCollection["AfterActive"].Value);

			alHelpData.Add(csHelpData);
		}

		// TutorialManager compares only the next entry, so the pages must be in zone-step order.
		alHelpData.Sort(new HelpStepComparer());
		return alHelpData;
	}

	private class HelpStepComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return ((TutorialHelpData)x).m_nZoneStep.CompareTo(((TutorialHelpData)y).m_nZoneStep);
		}
	}
}
