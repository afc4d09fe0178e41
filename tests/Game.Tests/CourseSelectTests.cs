// Course select (J9) and its shops and dialogs (J10-J15), run from the main menu's start button.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that check the purchase log start a GameServer on port 0, and Boot then reads the port
/// back from server.Port; each of those tests stops the server in finally.
/// </summary>
public class CourseSelectTests
{
	/// <summary>GameRun.Boot; with the server, until the client is connected.</summary>
	private static string Boot(GameServer server = null)
	{
		// Without a server the plain boot is enough. With one, the client gets the server's
		// address and port, and the wait lasts until NetManager reports the network up, at most 5
		// s.
		if (server == null) return GameRun.Boot();
		string strData = GameRun.Boot("127.0.0.1", server.Port);
		GameRun.Until(() => NetManager._IsNetworkOK(), 5f, true);
		return strData;
	}

	/// <summary>The main menu's start button, until the course select is loaded.</summary>
	private static void ClickStart()
	{
		GameRun.Do("click Start");
		// Waits up to 10 s for two things at once: the course scene by name and no loading process
		// still running.
		GameRun.Until(() => Application.loadedLevelName == Scenes.COURSE_SCENE && LoadingManager.m_LodingProcess == null, 10f);
	}

	private static string ToCourseSelect(GameServer server = null)
	{
		string strData = Boot(server);
		ClickStart();
		return strData;
	}

	private static GameServer StartServer()
	{
		GameServer server = new GameServer();
		server.Start("127.0.0.1", 0);
		return server;
	}

	/// <summary>The paid-info lines the server has kept, once there are that many.</summary>
	private static string[] PaidLog(GameServer server, int nCount)
	{
		// Polls until the server has kept at least nCount lines, then reads the log again, so the
		// result may hold more lines than nCount.
		GameRun.Until(() => server.GetPaidLog().Length >= nCount, 5f, true);
		return server.GetPaidLog();
	}

	/// <summary>A value of the saved basic data (_BobBasic.dat).</summary>
	private static string Saved(string strData, string strName)
	{
		// Reads the file from disk on each call, so it shows what the game last saved, not values
		// held only in memory.
		return XDocument.Load(Path.Combine(strData, "_BobBasic.dat")).Descendants("ImportData").First().Attribute(strName).Value;
	}

	private static bool IsOn(string strButton)
	{
		// A button counts as on when its m_isNoUse flag is clear.
		return !GameRun.Get<CUIBase>(strButton).m_isNoUse;
	}

	private static bool IsShown(string strObject)
	{
		// True if any object of that name is active in the hierarchy; inactive objects with the
		// same name are ignored.
		return HostPlayer.Objects.Any(o => o.name == strObject && o.activeInHierarchy);
	}

	[Fact]
	public void J9_CourseSelectShowsRecordsLockSlotsScrollsAndAsksMyRank()
	{
		GameServer server = StartServer();
		try
		{
			// Another player's best on the server; this player's own best, two stars, on course 1.
			Boot(server);
			NetManager._RecordReg("Anna", 0, 50000, 90, 3, 10000, 20000, 30000, 410, 1);
			GameRun.Until(() => server.GetRecords().Length == 1, 5f, true);
			// The second boot starts with the record just registered, fetched as the server's top
			// for course 0.
			Boot(server);
			GameRun.Until(() => GameRun.Get<DataManager>("DataManager").GetServerTopData(0).m_dwRecord == 50000, 5f, true);
			// Saved locally: 60000 shows as 01:00.000, slower than the server's 50000 shown as
			// 00:50.000, so Anna is on row 0 and Bo on row 1.
			CCourseRankData clsMine = new CCourseRankData { m_nCourseID = 0, m_szName = "Bo", m_nRecord = 60000, m_nGainStar = 2 };
			clsMine.m_vecTime.AddRange(new[] { 11000, 22000, 33000 });
			CXMLManager.SaveRank(clsMine);
			ClickStart();

			Assert.Equal(new[] { "Anna", "00:50.000", "Bo", "01:00.000" },
				new[] { GameRun.Text("RecordName0"), GameRun.Text("RecordTime0"), GameRun.Text("RecordName1"), GameRun.Text("RecordTime1") });
			// The star texture's name carries the number of stars gained, 2 here.
			Assert.Equal("m_texStarGain_2", GameRun.Get<CUIBase>("00.StarGain").m_texShow.name);
			Assert.Equal("m_texStarGain_4", GameRun.Get<CUIBase>("01.StarGain").m_texShow.name);	// no record
			Assert.Equal(Define.BobInfo_Name[0], GameRun.Text("CourseInfo0"));
			Assert.True(IsOn("0.Slot") && !IsOn("1.Slot"));		// the red sled in slot 0, the rest empty
			// Gauge x is 249 + 0.4 × 108 = 292.2, checked to two decimal places.
			Assert.Equal(249f + 0.4f * 108f, GameRun.Get<CUIBase>("GaugeBar0").GetPosition().x, 2);
			Assert.Equal("0 / 5", GameRun.Text("UpgradeText0"));

			// Course 6 is past the last course reached and has no pass: locked, start disabled.
			GameRun.Do("click 05.Panel");
			Assert.Equal(Define.BobInfo_Name[5], GameRun.Text("CourseInfo0"));
			Assert.Equal(Define.STRING_NEXTCOURSE, GameRun.Text("PointNotice2"));
			Assert.False(IsOn("4.Start"));
			GameRun.Do("click 00.Panel");
			Assert.True(IsOn("4.Start"));

			// Auto-start not bought: the package shop.
			GameRun.Do("click AutoStart");
			Assert.True(IsShown("DlgBuyCoin"));
			GameRun.Do("click PackageExit");

			// Notices rotate every 10 s.
			string strNotice = GameRun.Text("PointNotice0");
			GameRun.Do("wait 10");
			// Texts are compared, so this holds only if the next notice differs from the first.
			Assert.NotEqual(strNotice, GameRun.Text("PointNotice0"));

			// Scroll by button and by a swipe right of x 580: the course names stay on their rows.
			CUIBase ubRow = GameRun.Get<CUIBase>("00.Panel");
			SpriteText sptRow = GameRun.Get<SpriteText>("00.CourseName");
			float fTop = ubRow.transform.position.y;
			GameRun.Do("click ScrollDown", "wait 1");
			// One button step moves each row up 55 units.
			Assert.Equal(fTop + 55f, ubRow.transform.position.y, 2);
			GameRun.Do("drag 700 200 700 270", "wait 1");		// 70 pixels up: three rows more
			// One step from the button plus three from the swipe: 4 × 55 = 220 above the starting
			// y.
			Assert.Equal(fTop + 4 * 55f, ubRow.transform.position.y, 2);
			// The course name moves with its panel.
			Assert.Equal(ubRow.transform.position.y, sptRow.transform.position.y, 2);
			Assert.Equal(600f, sptRow.transform.position.x, 2);	// where the scene put it (design 480, camera x1.25)
			Assert.Equal(new[] { 1f, 1f, 0f, 0f },		// rows 4..10 show now, 11 is below the band
				new[] { GameRun.Get<CUIBase>("10.Panel").m_fAlpha, GameRun.Get<SpriteText>("10.CourseName").Color.a,
						GameRun.Get<CUIBase>("11.Panel").m_fAlpha, GameRun.Get<SpriteText>("11.CourseName").Color.a });
			// Once the list is scrolled down, scrolling up becomes available.
			Assert.True(IsOn("ScrollUp"));

			// Start asks the server for my rank: one faster record there.
			GameRun.Do("click 4.Start");
			// Anna's 50000 beats the saved 60000, so the world rank that comes back is 2.
			GameRun.Until(() => GameRun.Get<DataManager>("DataManager").m_clsMyRank.m_dwWorldRank == 2, 5f, true);
		}
		finally
		{
			// Runs even after a failed assertion, so the server does not stay up.
			server.Stop();
		}
	}

	[Fact]
	public void J10_UpgradeTakesCoinsSavesTheLevelAndIsLogged()
	{
		GameServer server = StartServer();
		try
		{
			string strData = ToCourseSelect(server);
			GameRun.Do("click 5.Upgrade");
			// Nitro at level 0 costs 100, and the boot leaves exactly 100 coins.
			Assert.Equal(new[] { "0 / 5", "100" }, new[] { GameRun.Text("UpgradeLevel0"), GameRun.Text("UpgradePrice0") });

			GameRun.Do("click 0.UpgradeNitro");
			Assert.Equal(new[] { "1 / 5", "200" }, new[] { GameRun.Text("UpgradeLevel0"), GameRun.Text("UpgradePrice0") });
			// 100 - 100 = 0 coins left.
			Assert.Equal(0, CXMLManager.GetCoin());
			// There is one digit per sled and kind, three kinds per sled, so digit 0 is sled 0's
			// nitro, now level 1.
			Assert.Equal("100000000000000", Saved(strData, "BobUpgrade"));
			// kind=500 is the upgrade entry; value is the coins spent.
			Assert.Contains("kind=500 result=0 value=100", PaidLog(server, 1)[0]);

			// With 0 coins the side upgrade is refused and its level stays 0.
			GameRun.Do("click 1.UpgradeSide");
			Assert.Equal(Define.STRING_UPGRADEPOINTLESS, GameRun.Text("NoticeText"));
			Assert.Equal("0 / 5", GameRun.Text("UpgradeLevel1"));

			// At the top level the price shows dashes and the button is off.
			CXMLManager.SetUpgradeLevel(0, 2, 5);
			GameRun.Do("wait 2.1", "click UpgradeExit", "click 5.Upgrade");
			Assert.Equal("-----", GameRun.Text("UpgradePrice2"));
			Assert.False(IsOn("2.UpgradeInterval"));
			// Only the paid upgrade was logged; the refused one and the direct level change added
			// nothing.
			Assert.Single(server.GetPaidLog());
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void J11_BuyingASledTakesCoinsFillsASlotAndIsLogged()
	{
		GameServer server = StartServer();
		try
		{
			string strData = ToCourseSelect(server);
			// SetCoin adds to the coins held: 100 + 9900.
			CXMLManager.SetCoin(9900);		// 10000 coins
			GameRun.Do("click 1.BobShop", "click 1_Bob");
			Assert.Equal(Define.STRING_BLUEBOB + Define.STRING_BUYBOBOK, GameRun.Text("NoticeText"));
			// Sled 1 takes the first empty slot, so 05555 becomes 01555.
			Assert.Equal("01555", Saved(strData, "BobSlot"));
			// 10000 - 3000 = 7000.
			Assert.Equal("7000", Saved(strData, "Point"));
			Assert.False(IsOn("1_Bob"));
			Assert.Contains("kind=100 result=0 value=3000", PaidLog(server, 1)[0]);

			GameRun.Do("wait 3", "click 4_Bob");		// 20000 coins
			Assert.Equal(Define.STRING_BUYPOINTLESS, GameRun.Text("NoticeText"));
			GameRun.Do("click BobShopExit");
			// Slot 1 now holds the bought sled, so its button is on.
			Assert.True(IsOn("1.Slot"));

			GameRun.Do("click 1.BobShop");			// owned sleds stay off when the shop opens again
			Assert.True(!IsOn("1_Bob") && IsOn("2_Bob"));
			Assert.False(IsShown("0_Bob"));			// the starting sled (slot 0) is not sold
			Assert.Single(server.GetPaidLog());
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void J12_ACoursePassTakesCoinsSavesTheMembershipAndIsLogged()
	{
		GameServer server = StartServer();
		try
		{
			string strData = ToCourseSelect(server);
			GameRun.Do("click 05.Panel", "click 2.FreePass");
			Assert.Equal(Define.FREEPASS_COIN[5].ToString(), GameRun.Text("FreePassPrice"));
			GameRun.Do("click BuyFreePass");
			// The 100 coins held are short of the pass price.
			Assert.Equal(Define.STRING_BUYPOINTLESS, GameRun.Text("NoticeText"));

			// SetCoin adds, so 100 + the price is held, and 100 is left after the purchase.
			CXMLManager.SetCoin(Define.FREEPASS_COIN[5]);
			GameRun.Do("wait 2", "click BuyFreePass");
			// The notice names course index 5 as Course 6.
			Assert.Equal("the Course 6" + Define.STRING_BUYMEMBERSHIP, GameRun.Text("NoticeText"));
			// Membership digit 5 is set for course 6; digit 0 is already 1 in a new save.
			Assert.Equal("100001000000000", Saved(strData, "Membership"));
			Assert.Equal(100, CXMLManager.GetCoin());
			Assert.Contains("kind=200 result=0 value=" + Define.FREEPASS_COIN[5], PaidLog(server, 1)[0]);

			GameRun.Do("wait 3");			// the dialog closes; course 6 is open now
			Assert.True(IsOn("4.Start"));
			GameRun.Do("click 2.FreePass");
			// The pass is owned now, so its buy button is off.
			Assert.False(IsOn("BuyFreePass"));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void J13_TicketsWithCoinsOrThePackageShopWhenCoinsAreShort()
	{
		GameServer server = StartServer();
		try
		{
			string strData = ToCourseSelect(server);
			GameRun.Do("click TicketShop", "click 5_Ticket");	// 500 coins, 100 held
			Assert.Equal(Define.STRING_BUYPOINTLESS, GameRun.Text("NoticeText"));
			GameRun.Do("wait 3");
			// Short of coins, the ticket dialog gives way to the package shop after the notice.
			Assert.True(IsShown("DlgBuyCoin") && !IsShown("DlgBuyTicket"));
			// The ticket count is unchanged at 5.
			Assert.Equal("5", Saved(strData, "Ticket"));

			// 500 more coins, 600 held.
			CXMLManager.SetCoin(500);
			GameRun.Do("click PackageExit", "click TicketShop", "click 5_Ticket");
			Assert.Equal("5" + Define.STRING_BUYTICKET, GameRun.Text("NoticeText"));
			// 5 + 5 = 10 tickets; 600 - 500 = 100 coins.
			Assert.Equal(new[] { "10", "100" }, new[] { Saved(strData, "Ticket"), Saved(strData, "Point") });
			Assert.Contains("kind=300 result=0 value=500", PaidLog(server, 1)[0]);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void J14_APackagePurchaseFailsGrantsNothingAndIsLogged()
	{
		GameServer server = StartServer();
		try
		{
			string strData = ToCourseSelect(server);
			// The save file before any purchase, compared as text at the end.
			string strBefore = File.ReadAllText(Path.Combine(strData, "_BobBasic.dat"));
			GameRun.Do("click 3.PackageShop", "click 4.Package");
			Assert.Equal(Define.STRING_BUYPOINTFAIL, GameRun.Text("NoticeText"));
			// A package purchase logs kind=0; result=2 marks the failure, and value is the package
			// clicked, 4.
			Assert.Contains("kind=0 result=2 value=4", PaidLog(server, 1)[0]);
			GameRun.Do("wait 4", "click 5.Package", "wait 4", "click PackageExit");

			Assert.Equal(strBefore, File.ReadAllText(Path.Combine(strData, "_BobBasic.dat")));
			// Both attempts, packages 4 and 5, are logged as failures.
			Assert.Equal(2, PaidLog(server, 2).Count(s => s.Contains("result=2")));
			Assert.False(CXMLManager.IsAutoStartBuy());
			Assert.Equal(100, CXMLManager.GetCoin());
			GameRun.Do("click AutoStart");		// still not bought: the shop again
			Assert.True(IsShown("DlgBuyCoin"));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void J15_GhostDrawnForTheFirstCoursesAndChosenForThePrice()
	{
		// No server is needed for the ghost draw.
		ToCourseSelect();
		// After Start and 1.1 s the ghost dialog shows; accepting starts the draw.
		GameRun.Do("click 4.Start", "wait 1.1", "click GhostAccept", "wait 0.2");
		Assert.Equal(Define.STRING_GHOSTSELECTING, GameRun.Text("GhostText"));
		CUIBase[] ubGhosts = Enumerable.Range(0, 5).Select(i => GameRun.Get<CUIBase>("Ghost" + i)).ToArray();
		// While the draw runs, exactly one of the five ghost buttons is lit.
		Assert.Single(ubGhosts, ub => ub.GetButtonManualState() == TOUCH_STATE.TS_TEX1);
		GameRun.Do("wait 3");
		Assert.EndsWith(Define.STRING_GHOSTSELECTED, GameRun.Text("GhostText"));
		// After the draw, the lit ghost is the one kept in m_nRacingID.
		Assert.Equal(TOUCH_STATE.TS_TEX1, ubGhosts[CXMLManager.m_nRacingID].GetButtonManualState());
		// Then course 0's game scene loads within 3 s.
		GameRun.Until(() => Application.loadedLevelName == Scenes.GameSceneName(0), 3f);

		// Course 6 (reached): the player picks; 500 coins for the white ghost is too much.
		Boot();
		// The last course reached is set to 5, which opens course 6 (index 5).
		CXMLManager.SetOptionData(0, 5);
		ClickStart();
		GameRun.Do("click 05.Panel", "click 4.Start", "wait 1.1", "click 4_Ghost");
		// The refusal is shown in red and no ghost is taken.
		Assert.Equal(Define.STRING_CHOICEGHOSTLESS, GameRun.Text("GhostText2"));
		Assert.Equal(Color.red, GameRun.Get<SpriteText>("GhostText2").Color);
		// Ghost 0 is affordable and is taken, and course 6's game scene loads.
		GameRun.Do("click 0_Ghost");
		Assert.Equal(0, CXMLManager.m_nRacingID);
		GameRun.Until(() => Application.loadedLevelName == Scenes.GameSceneName(5), 3f);
	}

	[Fact]
	public void GhostDrawFollowsTheSledsOddsAndAStartNeedsNoDataManager()
	{
		Boot();
		GameObject.Find("DataManager").SetActive(false);	// a course scene with no DataManager, as InitUI allows
		ClickStart();
		// Sled 3 is selected, the one whose draw the assertion below expects to reach every ghost.
		CXMLManager.SetSelectBob(3);
		GameObject objCourse = GameObject.Find("CourseManager");
		// 200 draws through SendMessage, keeping only the distinct racing IDs.
		int[] nDrawn = Enumerable.Range(0, 200).Select(i => { objCourse.SendMessage("GhostAccept"); return CXMLManager.m_nRacingID; }).Distinct().ToArray();
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, nDrawn.OrderBy(n => n));		// the fourth sled meets every ghost

		// Start still opens the ghost dialog while DataManager is inactive.
		GameRun.Do("click 4.Start", "wait 1.1");
		Assert.True(IsShown("GhostAccept"));
	}

	[Theory]
	[InlineData(0, false, false)]	// past the last course reached, no pass
	[InlineData(5, false, true)]	// reached
	[InlineData(0, true, true)]		// a pass
	public void LockByProgressOrMembership(int nLastCourse, bool isPass, bool isOpen)
	{
		Boot();
		// 5 reaches course 6; 0 leaves it locked unless its pass is set.
		CXMLManager.SetOptionData(0, nLastCourse);
		if (isPass) CXMLManager.SetMembership(5);
		ClickStart();
		GameRun.Do("click 05.Panel");
		Assert.Equal(isOpen, IsOn("4.Start"));
		// The panel's manual state tells an open course (TS_TEX1) from a locked one (TS_TEX3).
		Assert.Equal(isOpen ? TOUCH_STATE.TS_TEX1 : TOUCH_STATE.TS_TEX3, GameRun.Get<CUIBase>("05.Panel").GetButtonManualState());
		Assert.Equal(isOpen ? "" : Define.STRING_NEXTCOURSE, GameRun.Text("PointNotice2"));
	}

	[Fact]
	public void SlotStringAndIsExistsBob()
	{
		string strData = Boot();
		// One digit per slot: 0 in slot 0 is the starting sled, and 5 marks an empty slot.
		Assert.Equal("05555", CXMLManager.m_strSlotBob);
		Assert.False(CXMLManager.IsExistsBob(0));		// slot 0 (the starting sled) is not looked at
		Assert.False(CXMLManager.IsExistsBob(3));
		// Each call fills the first slot still holding 5: 05555 becomes 03555, then 03155.
		CXMLManager.SetSlotBob(3);
		CXMLManager.SetSlotBob(1);
		Assert.True(CXMLManager.IsExistsBob(3));
		// Slot 3 is still empty, so its kind reads 5.
		Assert.Equal(new byte[] { 0, 3, 1, 5 }, new[] { CXMLManager.GetSlotBobKind(0), CXMLManager.GetSlotBobKind(1), CXMLManager.GetSlotBobKind(2), CXMLManager.GetSlotBobKind(3) });
		CXMLManager.SetSlotBob(2);
		CXMLManager.SetSlotBob(4);
		CXMLManager.SetSlotBob(2);			// no empty slot left: nothing changes
		// 03155 becomes 03125, then 03124; the third call finds no 5 and is ignored.
		Assert.Equal("03124", Saved(strData, "BobSlot"));
	}

	[Fact]
	public void UpgradeDigitsPerSledAndKind()
	{
		string strData = Boot();
		// Sled 2 goes into slot 1, so the later click on 1.Slot selects it.
		CXMLManager.SetSlotBob(2);
		// Sled 2, kind 1, level 3 sets digit 2 × 3 + 1 = 7 of the 15.
		CXMLManager.SetUpgradeLevel(2, 1, 3);
		Assert.Equal("000000030000000", Saved(strData, "BobUpgrade"));
		// The same kind on sled 0 is untouched.
		Assert.Equal(0, CXMLManager.GetUpgradeLevel(0, 1));

		ClickStart();
		GameRun.Do("click 1.Slot", "click 5.Upgrade");	// the orange sled: prices times 3
		// Nitro at level 0 costs 300 here, three times the 100 it costs on the red sled in J10.
		Assert.Equal(new[] { "0 / 5", "3 / 5", "300", "2400" },
			new[] { GameRun.Text("UpgradeLevel0"), GameRun.Text("UpgradeLevel1"), GameRun.Text("UpgradePrice0"), GameRun.Text("UpgradePrice1") });
	}
}
