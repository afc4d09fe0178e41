// J22: the recording tools of a develop build (the host's --develop), and each recorded file read
// back by the reader of the job that plays it.
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordingTests
{
	[Fact]
	public void J22_DevelopRaceRecordsReviewLessonCoinsGhostAndReplayZones()
	{
		string strData = GameRun.Boot();
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");						// files are written with a dot all the same
		Scenes.m_isDevelop = true;
		try
		{
			GameRun.Do("click Start", "wait 1", "click 00.Panel", "click 4.Start", "wait 2", "click GhostAccept");
			GameRun.Until(() => Application.loadedLevelName == "GameScene_00", 10f);
			GameRun.Do("click Ready", "wait 4", "trigger StartZone", "touch 01.Start_01", "wait 3",
				"press F6",										// ends the full-course recording CountStart began (F5)
				"press F7", "hold Space 1.2", "press F8",		// a part course, with a coin zone on Space
				"trigger 01.Start", "wait 0.3", "trigger 01.End", "trigger FinishZone");
			GameRun.Until(() => File.Exists(Path.Combine(strData, "Resources", "ReplayZone_19.xml")), 15f);
		}
		finally
		{
			Scenes.m_isDevelop = false;
		}

		// Each file read back by the reader of the job that plays it; none is the shipped one.
		ReplayData[] arrReview = Frames(XMLPlayData.LoadFileData(1000));	// the course preview's review of course 0
		Assert.Equal(GAME_STATE.COUNT, arrReview.First().m_eGameState);
		Assert.Equal(GAME_STATE.PLAY, arrReview.Last().m_eGameState);
		ReplayData[] arrLesson = Frames(XMLPlayData.LoadFileData(4));		// the tutorial's next lesson after the shipped 1..3
		Assert.NotEmpty(arrLesson);
		Assert.All(arrLesson, d => Assert.Equal(GAME_STATE.PLAY, d.m_eGameState));
		ReplayData[] arrCoin = Frames(new EventPlayData().LoadFileData("CoinData_00"));	// one frame a 0.5 s while Space is held
		Assert.Equal(3, arrCoin.Length);
		int nBobKind = GameRun.Get<GameManager>("GameManager0").m_nBobKind;
		ReplayData[] arrGhost = Frames(new XMLRacingData().LoadFileData(0, nBobKind));
		string strGhost = "RacingData_00_" + nBobKind + ".xml";									// the run written over the shipped ghost
		Assert.NotEqual(File.ReadAllText(Path.Combine(Program.FindResources(), strGhost)), File.ReadAllText(Path.Combine(strData, "Resources", strGhost)));
		Assert.Equal(GAME_STATE.PLAY, arrGhost.First().m_eGameState);
		Assert.Equal(GAME_STATE.FINISH, arrGhost.Last().m_eGameState);
		ReplayData[] arrZone = Frames(new EventPlayData().LoadFileData("ReplayZone_1"));	// the title event's zone 1: 01.Start..01.End
		Assert.Equal(16, arrZone.Length);
		Assert.All(arrZone, d => Assert.InRange(d.m_v3ReplayPosition.magnitude, 1000f, 5000f));	// read back as written
	}

	private static ReplayData[] Frames(ArrayList alData)
	{
		return alData.Cast<ReplayData>().ToArray();
	}
}
