// Rules the race jobs rest on: the local ranking, lap differences, coin amounts, the continue offer, the restart ticket.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceRuleTests
{
	/// <summary>
	/// Saves a course-0 rank whose three split times are nChk1, 2×nChk1 and 3×nChk1, stored as
	/// boxed objects in m_vecTime.
	/// </summary>
	static void SaveRank(string strName, int nRecord, int nChk1 = 0)
	{
		CCourseRankData rank = new CCourseRankData { m_nCourseID = 0, m_szName = strName, m_nRecord = nRecord };
		rank.m_vecTime.AddRange(new object[] { nChk1, nChk1 * 2, nChk1 * 3 });
		CXMLManager.SaveRank(rank);
	}

	[Fact]
	public void SaveRankInsertsInRecordOrderAndGetRankFindsThePlace()
	{
		GameRun.Boot();
		Assert.Equal(1, CXMLManager.GetRank(0, 50000));									// empty list
		SaveRank("B", 50000);
		SaveRank("A", 40000);
		// Records sort A 40000, C 50000, B 50000, D 60000: the later of two equal records goes
		// first.
		SaveRank("C", 50000);															// an equal record goes before
		SaveRank("D", 60000);
		Assert.Equal(new[] { "A", "C", "B", "D" }, CXMLManager.GetCourseRankGroup(0, 5).Cast<CCourseRankData>().Select(r => r.m_szName));
		// The rank document keeps 100 Level_1 entries after four saves, so each save drops the
		// last slot.
		Assert.Equal(100, CXMLManager.m_xmlRankDoc.GetElementsByTagName("Level_1").Count);	// the last slot makes room
		// 50000 ranks 2, ahead of the equal C; 55000 comes after A, C and B, so it ranks 4; 70000
		// comes after all four, so it ranks 5.
		Assert.Equal(2, CXMLManager.GetRank(0, 50000));
		Assert.Equal(4, CXMLManager.GetRank(0, 55000));
		Assert.Equal(5, CXMLManager.GetRank(0, 70000));
		Assert.Equal(1, CXMLManager.GetRank(1, 70000));									// another course
	}

	[Fact]
	public void CheckLapIsTheDifferenceToTheFirstRank()
	{
		GameRun.Boot();
		Assert.Equal(0, CXMLManager.CheckLap(0, 1, 12000));								// no record: no difference
		SaveRank("A", 40000, 10000);
		SaveRank("B", 45000, 9000);
		// Only first-rank A counts. A's splits are 10000, 20000 and 30000 with a record of 40000,
		// so 12000−10000 = 2000, 19000−20000 = −1000, 30000−30000 = 0, and at checkpoint 4 the
		// record gives 41500−40000 = 1500.
		Assert.Equal(2000, CXMLManager.CheckLap(0, 1, 12000));							// against A, not the faster split of B
		Assert.Equal(-1000, CXMLManager.CheckLap(0, 2, 19000));
		Assert.Equal(0, CXMLManager.CheckLap(0, 3, 30000));
		Assert.Equal(1500, CXMLManager.CheckLap(0, 4, 41500));
	}

	[Theory]
	[InlineData("", 0, 4, 0)]
	[InlineData("GainStar", 0, 4, 10)]
	[InlineData("Finish", 5, 4, 50)]
	[InlineData("Coin_03", 0, 4, 1)]
	[InlineData("GhostWin", 0, 2, 100)]
	[InlineData("GhostLoss", 5, 3, -250)]
	[InlineData("GhostLoss", 5, 1, 0)]
	[InlineData("GhostLoss", 4, 4, 0)]
	public void CoinGainPaysByName(string strName, int nCourse, int nGhost, int nCoins)
	{
		GameRun.Boot();
		// SetCoin adds to the 100 a boot holds, which gives the base of 1000 in the assert below.
		CXMLManager.SetCoin(900);
		// CoinGain reads the ghost ID from here; GhostLoss costs 250 with ghost 3 on course 5, but
		// nothing with ghost 1 on course 5 or ghost 4 on course 4.
		CXMLManager.m_nRacingID = nGhost;
		HostPlayer.LoadScene(Scenes.GameSceneName(nCourse));
		GameRun.Get<UIControl>("UIGame").CoinGain(strName);
		Assert.Equal(1000 + nCoins, CXMLManager.GetCoin());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FinishOffersTheContinueTwiceOnlyAfterACheckpointAndAContinueZone(bool isCheckFirst)
	{
		GameManager gm = RaceTests.Race();
		// With a checkpoint first, crashes 1 and 2 each offer the continue (PAUSE) and crash 3
		// finishes the run. Using "wait 0" instead of the checkpoint makes the first crash finish
		// it at once.
		GameRun.Do(isCheckFirst ? "trigger 1.Check" : "wait 0", "trigger 1.Continue");
		for (int i = 0; i < 3; i++)
		{
			GameRun.Do("wait 0.6", "trigger Mountain");
			if (!isCheckFirst || i == 2) break;
			Assert.Equal(GAME_STATE.PAUSE, gm.m_eGameState);								// the continue offer
			GameRun.Do("click PauseContinue");
			Assert.Equal(GAME_STATE.PLAY, gm.m_eGameState);
		}
		Assert.Equal(GAME_STATE.FINISH, gm.m_eGameState);
		Assert.False(gm.m_isCourseSuccess);
		Assert.NotNull(GameObject.Find("ResultFail"));
	}

	[Fact]
	public void UserRecordingRewindsToTheContinueZoneAndKeepsItsPrecision()
	{
		RaceTests.Race(true);															// a ghost race: the racing control runs
		RacingManager clsRacing = GameRun.Get<RacingManager>("RacingManager");
		clsRacing.m_isSaveUser = true;													// as a scene sets it
		// The recorded-frame list is private, so it is read by reflection; the count at the zone
		// is the mark.
		ArrayList alUser = Private<ArrayList>(clsRacing.m_clsRacingControl, "m_alUserRacingData");
		GameRun.Do("wait 0.2", "trigger 1.Check", "trigger 1.Continue");
		int nMark = alUser.Count;
		GameRun.Do("wait 1", "trigger Mountain", "wait 0.5", "click PauseContinue");
		// After the continue, frames from past the zone are dropped; up to two new frames may
		// already have been added.
		Assert.InRange(alUser.Count, nMark, nMark + 2);									// the frames after the zone are dropped
		GameRun.Do("trigger FinishZone", "wait 0.1");
		string[] szFirst = Private<string>(clsRacing.m_clsRacingControl, "m_strUserRacingData").Split('/');
		// The second '/' field is the rotation written as "(x, y, z, w)"; float.Parse uses the
		// invariant culture that Fresh sets.
		float[] fRotation = szFirst[1].Trim('(', ')').Split(", ").Select(float.Parse).ToArray();
		Assert.InRange(fRotation.Sum(f => f * f), 0.999f, 1.001f);						// a unit quaternion, not rounded to 0.1
	}

	[Fact]
	public void RestartStaysOffWithoutTheCoinsOfTheGhostAboveCourse4()
	{
		GameRun.Boot();
		// The test expects Restart to be marked unusable on a failed run and a click on it to keep
		// the result screen.
		CXMLManager.m_nRacingID = 3;													// 250 coins; the player has 100
		HostPlayer.LoadScene(Scenes.GameSceneName(5));
		GameRun.Do("click Ready", "wait 4", "press P", "click PauseStop", "wait 1.5");
		Assert.True(GameRun.Get<CUIBase>("Restart").m_isNoUse);
		GameRun.Do("click Restart", "wait 0.5");
		Assert.NotNull(GameObject.Find("Restart"));										// no restart
	}

	static T Private<T>(object target, string strField)
	{
		// Looks up a non-public instance field on the runtime type; a wrong name gives a null
		// field and a failing call.
		return (T)target.GetType().GetField(strField, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
	}

	[Theory]
	[InlineData(0, 5)]																	// course 0: its pass is held from the start
	[InlineData(1, 4)]
	public void RestartTakesATicketOnlyWithoutThePass(int nCourse, int nTickets)
	{
		GameRun.Boot();
		HostPlayer.LoadScene(Scenes.GameSceneName(nCourse));
		GameRun.Get<GameManager>("GameManager" + nCourse).ReStart();
		// A fresh boot holds 5 tickets: course 0 keeps 5 and course 1 drops to 4. The course scene
		// must then reload once loading ends.
		Assert.Equal(nTickets, CXMLManager.GetTicketNo());
		GameRun.Until(() => LoadingManager.m_LodingProcess == null, 5f);
		Assert.Equal(Scenes.GameSceneName(nCourse), Application.loadedLevelName);
	}
}
