using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

public class BootTests
{
	private const string OPTION_FILE = "_BobsleighXOptionData.xml";
	private const string RANK_FILE = "_BobsleighXSaveData.xml";
	private const string BASIC_FILE = "_BobBasic.dat";

	[Fact]
	public void J1_BootMakesTheSaveFilesThenReadsThemAtTheNextStart()
	{
		// First start: the save files are made, the loading image turns while 2_MainScene loads,
		// and that load starts when the ad check times out (checks at 1, 1.5, 2, 2.5 and 3 s).
		string strFirst = GameRun.Fresh();
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		foreach (string strFile in new[] { OPTION_FILE, RANK_FILE, BASIC_FILE })
		{
			Assert.True(File.Exists(Path.Combine(strFirst, strFile)), strFile);
		}
		CUIBase ubLoading = GameRun.Get<CUIBase>("LodingImage");
		Assert.False(ubLoading.gameObject.activeInHierarchy);
		GameRun.Until(() => LoadingManager.m_LodingProcess != null, 5f);
		Assert.InRange(Time.time, 2.99f, 3.03f);
		Assert.True(CXMLManager.m_isInitAdMob);
		HashSet<Texture> setFrames = new HashSet<Texture>();
		GameRun.Until(() =>
		{
			if (ubLoading.gameObject.activeInHierarchy && ubLoading.m_texShow != null) setFrames.Add(ubLoading.m_texShow);
			return LoadingManager.m_LodingProcess == null;
		}, 3.5f);
		Assert.True(setFrames.Count >= 2, "loading frames shown: " + setFrames.Count);
		Assert.False(ubLoading.gameObject.activeInHierarchy);
		Assert.Equal(Scenes.MAIN_SCENE, Application.loadedLevelName);

		// Next start, 17 minutes after the last ticket was used, with the music turned off:
		// the files are read, the music stays off, and two tickets come back (60 s toward the next).
		Edit(Path.Combine(strFirst, OPTION_FILE), "Option", "nBGM", "0");
		Edit(Path.Combine(strFirst, BASIC_FILE), "ImportData", "Point", "250", "Ticket", "2", "EndTime", Ago(2 * 480 + 60));
		string strNext = GameRun.Fresh();
		foreach (string strFile in new[] { OPTION_FILE, RANK_FILE, BASIC_FILE })
		{
			File.Copy(Path.Combine(strFirst, strFile), Path.Combine(strNext, strFile));
		}
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		Assert.Equal(4, CXMLManager.GetTicketNo());
		Assert.InRange(CXMLManager.GetRemainSecond(), 60, 62);
		Assert.Equal("4", Attribute(Path.Combine(strNext, BASIC_FILE), "ImportData", "Ticket"));
		GameRun.Until(() => Application.loadedLevelName == Scenes.MAIN_SCENE && LoadingManager.m_LodingProcess == null, 5f);
		Assert.False(LoadingManager.GetSoundManager().m_isBGM_On);
		Assert.True(LoadingManager.GetSoundManager().m_isSound_On);
		Assert.Equal("250", GameRun.Text("CoinInfo"));
	}

	[Fact]
	public void J24_SpriteCameraAndUiFollowTheScreenSize()
	{
		GameRun.Fresh();
		Screen.SetSize(1280, 720);	// design size 640x480: x2, y1.5
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		GameRun.Until(() => Application.loadedLevelName == Scenes.MAIN_SCENE && LoadingManager.m_LodingProcess == null, 5f);

		SpriteCamera clsCam = LoadingManager.SpriteCamera();
		AssertVector(new Vector3(640f, 360f, 0f), clsCam.transform.position);
		Assert.Equal(360f, clsCam.GetComponent<Camera>().orthographicSize);
		AssertVector(new Vector3(2f, 1.5f, 1f), GameRun.Get<SpriteText>("CoinInfo").transform.localScale);

		// The option page's phone mesh: built at design (512, 144), size 20.
		GameRun.Do("click 3.Option", "click 1.Control", "wait 0.1");	// tilt control: the phone mesh shows
		Transform trsMesh = GameRun.Get<MeshUI>("PhoneStatus").transform;
		AssertVector(new Vector3(1024f, 216f, 0f), trsMesh.position);
		AssertVector(new Vector3(40f, 20f, 30f), trsMesh.localScale);
	}

	[Theory]
	[InlineData("nVibrateMode", 1)]	// an older file: the camera mode is reset to the follow camera
	[InlineData("nTipPlay", 0)]
	public void AnOptionFileWithoutANewerKeyIsRewritten(string strMissing, int nCameraMode)
	{
		string strData = GameRun.Fresh();
		string strFile = Path.Combine(strData, OPTION_FILE);
		CXMLManager.Init();
		Edit(strFile, "Option", "nCameraMode", "0", "nBGM", "0", "nVibrateMode", "1", "nTipPlay", "1");
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.Load(strFile);
		((XmlElement)xmlDoc.GetElementsByTagName("Option")[0]).RemoveAttribute(strMissing);
		xmlDoc.Save(strFile);

		CXMLManager.Init();
		Assert.Equal("0", Attribute(strFile, "Option", strMissing));
		Assert.Equal(nCameraMode.ToString(), Attribute(strFile, "Option", "nCameraMode"));
		Assert.Equal("0", Attribute(strFile, "Option", "nBGM"));
		Assert.Equal(0, CXMLManager.GetOptionData().m_nBGM);
		Assert.Equal(nCameraMode, CXMLManager.GetOptionData().m_nCameraMode);
	}

	[Fact]
	public void TheOldEncryptedDataIsMigratedAndDeleted()
	{
		// An install of the old version: only _BobData.dat, written by the game's own encrypting writer.
		string strData = GameRun.Fresh();
		CXMLManager.Init();		// sets up the game's key
		File.Delete(Path.Combine(strData, BASIC_FILE));
		XmlDocument xmlOld = new XmlDocument();
		xmlOld.LoadXml("<OptionData2><ImportData Point=\"777\" BobSelect=\"1\" BobSlot=\"01555\" Membership=\"110000000000000\""
			+ " Ticket=\"5\" EndTime=\"0\" AutoStartBuy=\"1\" AutoStart=\"1\" AdMob=\"0\" /></OptionData2>");
		object key = typeof(CXMLManager).GetField("m_CryptoProvider", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		typeof(CXMLManager).GetMethod("SerializeEncryptObject", BindingFlags.NonPublic | BindingFlags.Static)
			.Invoke(null, new object[] { xmlOld, typeof(XmlDocument), key });
		string strOld = Path.Combine(strData, "_BobData.dat");
		Assert.DoesNotContain("777", File.ReadAllText(strOld));

		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		Assert.False(File.Exists(strOld));
		Assert.Equal(777, CXMLManager.GetCoin());
		Assert.Equal(1, CXMLManager.GetSelectBob());
		Assert.True(CXMLManager.IsMembership(1));
		string strBasic = Path.Combine(strData, BASIC_FILE);
		Assert.Equal("777", Attribute(strBasic, "ImportData", "Point"));
		Assert.Equal("01555", Attribute(strBasic, "ImportData", "BobSlot"));
		Assert.Equal("0", Attribute(strBasic, "ImportData", "AdMob"));
	}

	[Theory]
	[InlineData(1, 480 + 100, 2, 100)]		// one ticket per 8 minutes, the rest counts toward the next
	[InlineData(4, 2 * 480 + 10, 5, 0)]		// no more than 5
	[InlineData(7, 3 * 480 + 10, 7, 0)]		// 5 or more (bought): nothing recharged
	public void TicketsRechargeByElapsedTimeUpToFive(int nTickets, int nSecondsAgo, int nExpected, int nRemain)
	{
		string strData = GameRun.Fresh();
		CXMLManager.Init();
		Edit(Path.Combine(strData, BASIC_FILE), "ImportData", "Ticket", nTickets.ToString(), "EndTime", Ago(nSecondsAgo));
		CXMLManager.Init();
		Assert.Equal(nExpected, CXMLManager.GetTicketNo());
		Assert.InRange(CXMLManager.GetRemainSecond(), nRemain, nRemain + 2);
		Assert.Equal(nExpected.ToString(), Attribute(Path.Combine(strData, BASIC_FILE), "ImportData", "Ticket"));
		CXMLManager.Init();																// a restart at once grants nothing more
		Assert.Equal(nExpected, CXMLManager.GetTicketNo());
		Assert.InRange(CXMLManager.GetRemainSecond(), nRemain, nRemain + 2);
	}

	/// <summary>EndTime as the game writes it (SetEndTime): an OLE date, some seconds ago.</summary>
	private static string Ago(int nSeconds)
	{
		return DateTime.Now.AddSeconds(-nSeconds).ToOADate().ToString();
	}

	private static void Edit(string strFile, string strTag, params string[] szPairs)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.Load(strFile);
		XmlElement element = (XmlElement)xmlDoc.GetElementsByTagName(strTag)[0];
		for (int i = 0; i < szPairs.Length; i += 2)
		{
			element.SetAttribute(szPairs[i], szPairs[i + 1]);
		}
		xmlDoc.Save(strFile);
	}

	private static string Attribute(string strFile, string strTag, string strName)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.Load(strFile);
		return ((XmlElement)xmlDoc.GetElementsByTagName(strTag)[0]).GetAttribute(strName);
	}

	private static void AssertVector(Vector3 v3Expected, Vector3 v3Actual)
	{
		Assert.True((v3Expected - v3Actual).magnitude < 0.001f, "expected " + v3Expected + ", got " + v3Actual);
	}
}
