// Main menu jobs: J3 pages, J4 title event, J5 tutorial, J6 course preview, J7 options,
// J8 leave the game, and the rules they rest on.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	/// <summary>
	/// Page objects in the same order as the MainManager buttons, so index i of this array is the
	/// page that button i shows; J3 and the out-of-range test both rely on that pairing.
	/// </summary>
	private static readonly string[] s_strPages = { "TitleBack", "TutorialBack", "PreviewlBack", "OptionBack" };

	/// <summary>
	/// Returns the first object of that name in the host's list, and throws if there is none. The
	/// list must hold inactive objects too, because several asserts read a false activeSelf from
	/// its result.
	/// </summary>
	private static GameObject Obj(string strName)
	{
		return HostPlayer.Objects.First(o => o.name == strName);
	}

	private static Transform Sled()
	{
		// GameObject.Find sees only active objects, so this works only while course 0's manager is
		// active; the transform returned is the one that moves.
		return GameObject.Find("GameManager0").GetComponent<GameManager>().m_trsMove;
	}

	private static Vector3 Frame(string strFile, int nIndex)
	{
		// Loads the file again on every call and casts the entry at nIndex to ReplayData. The
		// tests compare the returned position with the sled's position by exact equality, so the
		// parsed value must match the played one bit for bit.
		return ((ReplayData)new EventPlayData().LoadFileData(strFile)[nIndex]).m_v3ReplayPosition;
	}

	/// <summary>The options as the next boot reads them back from the option file.</summary>
	private static COptionData SavedOptions()
	{
		// Replacing the in-memory options before Init means any value read afterwards comes from
		// what Init loads from the option file, not from what the test set in memory.
		CXMLManager.m_clsOptionData = new COptionData();
		CXMLManager.Init();
		return CXMLManager.GetOptionData();
	}

	[Fact]
	public void J3_EachMenuButtonShowsItsPageAloneAndIsHighlighted()
	{
		GameRun.Boot();
		CUIBase[] ubButtons = Obj("MainManager").GetComponent<MainManager>().m_uiMainButton;
		// Visits pages 1, 2 and 3 and ends on 0, the title page a boot starts on. After each click
		// exactly one page is active and only its button shows TS_TEX2.
		foreach (int nPage in new[] { 1, 2, 3, 0 })
		{
			GameRun.Do("click " + ubButtons[nPage].name);
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(i == nPage, Obj(s_strPages[i]).activeSelf);
				Assert.Equal(i == nPage ? TOUCH_STATE.TS_TEX2 : TOUCH_STATE.TS_TEX0, ubButtons[i].GetButtonManualState());
			}
		}
		// A fresh data folder starts with 100 coins, and switching pages leaves that count
		// unchanged.
		Assert.Equal("100", GameRun.Text("CoinInfo"));
	}

	[Fact]
	public void J4_TitleEventReplaysTheZonesWithTheirCamerasAndRestoresTheState()
	{
		GameRun.Boot();
		// This is set after Boot, because Fresh resets the culture to invariant; the next line
		// checks that file parsing does not follow the device culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");							// a device whose decimal mark is a comma
		Assert.Equal(new Vector3(1099.7331f, 1039.9058f, 2349.7174f), Frame("ReplayZone_0", 1));	// as the file writes it
		GameRun.Do("click 1.Tutorial", "click 0.Title");
		GameManager gm = GameRun.Get<GameManager>("GameManager0");
		EventManager clsEvent = GameRun.Get<EventManager>("EventManager");
		Assert.Equal(GAME_STATE.EVENT, gm.m_eGameState);

		// The last frame of each of the five zone files; the sled resting exactly on one of these
		// marks which zone has just played.
		Vector3[] v3ZoneEnds = Enumerable.Range(0, 5).Select(i => new EventPlayData().LoadFileData("ReplayZone_" + i))
			.Select(al => ((ReplayData)al[al.Count - 1]).m_v3ReplayPosition).ToArray();
		bool[] isZoneSeen = new bool[5];
		GameRun.Until(() =>
		{
			// Vector3 equality here is exact, so this gives -1 while the sled is between zone
			// ends.
			int i = System.Array.IndexOf(v3ZoneEnds, gm.m_trsMove.position);
			if (i >= 0)
			{
				// odd zones ride behind the sled, even ones watch from their fixed place
				isZoneSeen[i] = true;
				Assert.Equal(clsEvent.m_isFollowCam[i], gm.m_objFocusCamera.activeSelf);
				if (clsEvent.m_isFollowCam[i]) Assert.Equal(gm.m_trsMove, gm.m_objFocusCamera.transform.parent);
				else Assert.Equal(clsEvent.m_v3CameraPos[i], gm.m_objNormalCamera.transform.position);
			}
			return gm.m_eGameState != GAME_STATE.EVENT;
		}, 3f);
		Assert.All(isZoneSeen, Assert.True);
		Assert.Equal(GAME_STATE.READY, gm.m_eGameState);
		// The rest position the event returns the sled to once it ends in READY.
		Assert.Equal(new Vector3(1031.205f, 1045.173f, 2404.736f), gm.m_trsMove.position);
		Assert.True(Obj("CourseTutorial").activeSelf);
		Assert.False(Obj("CourseEvent").activeSelf);
	}

	[Fact]
	public void J5_ALessonPausesAtItsHelpPagesPlaysToTheEndAndReturnsToTheMenu()
	{
		GameRun.Boot();
		GameRun.Do("click 1.Tutorial", "click 2.Lesson");
		UITutorial clsUITut = GameRun.Get<UITutorial>("UITutorial");
		Assert.False(Obj("MainButton").activeSelf);
		// Lesson 2 stops at help texts 2 and 3 in turn; after half a second the help page is still
		// up, so only HelpNext moves the lesson on.
		foreach (int nText in new[] { 2, 3 })
		{
			GameRun.Until(() => clsUITut.m_objHelp.activeSelf, 3f);
			Assert.Equal(clsUITut.m_strHelpText[nText], GameRun.Text("HelpText"));
			GameRun.Do("wait 0.5");
			Assert.True(clsUITut.m_objHelp.activeSelf);
			GameRun.Do("click HelpNext");
		}
		Vector3 v3Last = Frame("TutorialData_2", 4);
		bool isLastSeen = false;
		// The |= keeps the flag true once the last frame of TutorialData_2 (index 4) has been
		// passed, so the condition needs both that frame and the menu buttons back.
		GameRun.Until(() => (isLastSeen |= Sled().position == v3Last) && Obj("MainButton").activeSelf, 4f);
		Assert.False(clsUITut.gameObject.activeSelf);
		Assert.True(Obj("TutorialBack").activeSelf);

		GameRun.Do("click 1.Lesson");		// blocked for a second after the lesson
		Assert.False(clsUITut.gameObject.activeSelf);
		GameRun.Do("wait 1", "click 1.Lesson");
		Assert.True(clsUITut.gameObject.activeSelf);
	}

	[Fact]
	public void J5_ALessonWithNoDataReturnsToTheMenuAndCanStartAgain()
	{
		string strData = GameRun.Boot();
		// Removing lesson 3's file before clicking it tests the no-data path; the menu must come
		// back within 4 s.
		File.Delete(Path.Combine(strData, "Resources", "TutorialData_3.xml"));
		GameRun.Do("click 1.Tutorial", "click 3.Lesson");
		Assert.False(Obj("MainButton").activeSelf);
		GameRun.Until(() => Obj("MainButton").activeSelf, 4f);
		Assert.True(Obj("TutorialBack").activeSelf);
		Assert.False(Obj("UITutorial").activeSelf);

		// After the one-second block, lesson 1 starts and opens with help text 0, so a failed
		// lesson leaves the tutorial able to start again.
		GameRun.Do("wait 1", "click 1.Lesson");
		UITutorial clsUITut = GameRun.Get<UITutorial>("UITutorial");
		GameRun.Until(() => clsUITut.m_objHelp.activeSelf, 6f);
		Assert.Equal(clsUITut.m_strHelpText[0], GameRun.Text("HelpText"));
	}

	[Fact]
	public void J6_APreviewPlaysTheSavedReviewAndReturnsToTheMenu()
	{
		string strData = GameRun.Boot();
		GameRun.Do("click 2.Preview", "click 1.Review");
		GameRun.Until(() => Application.loadedLevelName == "ReviewScene_00", 2f);
		Vector3 v3Finish = Frame("ReviewData_00", 9);
		bool isFinishSeen = false;
		// Frame 9 of ReviewData_00 must be passed before the main scene returns; the flag holds it
		// once seen.
		GameRun.Until(() => (isFinishSeen |= Sled().position == v3Finish) && Application.loadedLevelName == Scenes.MAIN_SCENE, 12f);
		Assert.True(Obj("PreviewlBack").activeSelf);

		// course 1 has no review: back at once, nothing played
		GameRun.Do("click 2.Review");
		GameRun.Until(() => Application.loadedLevelName == "ReviewScene_01", 2f);
		GameRun.Until(() => Application.loadedLevelName == Scenes.MAIN_SCENE, 4f);

		// a review with no START frame: back as well
		string strReview = Path.Combine(strData, "Resources", "ReviewData_00.xml");
		// Every GameState="2" attribute becomes "3", so the file still loads but has no START
		// frame.
		File.WriteAllText(strReview, File.ReadAllText(strReview).Replace("GameState=\"2\"", "GameState=\"3\""));
		GameRun.Do("wait 1", "click 1.Review");
		GameRun.Until(() => Application.loadedLevelName == "ReviewScene_00", 2f);
		GameRun.Until(() => Application.loadedLevelName == Scenes.MAIN_SCENE, 10f);
	}

	[Fact]
	public void J7_OptionButtonsChangeSaveAndRelabelTheirOptions()
	{
		GameRun.Boot();
		// One click on each option button flips it once from its boot value.
		GameRun.Do("click 3.Option", "click 1.Control", "click 2.Camera", "click 3.Effect", "click 4.BGM", "click 5.Crash");
		Assert.Equal(new[] { Define.STRING_OFF, Define.STRING_OFF, Define.STRING_ANGLE1, Define.STRING_CAMERAREAL, Define.STRING_NONEVIBRATION },
			new[] { "BGM", "Effect", "Control", "Camera", "Crash" }.Select(GameRun.Text));
		CSoundManager clsSound = GameRun.Get<CSoundManager>("SoundManager");
		Assert.False(clsSound.m_isBGM_On);
		Assert.False(clsSound.m_isSound_On);
		Assert.True(Obj("GyroObject").activeSelf);
		Assert.Equal(Define.STRING_GYROEXPLAIN, GameRun.Text("GyroExplain"));
		COptionData clsSaved = SavedOptions();
		// Saved values in the order BGM, Effect, Control, Camera, Vibrate, matching the labels
		// checked above.
		Assert.Equal(new[] { 0, 0, 1, 0, 1 }, new[] { clsSaved.m_nBGM, clsSaved.m_nEffect, clsSaved.m_nControl, clsSaved.m_nCameraMode, clsSaved.m_nVibrateMode });

		// the control mode cycles 2, 3, then back to 0; the rest toggle back on
		GameRun.Do("click 1.Control", "click 1.Control", "click 1.Control", "click 2.Camera", "click 3.Effect", "click 4.BGM", "click 5.Crash");
		Assert.Equal(Define.STRING_BUTTON, GameRun.Text("Control"));
		Assert.False(Obj("GyroObject").activeSelf);
		Assert.True(clsSound.m_isBGM_On);
		Assert.Equal(1, Handheld.VibrateCount);		// vibration switched back on gives a sample
		clsSaved = SavedOptions();
		// After three more Control clicks (1 to 2 to 3 to 0) and one more click on each of the
		// others, every value is back at its boot setting.
		Assert.Equal(new[] { 1, 1, 0, 1, 0 }, new[] { clsSaved.m_nBGM, clsSaved.m_nEffect, clsSaved.m_nControl, clsSaved.m_nCameraMode, clsSaved.m_nVibrateMode });
	}

	[Fact]
	public void J8_EscapeOpensTheExitDialogCancelRestoresOkQuits()
	{
		GameRun.Boot();
		GameRun.Do("click 3.Option", "press Escape");
		Assert.True(Obj("UIExitDlg").activeSelf);
		// Opening the dialog dims the option labels to alpha 0.1; the cancel below brings them
		// back to 1.
		Assert.Equal(0.1f, GameRun.Get<SpriteText>("BGM").Color.a, 3);

		GameRun.Do("click ExitCancel");
		Assert.False(Obj("UIExitDlg").activeSelf);
		Assert.Equal(1f, GameRun.Get<SpriteText>("BGM").Color.a, 3);
		Assert.False(HostPlayer.QuitCalled);

		GameRun.Do("press Escape", "click ExitOK");
		Assert.True(HostPlayer.QuitCalled);
	}

	[Fact]
	public void OutOfRangePageValueOnlyStopsTheEvent()
	{
		GameRun.Boot();
		GameRun.Do("click 1.Tutorial", "click 0.Title");
		GameManager gm = GameRun.Get<GameManager>("GameManager0");
		Assert.Equal(GAME_STATE.EVENT, gm.m_eGameState);

		// Page value 4 is past the four pages; it is expected to stop the event and change nothing
		// else, so the title page stays the only one shown.
		Obj("MainManager").SendMessage("MainClick", "4");
		Assert.Equal(GAME_STATE.READY, gm.m_eGameState);
		Vector3 v3Rest = gm.m_trsMove.position;
		GameRun.Do("wait 0.5");
		// Half a second later the sled has not moved, so the event has not kept playing.
		Assert.Equal(v3Rest, gm.m_trsMove.position);
		Assert.Equal(new[] { true, false, false, false }, s_strPages.Select(s => Obj(s).activeSelf));
	}

	[Fact]
	public void AHelpEntryPausesBeforeItsFramePlays()
	{
		GameRun.Boot();
		GameRun.Do("click 1.Tutorial", "click 2.Lesson");
		UITutorial clsUITut = GameRun.Get<UITutorial>("UITutorial");
		GameRun.Until(() => clsUITut.m_objHelp.activeSelf, 3f);
		GameRun.Do("click HelpNext");
		GameRun.Until(() => clsUITut.m_objHelp.activeSelf, 1f);		// the entry at zone step 3
		GameRun.Do("wait 0.5");
		// While the second help page is up, the sled sits on frame 2; one 0.02 s step after
		// HelpNext brings it to frame 3, so the help comes before that frame plays.
		Assert.Equal(Frame("TutorialData_2", 2), Sled().position);
		GameRun.Do("click HelpNext", "wait 0.02");
		Assert.Equal(Frame("TutorialData_2", 3), Sled().position);
	}

	[Fact]
	public void LastCourseIdNeverGoesDown()
	{
		GameRun.Boot();
		// Option index 0 is the last course ID; 3, then 1, then 5 must leave 3, then 5, both in
		// memory and in the file.
		CXMLManager.SetOptionData(0, 3);
		CXMLManager.SetOptionData(0, 1);		// lower: neither kept nor saved
		Assert.Equal(3, CXMLManager.GetOptionData().m_nLastCourseID);
		Assert.Equal(3, SavedOptions().m_nLastCourseID);
		CXMLManager.SetOptionData(0, 5);
		Assert.Equal(5, SavedOptions().m_nLastCourseID);
	}
}
