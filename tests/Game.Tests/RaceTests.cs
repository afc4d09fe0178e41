// Race jobs J16-J21: a race of course 0 played as the player would, from the course select.
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>Boots, starts course 0 from the course select (with or without a ghost), and rides into PLAY.</summary>
	internal static GameManager Race(bool isGhost = false, string strServerIP = "", int nServerPort = 0)
	{
		GameRun.Boot(strServerIP, nServerPort);
		GameRun.Do("click Start");
		GameRun.Until(() => Application.loadedLevelName == Scenes.COURSE_SCENE && LoadingManager.m_LodingProcess == null, 10f, true);
		GameRun.Do("wait 1", "click 4.Start", "wait 1", isGhost ? "click GhostAccept" : "click GhostSkip");
		GameRun.Until(() => Application.loadedLevelName == "GameScene_00" && GameObject.Find("Ready") != null, 15f, true);
		GameManager gm = GameRun.Get<GameManager>("GameManager0");
		GameRun.Do("click Ready");
		Assert.Equal(GAME_STATE.COUNT, gm.m_eGameState);
		GameRun.Until(() => gm.m_eGameState == GAME_STATE.START, 4f);
		GameRun.Do("hold FootHit 0.5", "trigger StartZone", "touch 01.Start_01");
		GameRun.Until(() => gm.m_eGameState == GAME_STATE.PLAY, 3f);
		return gm;
	}

	static string Anim(string strObject)
	{
		return GameRun.Get<ObjAnimation>(strObject).m_szCurAniName;
	}

	/// <summary>A key held down (as the host's `hold`), true once the condition is seen while it is held.</summary>
	static bool WhileHeld(KeyCode eKey, System.Func<bool> condition)
	{
		Input.SetKey(eKey, true);
		bool isSeen = false;
		for (int i = 0; i < 10 && !isSeen; i++)
		{
			HostPlayer.Step();
			isSeen = condition();
		}
		Input.SetKey(eKey, false);
		HostPlayer.Step();
		return isSeen;
	}

	[Fact]
	public void J16_RaceCountsDownStartsSteersTakesTriggersAndFinishes()
	{
		GameManager gm = Race();
		CUIBase ubLeft = GameRun.Get<CUIBase>("ArrowLeft");
		Assert.NotEqual("0.00", GameRun.Text("Text_23"));								// speed on screen
		string strTime = GameRun.Text("Text_24");
		GameRun.Do("wait 0.5");
		Assert.NotEqual(strTime, GameRun.Text("Text_24"));								// the clock runs
		Assert.True(WhileHeld(KeyCode.LeftArrow, () => Anim("Character") == "ArrowLeft" && ubLeft.GetButtonManualState() == TOUCH_STATE.TS_ON));
		CXMLManager.SetOptionData(3, 1);												// control option: tilt
		GameRun.Do("tilt 0.5", "wait 0.1");
		Assert.Equal("ArrowRight", Anim("Character"));
		GameRun.Do("tilt 0");
		CXMLManager.SetOptionData(3, 0);
		GameRun.Do("wait 2");															// the hand brake is free 2 s into the run
		Assert.True(WhileHeld(KeyCode.DownArrow, () => GameRun.Get<CUIBase>("HandBreak").GetButtonManualState() == TOUCH_STATE.TS_ON));

		GameRun.Do("trigger 1.Check");
		Assert.Equal("0.000", GameRun.Text("Text_29"));									// no best yet: no difference
		GameRun.Do("trigger 1.Star", "trigger Coin_01", "trigger RoadSign.0102");
		Assert.False(GameRun.Get<MeshRenderer>("Star_1").enabled);
		Assert.Equal(111, CXMLManager.GetCoin());										// 100 + star 10 + coin 1
		Assert.NotNull(GameObject.Find("RoadSign1"));
		GameRun.Do("touch 04.Jump_01");
		Assert.Equal(-9.8f * 1.5f, Physics.gravity.y, 3);								// jump piece: its gravity
		GameRun.Do("touch 02.Line_01 CrashTop");
		Assert.True(GameRun.Get<UIControl>("UIGame").m_objCrashTop.activeSelf);		// crash flash on the sled view
		Assert.Equal(TOUCH_STATE.TS_DOWN, GameRun.Get<CUIBase>("DisplaySpeed").GetButtonManualState());

		GameRun.Do("click CameraMode");												// the real camera...
		Assert.True(gm.m_objFocusCamera.activeSelf);
		GameRun.Do("touch 09.Curve_02");												// ...gives way to the normal one in a high-camera zone
		Assert.False(gm.m_objFocusCamera.activeSelf);
		GameRun.Do("touch 10.End_01");
		Assert.True(gm.m_objFocusCamera.activeSelf);

		GameRun.Do("wait 1", "trigger FinishZone");
		Assert.Equal(GAME_STATE.FINISH, gm.m_eGameState);
		Assert.True(gm.m_isCourseSuccess);
		Assert.Equal(131, CXMLManager.GetCoin());										// + Finish_Point[0] 20
		Assert.Equal(1, CXMLManager.GetOptionData().m_nLastCourseID);					// next course unlocked
	}

	/// <summary>Rides course 0 from PLAY to the finish through checkpoints and a star, and waits for the result screen.</summary>
	static void RideToResult(GameManager gm)
	{
		GameRun.Do("trigger 1.Check", "wait 0.5", "trigger 1.Star", "trigger 2.Check", "wait 0.5", "trigger 3.Check", "wait 0.5", "trigger FinishZone");
		GameRun.Until(() => GameObject.Find("ResultSuccess") != null && gm.m_eGameState == GAME_STATE.FINISH, 30f, true);
	}

	[Fact]
	public void J17_ResultRegistersTheTypedNameLocallyAndOnTheServerAndPagesTheRanking()
	{
		GameServer server = new GameServer();
		server.Start("127.0.0.1", 0);
		try
		{
			GameManager gm = Race(false, "127.0.0.1", server.Port);
			for (int i = 0; i < 8; i++)																// eight slower local records before
			{
				CCourseRankData rank = new CCourseRankData { m_nCourseID = 0, m_szName = "Old" + i, m_nRecord = 90000 + i };
				rank.m_vecTime.AddRange(new object[] { 1, 2, 3 });
				CXMLManager.SaveRank(rank);
			}
			RideToResult(gm);
			Assert.Matches(@"^00:0\d\.\d{3}$", GameRun.Text("Text_06"));					// time, max speed, local rank
			Assert.NotEqual("0.00", GameRun.Text("Text_07"));
			Assert.Equal("1", GameRun.Text("Text_08"));
			GameRun.Until(() => GameRun.Text("Text_10") == "1", 5f, true);					// my world rank from the server

			GameRun.Do("click RegRecord", @"type \b\b\b\bAn na Maria Lopez", "click RegOK");
			Assert.Equal("AnnaMari", CXMLManager.GetCourseRankData(0, 0).m_szName);			// spaces stripped, 10 typed at most
			Assert.Equal("Old0", CXMLManager.GetCourseRankData(0, 1).m_szName);
			Assert.Equal("AnnaMari", GameRun.Text("Name0"));
			GameRun.Until(() => server.GetRecords().Length == 1, 5f, true);
			Assert.Equal("AnnaMari", server.GetRecords()[0].m_strName);

			GameRun.Do("click RankDown");													// page 2 of the local ranking: the ninth
			Assert.Equal("9", GameRun.Text("Rank0"));
			GameRun.Do("wait 0.5", "drag 700 200 700 100");									// a swipe down: page 1 again
			Assert.Equal("1", GameRun.Text("Rank0"));
			GameRun.Do("click PointInfo", "click PointOK");									// the coin info and back
			Assert.Equal(GAME_STATE.FINISH, gm.m_eGameState);
			GameRun.Do("click WorldRank");
			GameRun.Until(() => GameObject.Find("Name1") == null, 5f, true);				// the server holds one record
			Assert.Equal("AnnaMari", GameRun.Text("Name0"));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void J18_ReplayPlaysTheRecordedRunWithItsCamerasAndEscapeEndsIt()
	{
		GameManager gm = Race();
		Vector3 v3Start = gm.m_trsMove.position;
		GameRun.Do("wait 1", "trigger 01.Start", "wait 0.5", "trigger 01.End", "trigger FinishZone");
		GameRun.Until(() => gm.m_eGameState == GAME_STATE.REPLAY && GameObject.Find("ExitMode") != null, 12f);
		GameRun.Do("wait 0.1");
		Assert.Equal(gm.m_trsMove, gm.m_objNormalCamera.transform.parent);				// zone 0 follows the sled
		Assert.True((gm.m_trsMove.position - v3Start).magnitude < 300f);				// back on the recorded path
		GameRun.Do("press Escape");
		GameRun.Until(() => GameObject.Find("ResultSuccess") != null, 5f);
		Assert.Equal(GAME_STATE.FINISH, gm.m_eGameState);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J19_ShippedGhostRidesBesideTheSledAndTheFinishReportsWinOrLoss(bool isWin)
	{
		GameManager gm = Race(true);
		GameRun.Do("wait 0.5");
		Assert.True(GameRun.Get<MeshRenderer>("Racer").gameObject.activeSelf);			// the drawn ghost rides beside
		Assert.NotNull(GameObject.Find("ShadowPos"));
		if (!isWin)
		{
			GameRun.Do("wait 3");														// past the slowest ghost's finish (2.8 s)
			Assert.Null(GameObject.Find("ShadowPos"));									// the loss hides the ghost's marker...
			GameRun.Do("press P", "wait 0.6", "click PauseContinue");					// ...a pause does not restart the ghost...
		}
		GameRun.Do("trigger FinishZone");												// ...and a finish after it reports no win
		Assert.Equal(GAME_STATE.FINISH, gm.m_eGameState);
		Assert.Equal(isWin ? Define.STRING_RACINGWIN + Define.GHOSTWIN_COIN[CXMLManager.m_nRacingID] + Define.STRING_COINS : "",
			GameRun.Text("Text_28"));
		Assert.Equal(100 + Define.Finish_Point[0] + (isWin ? Define.GHOSTWIN_COIN[CXMLManager.m_nRacingID] : 0), CXMLManager.GetCoin());
	}

	[Fact]
	public void J20_PauseFreezesAndContinueResumesAFailedRunFromTheContinueZone()
	{
		GameManager gm = Race();
		GameRun.Do("click Pause");														// the pause button (P in the next test)
		Assert.Equal(GAME_STATE.PAUSE, gm.m_eGameState);
		Vector3 v3Pos = gm.m_trsMove.position;
		string strTime = GameRun.Text("Text_24");
		GameRun.Do("wait 1");
		Assert.Equal(v3Pos, gm.m_trsMove.position);
		Assert.Equal(strTime, GameRun.Text("Text_24"));
		GameRun.Do("click PauseContinue", "wait 0.2");
		Assert.Equal(GAME_STATE.PLAY, gm.m_eGameState);
		Assert.NotEqual(v3Pos, gm.m_trsMove.position);

		GameRun.Do("trigger 1.Check", "trigger 1.Continue");							// a continue zone after a checkpoint
		Vector3 v3Zone = gm.m_trsMove.position;
		GameRun.Do("wait 1", "trigger Mountain");										// a crash: the continue is offered
		Assert.Equal(GAME_STATE.PAUSE, gm.m_eGameState);
		GameRun.Do("wait 0.5", "click PauseContinue");
		Assert.Equal(GAME_STATE.PLAY, gm.m_eGameState);
		Assert.True((gm.m_trsMove.position - v3Zone).magnitude < 20f);					// back at the zone
	}

	[Fact]
	public void J20_ResultButtonsRestartNextCourseAndExit()
	{
		GameManager gm = Race();
		GameRun.Do("trigger FinishZone");
		GameRun.Until(() => GameObject.Find("ResultSuccess") != null, 30f);
		GameRun.Do("press P", "wait 0.6", "click PauseContinue", "wait 1");				// a pause on the result screen resumes it
		Assert.Equal(GAME_STATE.FINISH, gm.m_eGameState);
		GameRun.Do("wait 1.1", "click Next");
		GameRun.Until(() => Application.loadedLevelName == "GameScene_01" && GameObject.Find("Ready") != null, 5f);
		int nTicket = CXMLManager.GetTicketNo();
		GameRun.Do("click Ready", "wait 4", "press P", "click PauseStop", "wait 1.1");	// course 1 has no pass
		Assert.NotNull(GameObject.Find("Restart"));
		Assert.Null(GameObject.Find("Next"));											// a failed run offers no next course
		GameRun.Do("click Restart");
		GameRun.Until(() => GameObject.Find("Ready") != null, 5f);
		Assert.Equal("GameScene_01", Application.loadedLevelName);
		Assert.Equal(nTicket - 1, CXMLManager.GetTicketNo());
		GameRun.Do("click Ready", "wait 4", "press P", "click PauseStop", "wait 1.1", "click Exit");
		GameRun.Until(() => Application.loadedLevelName == Scenes.COURSE_SCENE, 5f);
	}

	[Fact]
	public void J21_TipTriggerShowsItsPagesAndPausesTheRaceUntilNext()
	{
		GameManager gm = Race();
		GameRun.Do("trigger GameTip_02");
		Assert.Equal(GAME_STATE.PAUSE, gm.m_eGameState);
		Assert.Equal(Define.TIPDATA02_01, GameRun.Text("Text_35"));
		GameRun.Do("click TipNext", "click TipNext");
		Assert.Equal(Define.TIPDATA02_03, GameRun.Text("Text_35"));
		Assert.Equal(GAME_STATE.PAUSE, gm.m_eGameState);
		GameRun.Do("click TipNext");
		Assert.Equal(GAME_STATE.PLAY, gm.m_eGameState);
		Assert.Equal(2, CXMLManager.GetOptionData().m_nTipPlay);						// saved: tips 1 and 2 are not shown again
		GameRun.Do("trigger GameTip_01");
		Assert.Equal(GAME_STATE.PLAY, gm.m_eGameState);
		GameRun.Do("trigger GameTip_03", "click TipNext", "trigger GameTip_04");		// the later tips, one page each
		Assert.Equal(Define.TIPDATA04_01, GameRun.Text("Text_35"));
		GameRun.Do("click TipNext");
		Assert.Equal(GAME_STATE.PLAY, gm.m_eGameState);
	}
}
