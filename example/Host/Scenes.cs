// The game's scenes as Unity's scene files would hold them: the objects the scripts find by name or
// through their fields, and each button with its handler and receiver. Art is blank
// (HostPlayer.FillFields). The host (Program) and the tests load them through HostPlayer.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// All state is static and shared by every scene build. The button list and the cell and text
/// counters carry over from one scene to the next. The loading scene starts them from zero, and
/// each later scene rewinds the counters to where the loading scene left them. Its buttons and
/// texts therefore keep their spots, and the new scene's items start right after them.
/// </summary>
public static class Scenes
{
	public const string LOADING_SCENE	= "1_LoadingScene";
	public const string MAIN_SCENE		= "2_MainScene";
	public const string COURSE_SCENE	= "3_CourseScene";
	/// <summary>
	/// Register makes one game scene and one review scene for each course 0..14. BuildCourseScene
	/// makes one course panel for each of the same courses.
	/// </summary>
	public const int	COURSE_COUNT	= 15;

	/// <summary>
	/// Register sets this and the port, and BuildLoadingScene copies both into NetManager. The
	/// server therefore has to be stored before the loading scene is built. With no --server,
	/// Program passes an empty name and port 0.
	/// </summary>
	public static string	m_strServerIP	= string.Empty;		// NetManager's server; empty: offline
	public static int		m_nServerPort	= 0;
	public static bool		m_isDevelop		= false;			// game scenes get the recording tools
	/// <summary>
	/// Each BuildCourse replaces it with the new BobMove collider. The host's trigger command
	/// delivers it to triggers that are not coins. Contact looks under it for skate colliders by
	/// name.
	/// </summary>
	public static Collider	m_colSled		= null;				// the sled's body in the scene built last

	/// <summary>Every button built (the host's screen and click look here).</summary>
	public static readonly List<CUIBase> m_listButtons = new List<CUIBase>();

	/// <summary>
	/// Both are made with a null target in BuildUIGame. BuildCourse points them at the newest
	/// GameManager, so Ready and Next always reach the course that was built last.
	/// </summary>
	private static CUIBase	s_ubReady;			// UIGame's ready and next-course buttons, which reach
	private static CUIBase	s_ubNext;			// the GameManager of whichever course is loaded
	/// <summary>
	/// Each Button takes the next cell and each Text the next slot, and the number picks the item's
	/// screen spot. Building items in a different order therefore moves them.
	/// </summary>
	private static int		s_nCell, s_nText;	// next button cell / text slot
	/// <summary>
	/// The counters' values at the end of the loading scene. BeginScene rewinds to them.
	/// </summary>
	private static int		s_nSceneCell, s_nSceneText;

	/// <summary>"GameScene_07", as CourseManager.StartClick and GameManager.NextLevel build it.</summary>
	public static string GameSceneName(int nCourse)
	{
		// 7 gives "GameScene_07" and 12 gives "GameScene_12", since the "00" format pads only to
		// two digits.
		return "GameScene_" + nCourse.ToString("00");
	}

	/// <summary>"ReviewScene_03" (and "ReviewScene_012"), as ReviewManager.Preview builds it.</summary>
	public static string ReviewSceneName(int nCourse)
	{
		// No padding, just a fixed "0" in front: 3 gives "ReviewScene_03", but 12 gives
		// "ReviewScene_012". Any change here must keep matching the names ReviewManager.Preview
		// builds.
		return "ReviewScene_0" + nCourse;
	}

	/// <summary>Registers every scene the scripts load, with the server NetManager is to reach.</summary>
	public static void Register(string strServerIP = "", int nServerPort = 0)
	{
		// BuildLoadingScene reads these fields when it runs, so they are stored before the
		// builders are registered.
		m_strServerIP = strServerIP;
		m_nServerPort = nServerPort;
		HostPlayer.Register(LOADING_SCENE, BuildLoadingScene);
		HostPlayer.Register(MAIN_SCENE, BuildMainScene);
		HostPlayer.Register(COURSE_SCENE, BuildCourseScene);
		for (int i = 0; i < COURSE_COUNT; i++)
		{
			// A fresh local for each pass. Each lambda then captures its own course number rather
			// than the loop variable, which would hold 15 by the time the lambdas run.
			int nCourse = i;
			HostPlayer.Register(GameSceneName(nCourse), () => BuildGameScene(nCourse));
			HostPlayer.Register(ReviewSceneName(nCourse), () => BuildReviewScene(nCourse));
		}
	}

	//------------------------------------------------------------------------------------
	// 1_LoadingScene: LoadingManager and the objects it keeps alive
	//------------------------------------------------------------------------------------
	public static void BuildLoadingScene()
	{
		// The loading scene is the base of the numbering, so it empties the button list and starts
		// both counters at zero.
		m_listButtons.Clear();
		s_nCell = s_nText = 0;

		// Add makes a new active root object with that name and attaches the component. The
		// manager's fields are then wired to each object it needs.
		LoadingManager clsLoading = Add<LoadingManager>("LoadingManager", null);
		// Each field takes the GameObject that holds the component, not the component itself.
		clsLoading.m_InputManager = Add<CInputManager>("InputManager", null).gameObject;
		clsLoading.m_SoundManager = Add<CSoundManager>("SoundManager", null).gameObject;
		NetManager clsNet = Add<NetManager>("NetManager", null);
		clsNet.m_strServerIP = m_strServerIP;
		clsNet.m_nServerPort = m_nServerPort;
		clsLoading.m_NetManager = clsNet.gameObject;
		// MsgRouter is a bare object with no component.
		clsLoading.m_MsgRouter = new GameObject("MsgRouter");
		clsLoading.m_DataManager = Add<DataManager>("DataManager", null).gameObject;
		// UIGame, and with it the Ready and Next buttons, is built here. It takes cells and text
		// slots before the sprite camera and ConnectManager do.
		clsLoading.m_UIGame = BuildUIGame().gameObject;

		SpriteCamera clsSpriteCam = Add<SpriteCamera>("SpriteCamera", null);
		// The camera sits on the same object as SpriteCamera. The position field is that object's
		// own transform.
		clsSpriteCam.m_camParent = clsSpriteCam.gameObject.AddComponent<Camera>();
		clsSpriteCam.m_trsPosition = clsSpriteCam.transform;
		clsLoading.m_objSpriteCam = clsSpriteCam.gameObject;

		ConnectManager clsConnect = Add<ConnectManager>("ConnectManager", null);
		// Each ConnectManager picture is stored both as a CUIBase and as its GameObject.
		clsConnect.m_ubServerMsg = Picture("ServerMsg", clsConnect.gameObject);
		clsConnect.m_objServerMsg = clsConnect.m_ubServerMsg.gameObject;
		clsConnect.m_ubServerNotice = Picture("ServerNotice", clsConnect.gameObject);
		clsConnect.m_objServerNotice = clsConnect.m_ubServerNotice.gameObject;
		clsConnect.m_sptNotice = Text("ServerNoticeText", clsConnect.m_objServerNotice);
		// Both panels start hidden. Their children stay active themselves but are not
		// activeInHierarchy until a panel is shown.
		clsConnect.m_objServerMsg.SetActive(false);
		clsConnect.m_objServerNotice.SetActive(false);
		clsLoading.m_objConnectManager = clsConnect.gameObject;

		clsLoading.m_objAdmob = new GameObject("Admob");
		clsLoading.m_objInAppBilling = new GameObject("InAppBilling");
		// The name stays as the field's spelling has it.
		clsLoading.m_ubLoadingImage = Picture("LodingImage", clsLoading.gameObject);
		clsLoading.m_LodingImage = clsLoading.m_ubLoadingImage.gameObject;
		Fill(clsLoading, 8);	// the background and the eight frames of the loading animation

		// Snapshot of the counters. Say the loading scene used cells 0 to N-1: then the first
		// button of the main, course, game or review scene goes to cell N.
		s_nSceneCell = s_nCell;
		s_nSceneText = s_nText;
	}

	/// <summary>UIGame: the race and result screens, kept across scenes (panels start hidden).</summary>
	private static UIControl BuildUIGame()
	{
		// The UIGame root is active, but each panel made with Obj(..., false) starts inactive.
		// Buttons under a hidden panel are not activeInHierarchy, so the host's click and screen
		// commands skip them.
		UIControl ui = Add<UIControl>("UIGame", null);
		GameObject objUI = ui.gameObject;

		ui.m_objPlayInit = Obj("UIPlayInit", objUI, false);
		ui.m_ubInitBack = Picture("InitBack", ui.m_objPlayInit);
		ui.m_objLocal = Obj("Local", ui.m_objPlayInit);
		ui.m_objLocalEmpty = Picture("LocalEmpty", ui.m_objPlayInit).gameObject;
		ui.m_objWorld = Obj("World", ui.m_objPlayInit);
		ui.m_objWorldEmpty = Obj("WorldEmpty", ui.m_objPlayInit);
		ui.m_objInitPreview = Obj("InitPreview", ui.m_objPlayInit);
		// Four pictures each for Local and World, such as LocalStar and WorldStar, under their own
		// panels.
		foreach (string strPart in new[] { "Star", "Device", "Flag", "BobKind" })
		{
			Picture("Local" + strPart, ui.m_objLocal);
			Picture("World" + strPart, ui.m_objWorld);
		}
		// The level objects carry a GUITexture, not a CUIBase, so they are not in the button list.
		ui.m_objLevel1 = Add<GUITexture>("Level1", ui.m_objPlayInit).gameObject;
		ui.m_objLevel21 = Add<GUITexture>("Level21", ui.m_objPlayInit).gameObject;
		ui.m_objLevel22 = Add<GUITexture>("Level22", ui.m_objPlayInit).gameObject;
		// No target yet. BuildCourse sets it to the course's GameManager, which receives
		// "CountStart".
		s_ubReady = Button("Ready", ui.m_objPlayInit, null, "CountStart");

		ui.m_objDistance = Obj("UIDistance", objUI, false);
		ui.m_ubBobPosition = Picture("BobPosition", ui.m_objDistance);
		ui.m_ubShadowPosition = Picture("ShadowPos", ui.m_objDistance);
		ui.m_objShadowPos = ui.m_ubShadowPosition.gameObject;
		ui.m_ubContinueChk1 = Picture("ContinueChk1", ui.m_objDistance);
		ui.m_ubContinueChk2 = Picture("ContinueChk2", ui.m_objDistance);

		ui.m_objPlayCount = Obj("UIPlayCount", objUI, false);
		ui.m_ubCountDown = Picture("CountDown", ui.m_objPlayCount);
		ui.m_objCountDown = ui.m_ubCountDown.gameObject;

		// The foot, steering, brake, pause and camera buttons are polled by the game (no message).
		ui.m_objPlayStart = Obj("UIPlayStart", objUI, false);
		// An empty function with a null target: a click on it only sets the touch that the game
		// reads.
		ui.m_ubFootHit = Button("FootHit", ui.m_objPlayStart, null, "");
		// The panel object is kept in a field and also in a local, so the buttons below can be
		// placed under it.
		GameObject objControl = ui.m_objPlayControl = Obj("UIPlayControl", objUI, false);
		ui.m_ubArrowLeft = Button("ArrowLeft", objControl, null, "");
		ui.m_ubArrowRight = Button("ArrowRight", objControl, null, "");
		ui.m_ubHandBreak = Button("HandBreak", objControl, null, "");
		ui.m_ubPauseBtn = Button("Pause", objControl, null, "");
		ui.m_ubCameraMode = Button("CameraMode", objControl, null, "");
		ui.m_objBobFront = Mesh("BobFront", objControl);
		ui.m_objBobFrontChar = Obj("BobFrontChar", ui.m_objBobFront);
		ui.m_objPhoneGyro = Mesh("PhoneGyro", objControl);
		ui.m_objCrashTop = Obj("CrashTop", objControl);
		ui.m_objCrashLeft = Obj("CrashLeft", objControl);
		ui.m_objCrashRight = Obj("CrashRight", objControl);
		ui.m_ubRoadSign1 = Picture("RoadSign1", objControl);
		ui.m_objRoadSign1 = ui.m_ubRoadSign1.gameObject;
		ui.m_ubRoadSign2 = Picture("RoadSign2", objControl);
		ui.m_objRoadSign2 = ui.m_ubRoadSign2.gameObject;

		GameObject objText = ui.m_objPlayText = Obj("UIPlayText", objUI, false);
		ui.m_ubDisplaySpeed = Picture("DisplaySpeed", objText);
		ui.m_ubDisplayTime = Picture("DisplayTime", objText);
		ui.m_ubBestRankTime = Picture("BestRankTime", objText);
		ui.m_ubRankTime = Picture("RankTime", objText);
		ui.m_ubRotDisplay = Picture("RotDisplay", objText);
		ui.m_objBestTime = Obj("BestTime", objText);
		ui.m_objBestKind = Obj("BestKind", objText);
		ui.m_objCoinInfo = Obj("UICoinInfo", objUI, false);

		// Results: ranking rows and buttons, the point value and restart button.
		GameObject objFinish = ui.m_objFinish = Obj("UIFinish", objUI, false);
		ui.m_ubResultBack = Picture("ResultBack", objFinish);
		GameObject objSuccess = ui.m_objResultSuccess = Obj("ResultSuccess", objFinish);
		foreach (string strPart in new[] { "ResultFlag", "ResultBobKind", "ResultDevice", "ResultStar" })
		{
			Picture(strPart, objSuccess);
		}
		ui.m_objResultFail = Obj("ResultFail", objFinish);
		ui.m_ubCourseFail = Picture("CourseFail", ui.m_objResultFail);
		ui.m_ubRegButton = Button("RegRecord", objSuccess, objUI, "RegRecord");
		ui.m_ubLocalRankBtn = Button("LocalRank", objFinish, objUI, "LocalRankBtn");
		ui.m_ubWorldRankBtn = Button("WorldRank", objFinish, objUI, "ServerRankBtn");
		ui.m_ubRankUpBtn = Button("RankUp", objFinish, objUI, "RankUpBtn");
		ui.m_ubRankDownBtn = Button("RankDown", objFinish, objUI, "RankDownBtn");
		// Six buttons, "0_RankKind" to "5_RankKind", all sending BobKindSelect to UIGame.
		ui.m_ubRankKind = new CUIBase[6];
		for (int i = 0; i < 6; i++)
		{
			ui.m_ubRankKind[i] = Button(i + "_RankKind", objFinish, objUI, "BobKindSelect");	// 5: all sleds
		}
		ui.m_ubRankLoading = Picture("RankLoading", objFinish);
		// Eight rows, each with three texts and three pictures. The rows use 24 text slots, and
		// the pictures use no cells.
		ui.m_oaRankData = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			GameObject objRow = ui.m_oaRankData[i] = Obj("RankRow_" + i, objFinish);
			Text("Rank" + i, objRow);
			Text("Name" + i, objRow);
			Text("Result" + i, objRow);
			Picture("Flag" + i, objRow);
			Picture("BobKind" + i, objRow);
			Picture("Device" + i, objRow);
		}
		ui.m_ubExitBtn = Button("Exit", objFinish, objUI, "SceneExit");
		ui.m_ubReplayBtn = Button("Replay", objFinish, objUI, "Replay");
		// Like Ready, it starts with no target and is pointed at the newest GameManager by
		// BuildCourse.
		s_ubNext = Button("Next", objSuccess, null, "NextLevel");
		// No field holds this button, so it is found only by name through the button list.
		Button("PointInfo", objFinish, objUI, "PointInfo");
		ui.m_objPointInfo = Obj("PointValue", objFinish);
		ui.m_ubRestartBtn = Button("Restart", objFinish, objUI, "Restart");
		ui.m_objRestartBtn = ui.m_ubRestartBtn.gameObject;

		ui.m_objRegDlg = Obj("UIRegDlg", objUI, false);
		Button("RegCancel", ui.m_objRegDlg, objUI, "RankRegCancle");
		Button("RegOK", ui.m_objRegDlg, objUI, "RankRegOK");
		ui.m_objPointDlg = Obj("UIPointDlg", objUI, false);
		Button("PointOK", ui.m_objPointDlg, objUI, "DlgUpgradeExit");
		ui.m_objPause = Obj("UIPause", objUI, false);
		ui.m_ubPauseBack = Picture("PauseBack", ui.m_objPause);
		ui.m_ubPauseContinue = Button("PauseContinue", ui.m_objPause, null, "");
		ui.m_ubPauseStop = Button("PauseStop", ui.m_objPause, null, "");
		ui.m_objGameTip = Obj("UIGameTip", objUI, false);
		ui.m_ubTipBack = Picture("TipBack", ui.m_objGameTip);
		ui.m_ubTipNext = Button("TipNext", ui.m_objGameTip, objUI, "TipNext");
		ui.m_objExitDlg = Obj("UIExitDlg", objUI, false);
		Button("ExitCancel", ui.m_objExitDlg, objUI, "ClearExitDlg");
		Button("ExitOK", ui.m_objExitDlg, objUI, "ExitOK");
		ui.m_ubChangeScreen = Picture("ChangeScreen", objUI);
		ui.m_objChangeScreen = ui.m_ubChangeScreen.gameObject;
		ui.m_objReplayDisplay = Picture("ReplayDisplay", objUI).gameObject;
		ui.m_ubExitMode = Button("ExitMode", objUI, objUI, "ExitMode");
		ui.m_objExitMode = ui.m_ubExitMode.gameObject;
		ui.m_objNoticeDlg = Obj("UINoticeDlg", objUI, false);
		// Picture and Button make active objects. These three are hidden only after they are
		// built.
		foreach (GameObject obj in new[] { ui.m_objChangeScreen, ui.m_objReplayDisplay, ui.m_objExitMode })
		{
			obj.SetActive(false);
		}

		// The text list, each under the panel that shows it.
		GameObject[] objTextParents = {
			ui.m_objLocal, ui.m_objLocal, ui.m_objPlayInit, ui.m_objPlayInit, ui.m_objWorld,			// 0-4
			ui.m_objWorld, objSuccess, objSuccess, objSuccess, objSuccess,								// 5-9
			objSuccess, objFinish, ui.m_objPlayInit, objFinish, ui.m_objPointInfo,						// 10-14
			ui.m_objPointInfo, ui.m_objRegDlg, ui.m_objRegDlg, ui.m_objRegDlg, ui.m_objRegDlg,			// 15-19
			ui.m_objExitDlg, ui.m_objExitDlg, ui.m_objExitDlg, objText, objText,						// 20-24
			objText, objText, ui.m_objCoinInfo, objUI, objText,											// 25-29
			objText, objText, ui.m_objPlayInit, objText, objText,										// 30-34
			ui.m_objGameTip, objText, objText, ui.m_objPointDlg, objText };								// 35-39
		// One text for each table entry, so 40 in all. Entry i names the parent of text i.
		// Reordering the table moves a text to another panel, and it then shows or hides with that
		// panel.
		ui.m_stTextList = new SpriteText[objTextParents.Length];
		ui.m_objTextList = new GameObject[objTextParents.Length];
		for (int i = 0; i < objTextParents.Length; i++)
		{
			// For example, i 7 gives "Text_07" under ResultSuccess, and i 28 gives "Text_28"
			// directly under UIGame.
			ui.m_stTextList[i] = Text("Text_" + i.ToString("00"), objTextParents[i]);
			ui.m_objTextList[i] = ui.m_stTextList[i].gameObject;
		}
		Fill(ui, 21);	// textures: levels by digit, road signs 0..20, sleds, devices, shadows, foot button
		return ui;
	}

	//------------------------------------------------------------------------------------
	// 2_MainScene: the menu pages over course 0 (title event and tutorial)
	//------------------------------------------------------------------------------------
	public static void BuildMainScene()
	{
		// This drops destroyed buttons from the list and rewinds the counters to the end of the
		// loading scene.
		BeginScene();
		// The menu sits over course 0. Its GameManager0 also becomes the target of Ready and Next.
		BuildCourse(0);

		MainManager clsMain = Add<MainManager>("MainManager", null);
		GameObject objMain = clsMain.gameObject;
		clsMain.m_objMainChar = Add<ObjAnimation>("MainChar", objMain).gameObject;
		// A root object with no parent, and the parent of every menu button.
		clsMain.m_objMainButton = Obj("MainButton", null);
		string[] strPages = { "0.Title", "1.Tutorial", "2.Preview", "3.Option" };
		// The four page buttons all send MainClick to MainManager and are stored in page order:
		// title, tutorial, preview, option.
		clsMain.m_uiMainButton = strPages.Select(s => Button(s, clsMain.m_objMainButton, objMain, "MainClick")).ToArray();
		Button("Start", clsMain.m_objMainButton, objMain, "StartGame");
		clsMain.m_sptCoinInfo = Text("CoinInfo", clsMain.m_objMainButton);

		clsMain.m_objTitle = Obj("TitleBack", null);
		clsMain.m_objTutorial = Obj("TutorialBack", null);
		// "1.Lesson" to "3.Lesson", all sending RunTutorial.
		for (int i = 1; i <= 3; i++)
		{
			Button(i + ".Lesson", clsMain.m_objTutorial, objMain, "RunTutorial");
		}
		clsMain.m_objPreview = Obj("PreviewlBack", null);
		// Fifteen buttons, "1.Review" to "15.Review", one per course.
		for (int i = 1; i <= COURSE_COUNT; i++)
		{
			Button(i + ".Review", clsMain.m_objPreview, objMain, "RunPreview");	// course i - 1
		}
		clsMain.m_objOption = Obj("OptionBack", null);
		foreach (string strOption in new[] { "1.Control", "2.Camera", "3.Effect", "4.BGM", "5.Crash" })
		{
			Button(strOption, clsMain.m_objOption, objMain, "OptionClick");
			// Substring(2) removes the "N." prefix: "1.Control" gives a text named "Control".
			Text(strOption.Substring(2), clsMain.m_objOption);		// the label OptionManager rewrites
		}
		clsMain.m_objCourseTutorial = Obj("CourseTutorial", null);
		clsMain.m_objCourseEvent = Obj("CourseEvent", null);

		OptionManager clsOption = clsMain.m_csOptionManager = Add<OptionManager>("OptionManager", null);
		clsOption.m_objGyroObject = Obj("GyroObject", clsMain.m_objOption);
		clsOption.m_sptGyroExplain = Text("GyroExplain", clsOption.m_objGyroObject);
		clsOption.m_objPhoneStatus = Mesh("PhoneStatus", clsOption.m_objGyroObject);
		clsMain.m_csReviewManager = Add<ReviewManager>("ReviewManager", null);

		// The title event replays ReplayZone_0..4, odd zones from behind the sled.
		EventManager clsEvent = clsMain.m_csEventManager = Add<EventManager>("EventManager", null);
		// Five zones alternate between fixed and following cameras.
		clsEvent.m_isFollowCam = new[] { false, true, false, true, false };
		clsEvent.m_v3CameraPos = new Vector3[5];
		clsEvent.m_v3CameraRot = new Vector3[5];
		for (int i = 0; i < 5; i++)
		{
			// Following zones get the offset (0, 3, -10). Fixed zones get a world spot whose z
			// drops by 20 per zone: zone 0 at 2320, zone 2 at 2280, zone 4 at 2240. Every zone
			// uses the same rotation.
			clsEvent.m_v3CameraPos[i] = clsEvent.m_isFollowCam[i] ? new Vector3(0f, 3f, -10f) : new Vector3(1090f, 1052f, 2320f - 20f * i);
			clsEvent.m_v3CameraRot[i] = new Vector3(10f, 0f, 0f);
		}

		// The tutorial view (TutorialManager shows it); its buttons go to UITutorial.
		TutorialManager clsTutorial = clsMain.m_csTutorialManager = Add<TutorialManager>("TutorialManager", null);
		// UITutorial is its own root, not a child of MainManager. TutorialManager holds it by its
		// GameObject.
		UITutorial clsUITut = Add<UITutorial>("UITutorial", null);
		GameObject objUITut = clsTutorial.m_objUITutorial = clsUITut.gameObject;
		clsUITut.m_ubFadeScreen = Picture("FadeScreen", objUITut);
		clsUITut.m_objInitView = Obj("TutorialInitView", objUITut);
		clsUITut.m_objPartView = Obj("TutorialPartView", objUITut);
		clsUITut.m_objHelp = Obj("TutorialHelp", objUITut);
		clsUITut.m_sptHelpText = Text("HelpText", clsUITut.m_objHelp);
		Button("HelpNext", clsUITut.m_objHelp, objUITut, "NextClick");
		clsUITut.m_ubHelpImage1 = Picture("HelpImage1", objUITut);
		clsUITut.m_ubHelpImage2 = Picture("HelpImage2", objUITut);
		// Five help lines.
		clsUITut.m_strHelpText = new[] {
			"Tap the foot button fast to push off.",
			"Jump on the sled when it runs.",
			"Steer with the left and right buttons.",
			"Lean into the curve and keep your speed.",
			"Hold the brake to slow down." };
		// Hidden only after its children exist. Those children stay active but are not
		// activeInHierarchy until it is shown.
		objUITut.SetActive(false);
	}

	//------------------------------------------------------------------------------------
	// 3_CourseScene: course list, sled slots and the shop dialogs
	//------------------------------------------------------------------------------------
	public static void BuildCourseScene()
	{
		// The course list has no course of its own. BuildCourse is not called, so Ready and Next
		// keep the target they had.
		BeginScene();
		CourseManager cm = Add<CourseManager>("CourseManager", null);
		GameObject objCm = cm.gameObject;
		UICourse uc = cm.m_csUICourse = Add<UICourse>("UICourse", null);
		GameObject objUc = cm.m_objUICourse = uc.gameObject;
		cm.m_ubMainBackGround = Picture("MainBackGround", objCm);

		// Six buttons all send ClickButton to UICourse. Only "4.Start" is also kept in a field.
		foreach (string strClick in new[] { "0.Exit", "1.BobShop", "2.FreePass", "3.PackageShop", "4.Start", "5.Upgrade" })
		{
			CUIBase ub = Button(strClick, objUc, objUc, "ClickButton");
			if (strClick == "4.Start")
			{
				cm.m_ubStart = ub;
			}
		}
		// Unlike the buttons above, the ticket shop button goes to CourseManager.
		Button("TicketShop", objUc, objCm, "DlgTicketShop");
		uc.m_ubScrollUp = Button("ScrollUp", objUc, objUc, "ScrollUp");
		uc.m_ubScrollDown = Button("ScrollDown", objUc, objUc, "ScrollDown");
		uc.m_ubAutoStart = Button("AutoStart", objUc, objUc, "AutoStart");
		// Five slots, "0.Slot" to "4.Slot", all sending BobSelect.
		uc.m_ubBobSelect = Enumerable.Range(0, 5).Select(i => Button(i + ".Slot", objUc, objUc, "BobSelect")).ToArray();

		// One panel per course, in a column right of x 580 (the swipe area), 55 UI pixels apart:
		// seven rows show (UICourse's top row goes up to 8 of 15); rows at UI y 390 and below are hidden.
		uc.m_objCoursePanel = new GameObject[COURSE_COUNT];
		for (int i = 0; i < COURSE_COUNT; i++)
		{
			GameObject objPanel = uc.m_objCoursePanel[i] = Obj("CoursePanel_" + i.ToString("00"), objUc);
			// At 480 pixels high the scale is 1. Course 0 sits at y 445 and course 8 at y 5.
			// Course 9 (y -50) and every lower row start below the screen, and FindButton refuses
			// a button with negative y.
			float fY = (480f - 35f - 55f * i) * Screen.height / 480f;
			CUIBase ubPanel = Button(i.ToString("00") + ".Panel", objPanel, objUc, "CourseSelect");
			// This replaces the grid cell that Button gave it. At 800 wide, x is 680, right of the
			// swipe line at 580.
			ubPanel.transform.position = new Vector3(680f * Screen.width / 800f, fY, 0f);
			CUIBase ubStar = Picture(i.ToString("00") + ".StarGain", objPanel);
			ubStar.transform.position = new Vector3(760f * Screen.width / 800f, fY, 0f);
			SpriteText sptName = Text(i.ToString("00") + ".CourseName", objPanel);
			// Texts are positioned in design pixels, so the screen point goes through
			// DesignPosition.
			sptName.transform.position = DesignPosition(new Vector3(600f * Screen.width / 800f, fY, 0f));
			// The name is read from Define.BobInfo_Name at the course index, so that array needs
			// at least 15 entries.
			sptName.SetText(Define.BobInfo_Name[i]);
		}
		uc.m_objRecord = new GameObject[4];	// 0 server best, 1 local best, 2 standard record, 3 no local record
		for (int i = 0; i < 4; i++)
		{
			GameObject objRecord = uc.m_objRecord[i] = Obj("Record_" + i, objUc);
			Text("RecordName" + i, objRecord);
			Text("RecordTime" + i, objRecord);
			Picture("RecordFlag" + i, objRecord);
			Picture("RecordBobKind" + i, objRecord);
			Picture("RecordDevice" + i, objRecord);
		}
		uc.m_ubCourseImage = Picture("CourseImage", objUc);
		uc.m_ubMembership = Picture("Membership", objUc);
		// Three gauge bars, "GaugeBar0" to "GaugeBar2".
		uc.m_ubGaugeBar = Enumerable.Range(0, 3).Select(i => Picture("GaugeBar" + i, objUc)).ToArray();
		uc.m_sptPoint = Text("Point", objUc);
		uc.m_sptTicket = Text("Ticket", objUc);
		uc.m_sptCourseInfo = Enumerable.Range(0, 5).Select(i => Text("CourseInfo" + i, objUc)).ToArray();
		uc.m_sptPointNotice = Enumerable.Range(0, 3).Select(i => Text("PointNotice" + i, objUc)).ToArray();
		uc.m_sptUpgradeText = Enumerable.Range(0, 3).Select(i => Text("UpgradeText" + i, objUc)).ToArray();
		Fill(uc, COURSE_COUNT);	// course pictures, sled icons, star and device textures

		// The dialogs (CourseManager registers each, then hides it).
		GameObject objDlg = cm.m_objUpgrade = Obj("DlgUpgrade", null, false);
		string[] strUpgrades = { "0.UpgradeNitro", "1.UpgradeSide", "2.UpgradeInterval" };		// UPGRADE_STATE
		// Three buttons, in UPGRADE_STATE order, all sending DoUpgrade.
		cm.m_ubUpgradeBtn = strUpgrades.Select(s => Button(s, objDlg, objCm, "DoUpgrade")).ToArray();
		cm.m_sptUpgradeLevel = Enumerable.Range(0, 3).Select(i => Text("UpgradeLevel" + i, objDlg)).ToArray();
		cm.m_sptUpgradePrice = Enumerable.Range(0, 3).Select(i => Text("UpgradePrice" + i, objDlg)).ToArray();
		Button("UpgradeExit", objDlg, objCm, "DlgUpgradeExit");

		objDlg = cm.m_objBuyCoin = Obj("DlgBuyCoin", null, false);
		// "0.Package" to "5.Package" all send BuyCoin. Only the last three are also kept in
		// fields.
		CUIBase[] ubPackages = Enumerable.Range(0, 6).Select(i => Button(i + ".Package", objDlg, objCm, "BuyCoin")).ToArray();
		cm.m_ubPackageDBtn = ubPackages[3];
		cm.m_ubPackageEBtn = ubPackages[4];
		cm.m_ubAutoStartBuyBtn = ubPackages[5];		// package F is the auto-start
		cm.m_ubAutoStartNotice = Picture("AutoStartNotice", objDlg);
		Button("PackageExit", objDlg, objCm, "DlgPackageShopExit");

		objDlg = cm.m_objBuyBob = Obj("DlgBuyBob", null, false);
		// Indexed by sled kind; the red one (0) is the starting sled in slot 0 and is not sold (null).
		cm.m_ubBobBuyButton = Enumerable.Range(0, 5).Select(i => i == 0 ? null : Button(i + "_Bob", objDlg, objCm, "BuyBob")).ToArray();
		Button("BobShopExit", objDlg, objCm, "DlgBobShopExit");

		objDlg = cm.m_objFreePass = Obj("DlgFreePass", null, false);
		cm.m_ubBuyFreePass = Button("BuyFreePass", objDlg, objCm, "BuyFreePass");
		cm.m_ubFreePassExit = Button("FreePassExit", objDlg, objCm, "DlgFreePassExit");
		cm.m_ubFreePassCourse = Picture("FreePassCourse", objDlg);
		cm.m_sptFreePassPrice = Text("FreePassPrice", objDlg);

		objDlg = cm.m_objBuyTicket = Obj("DlgBuyTicket", null, false);
		// Named by count, "5_Ticket" to "1000_Ticket", all sending BuyTicket.
		foreach (int nTickets in new[] { 5, 20, 60, 120, 500, 1000 })
		{
			Button(nTickets + "_Ticket", objDlg, objCm, "BuyTicket");
		}
		Button("TicketExit", objDlg, objCm, "DlgTicketShopExit");

		objDlg = cm.m_objGhostRace = Obj("DlgGhostRace", null, false);
		cm.m_ubGhost = Enumerable.Range(0, 5).Select(i => Picture("Ghost" + i, objDlg)).ToArray();
		cm.m_ubGhostText = Text("GhostText", objDlg);
		cm.m_ubAcceptBtn = Button("GhostAccept", objDlg, objCm, "GhostAccept");
		cm.m_ubSkipBtn = Button("GhostSkip", objDlg, objCm, "GameStart");		// race without a ghost, as Escape

		objDlg = cm.m_objGhostRace2 = Obj("DlgGhostRace2", null, false);
		// Five choices, "0_Ghost" to "4_Ghost". Only index 2 is kept in a field.
		CUIBase[] ubChoices = Enumerable.Range(0, 5).Select(i => Button(i + "_Ghost", objDlg, objCm, "GhostChoice")).ToArray();
		cm.m_ubGhostYellow2 = ubChoices[2];
		cm.m_ubGhostText2 = Text("GhostText2", objDlg);
		Button("GhostSkip2", objDlg, objCm, "GameStart");
		Button("GhostExit2", objDlg, objCm, "DlgGhostRacer2Exit");

		objDlg = cm.m_objServerNotice = Obj("ServerMessage", null, false);
		cm.m_sptServerText = Text("ServerText", objDlg);
		Button("ServerMsgOK", objDlg, objCm, "ServerMsgClick");

		cm.m_objNoticeBack = Obj("NoticeBack", null, false);
		cm.m_sptNoticeText = Text("NoticeText", cm.m_objNoticeBack);
		// A root-level text with no parent.
		cm.m_sptCoinInfo = Text("CourseCoinInfo", null);
		Fill(cm, COURSE_COUNT);	// the free-pass course pictures
	}

	//------------------------------------------------------------------------------------
	// GameScene_NN: the race, with its triggers; ReviewScene_0N: the course's review
	//------------------------------------------------------------------------------------
	public static void BuildGameScene(int nCourse)
	{
		// As in the menu, BuildCourse points Ready and Next at this course's GameManager.
		BeginScene();
		GameManager gm = BuildCourse(nCourse);

		ReplayManager clsReplay = Add<ReplayManager>("ReplayManager", null);
		clsReplay.m_v3CameraPos = new Vector3[20];
		clsReplay.m_v3CameraRot = new Vector3[20];
		clsReplay.m_isFollowCam = new bool[20];
		for (int i = 0; i < 20; i++)
		{
			clsReplay.m_isFollowCam[i] = (i % 2) == 0;	// even zones from behind the sled, odd ones fixed
			// Zone 0 follows at (0, 3, -10). Odd zones are fixed spots whose z drops by 50 per
			// zone: zone 1 at 2250, zone 19 at 1350. Rotations stay at the array's zero vectors.
			clsReplay.m_v3CameraPos[i] = clsReplay.m_isFollowCam[i] ? new Vector3(0f, 3f, -10f) : new Vector3(1090f, 1052f, 2300f - 50f * i);
		}
		// Recordings are written only with --develop.
		clsReplay.m_isSaveFile = m_isDevelop;

		// The ghost racer (RacingManager shows it when a ghost was chosen).
		RacingManager clsRacing = Add<RacingManager>("RacingManager", null);
		clsRacing.m_objRacer = Add<MeshRenderer>("Racer", null).gameObject;
		clsRacing.m_trsMove = clsRacing.m_objRacer.transform;
		// The same child is stored as both the racer's character and its main character.
		clsRacing.m_objChar = clsRacing.m_objMainChar = Add<MeshRenderer>("RacerChar", clsRacing.m_objRacer).gameObject;
		clsRacing.m_objMainChar.AddComponent<ObjAnimation>();
		clsRacing.m_clsEffect = Add<EffectRender>("RacerEffect", clsRacing.m_objRacer);
		clsRacing.m_clsRacingControl = Add<RacingControl>("RacingControl", clsRacing.gameObject);
		clsRacing.m_isSaveDevelop = m_isDevelop;
		Fill(clsRacing, 5);

		CoinControl clsCoins = Add<CoinControl>("CoinControl", null);
		// "Coin_01" to "Coin_05" are colliders under CoinControl. The host's trigger command sees
		// a CoinControl on the parent and sends OnTriggerEnter to the parent with the coin's
		// collider.
		for (int i = 1; i <= 5; i++)
		{
			Add<Collider>("Coin_0" + i, clsCoins.gameObject);
		}

		// Course triggers, named as GameManager, UIControl and ReplayManager parse them.
		GameObject objTriggers = Obj("Triggers", null);
		foreach (string strName in new[] { "StartZone", "1.Check", "2.Check", "3.Check", "1.Continue", "2.Continue",
			"1.Star", "2.Star", "3.Star", "07.MoveZone", "07.CourseMove", "Mountain", "FinishZone", "StopZone" })
		{
			// Every trigger gets a GameTrigger that points at this course's GameManager.
			Add<Collider>(strName, objTriggers).gameObject.AddComponent<GameTrigger>().m_objGameManager = gm;
		}
		for (int i = 1; i <= 4; i++)
		{
			// For i 1 to 4, "0" + i gives the names "GameTip_01", "01.Start" and "01.End", up to
			// the 04 ones. Tips go to GameManager, and the start and end zones go to
			// ReplayManager.
			Add<Collider>("GameTip_0" + i, objTriggers).gameObject.AddComponent<TipTrigger>().m_objGameManager = gm;
			Add<Collider>("0" + i + ".Start", objTriggers).gameObject.AddComponent<ReplayTrigger>().m_objReplayManager = clsReplay;
			Add<Collider>("0" + i + ".End", objTriggers).gameObject.AddComponent<ReplayTrigger>().m_objReplayManager = clsReplay;
		}
		// These road sign triggers carry a UITrigger with no field set here.
		Add<Collider>("RoadSign.0102", objTriggers).gameObject.AddComponent<UITrigger>();
		Add<Collider>("RoadSign.0304", objTriggers).gameObject.AddComponent<UITrigger>();

		if (m_isDevelop)
		{
			Add<SavePlayControl>("SavePlayControl", null);
			Add<SaveCoinZone>("SaveCoinZone", null);
		}
	}

	public static void BuildReviewScene(int nCourse)
	{
		BeginScene();
		BuildCourse(nCourse);
		// A review scene is only the course plus ReviewControl.
		Add<ReviewControl>("ReviewControl", null);
	}

	/// <summary>
	/// The course and its sled, as the main, game and review scenes hold them: "GameManager" +
	/// course, the sled (BobSleigh, Skate_Real, Skate_Support, rider) with its rigidbody, cameras,
	/// stars, course pieces ("NN.Kind", as SetCourseActive parses them), EffectControl and the
	/// scratch transform BobSleighClone.
	/// </summary>
	private static GameManager BuildCourse(int nCourse)
	{
		// The course number is not padded: course 7 gives "GameManager7".
		GameManager gm = Add<GameManager>("GameManager" + nCourse, null);
		GameObject objGame = gm.gameObject;

		// BobMove starts at the course's start spot, turned 180 degrees about y. It carries the
		// rigidbody and the body collider.
		GameObject objMove = new GameObject("BobMove");
		objMove.transform.position = new Vector3(1100f, 1040f, 2350f);
		objMove.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		objMove.AddComponent<Rigidbody>();
		m_colSled = objMove.AddComponent<Collider>();
		gm.m_trsMove = objMove.transform;
		Add<MeshRenderer>("BobSleigh", objMove);
		GameObject objReal = Obj("Skate_Real", objMove);
		GameObject objSupport = Obj("Skate_Support", objMove);
		// These names match the default parts of the host's touch command. Contact takes the first
		// child collider with each name, and throws, caught by Main, when there is none.
		Collider colLeft = Add<Collider>("SkateLeft", objReal);
		Collider colRight = Add<Collider>("SkateRight", objReal);
		Add<Collider>("SupportLeft", objSupport);
		Add<Collider>("SupportRight", objSupport);
		gm.m_objUnderSkate = Add<Collider>("UnderSkate", objMove).gameObject;
		gm.m_objMainChar = Add<ObjAnimation>("Character", objMove).gameObject;
		gm.m_objFocusCamera = Add<Camera>("FocusCamera", objMove).gameObject;
		new GameObject("BobSleighClone");

		CameraControl clsCamera = gm.m_clsCamera = Add<CameraControl>("CameraControl", null);
		gm.m_objNormalCamera = Add<Camera>("NormalCamera", clsCamera.gameObject).gameObject;
		clsCamera.m_trsMainCam = gm.m_objNormalCamera.transform;
		clsCamera.m_trsTarget = objMove.transform;
		// The loop relies on Fill having made seven camera places. Place i sits at start + (-6 +
		// 2i, 4, 12): place 0 at (1094, 1044, 2362) and place 6 at (1106, 1044, 2362).
		Fill(clsCamera, 7);		// the camera places 0..6, around the start
		for (int i = 0; i < 7; i++)
		{
			clsCamera.m_trsCamPos[i].position = objMove.transform.position + new Vector3(-6f + 2f * i, 4f, 12f);
		}

		// Three stars, "Star_1" to "Star_3", under GameManager, each with an ObjAnimation.
		gm.m_objStar = new GameObject[3];
		gm.m_objStarRender = new MeshRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			gm.m_objStarRender[i] = Add<MeshRenderer>("Star_" + (i + 1), objGame);
			gm.m_objStar[i] = gm.m_objStarRender[i].gameObject;
			gm.m_objStar[i].AddComponent<ObjAnimation>();
		}

		string[] strPieces = { "01.Start_01", "02.Line_01", "03.Curve_01", "04.Jump_01", "05.Line_03",
			"06.Convex_01", "07.ChildMove", "08.WaveJump", "09.Curve_02", "10.End_01" };
		GameObject objCourse = Obj("Course", null);
		// Ten pieces in course order, so index 6 is "07.ChildMove".
		gm.m_objCourse = strPieces.Select(s => Add<Collider>(s, objCourse).gameObject).ToArray();
		gm.m_objCourse[6].AddComponent<ObjAnimation>();		// the moving piece (MoveZone plays "Move")
		gm.m_nMaxCourseUnit = strPieces.Length;
		gm.m_naZoomCourse = new[] { 3 };
		gm.m_naHighCourse = new[] { 9 };
		gm.m_naSliderCourse = new int[0];
		gm.m_naJumpCourse = new[] { 4 };
		gm.m_faJumpGravity = new[] { 1.5f };
		gm.m_naUnderSkate = new[] { 8 };
		// The course is 1000 long, with continue checks at 400 and 700.
		gm.m_fCourseLen = 1000f;
		gm.m_fContinueChk1 = 400f;
		gm.m_fContinueChk2 = 700f;
		gm.m_objTipCurve = Obj("TipCurve", objGame, false);
		gm.m_objTipLine = Obj("TipLine", objGame, false);
		gm.m_objTipDown = Obj("TipDown", objGame, false);
		Fill(gm, 5);	// sled materials, skate meshes

		// The host's touch and leave commands find it by this exact name.
		EffectControl clsEffect = Add<EffectControl>("EffectControl", null);
		clsEffect.m_colSkateLeft = colLeft;
		clsEffect.m_colSkateRight = colRight;
		clsEffect.m_colCrashTop = Add<Collider>("CrashTop", objMove);
		clsEffect.m_colCrashLeft = Add<Collider>("CrashLeft", objMove);
		clsEffect.m_colCrashRight = Add<Collider>("CrashRight", objMove);
		Fill(clsEffect, 3);		// effect objects, the three star effects

		// The test is false until the loading scene has built UIGame. Only Ready is checked, since
		// both buttons are made together.
		if (s_ubReady)
		{
			s_ubReady.m_objTarget = objGame;
			s_ubNext.m_objTarget = objGame;
		}
		return gm;
	}

	//------------------------------------------------------------------------------------
	// Helpers
	//------------------------------------------------------------------------------------
	private static void BeginScene()
	{
		// This removes entries that test false (null or destroyed). Buttons of a scene that is
		// gone leave the list, while live ones, such as UIGame's, stay.
		m_listButtons.RemoveAll(ub => !ub);
		s_nCell = s_nSceneCell;
		s_nText = s_nSceneText;
	}

	/// <summary>
	/// The parent is set before activation. An object made under an inactive parent is active
	/// itself, but not activeInHierarchy.
	/// </summary>
	private static GameObject Obj(string strName, GameObject objParent, bool isActive = true)
	{
		GameObject obj = new GameObject(strName);
		if (objParent != null)
		{
			obj.transform.parent = objParent.transform;
		}
		obj.SetActive(isActive);
		return obj;
	}

	private static T Add<T>(string strName, GameObject objParent) where T : Component, new()
	{
		return Obj(strName, objParent).AddComponent<T>();
	}

	/// <summary>
	/// A button on its own spot (screen pixels, left of the swipe area at x 580) that sends
	/// strFunction to objTarget; the game polls the ones without a function.
	/// </summary>
	private static CUIBase Button(string strName, GameObject objParent, GameObject objTarget, string strFunction)
	{
		// Cells fill a 10-wide grid, 54 pixels apart from x 40 and 28 apart down from y 460,
		// scaled from 800 by 480. Cell 23 is at (202, 404). The rightmost column is at 526, left
		// of 580. After 160 cells the rows wrap, and cell 160 lands on cell 0.
		CUIBase ub = Add<CUIBase>(strName, objParent);
		int nCell = s_nCell++;
		ub.transform.position = new Vector3((40f + (nCell % 10) * 54f) * Screen.width / 800f,
											(460f - (nCell / 10 % 16) * 28f) * Screen.height / 480f, 0f);
		// 50 by 24 pixels at 800 by 480.
		ub.transform.localScale = new Vector3(50f * Screen.width / 800f, 24f * Screen.height / 480f, 1f);
		ub.m_objTarget = objTarget;
		ub.m_strFunction = strFunction;
		m_listButtons.Add(ub);
		return ub;
	}

	/// <summary>A UI picture: shows what the game sets, takes no touch.</summary>
	private static CUIBase Picture(string strName, GameObject objParent)
	{
		// A picture takes no cell and is not added to the button list, so click and screen never
		// see it.
		CUIBase ub = Add<CUIBase>(strName, objParent);
		ub.m_isStatic = true;
		ub.m_isNoUse = true;
		return ub;
	}

	/// <summary>A text sprite on its own spot in design pixels (the sprite camera scales it at Start).</summary>
	private static SpriteText Text(string strName, GameObject objParent)
	{
		SpriteText spt = Add<SpriteText>(strName, objParent);
		int nText = s_nText++;
		// Eight columns, 70 apart from x 40, and rows 28 apart down from y 360, wrapping after 12
		// rows. Slot 10 is at (180, 332). These are unscaled design pixels.
		spt.transform.position = new Vector3(40f + (nText % 8) * 70f, 360f - (nText / 8 % 12) * 28f, 0f);
		return spt;
	}

	/// <summary>A mesh of the UI (MeshUI asks the sprite camera to scale it at Start).</summary>
	private static GameObject Mesh(string strName, GameObject objParent)
	{
		GameObject obj = Add<MeshRenderer>(strName, objParent).gameObject;
		obj.AddComponent<MeshUI>();
		// Every UI mesh starts on the same spot, at 80% of the design width and 30% of the design
		// height.
		obj.transform.position = new Vector3(Define.SCREEN_WIDTH * 0.8f, Define.SCREEN_HEIGHT * 0.3f, 0f);
		obj.transform.localScale = new Vector3(20f, 20f, 20f);
		return obj;
	}

	/// <summary>Design pixels of a screen point (what the sprite camera's scaling turns back into it).</summary>
	private static Vector3 DesignPosition(Vector3 v3Screen)
	{
		// This divides by the real screen and multiplies by the design size. When the screen
		// matches Define's size, the point comes back unchanged.
		return new Vector3(v3Screen.x * Define.SCREEN_WIDTH / Screen.width, v3Screen.y * Define.SCREEN_HEIGHT / Screen.height, v3Screen.z);
	}

	/// <summary>HostPlayer.FillFields, with the blanks placed under the component's object.</summary>
	private static void Fill(Component c, int nArrayLength)
	{
		// Objects that did not exist before FillFields, and are still at the root, are moved under
		// the component's object. Older objects, and blanks that already have a parent, stay where
		// they are.
		HashSet<GameObject> setBefore = new HashSet<GameObject>(HostPlayer.Objects);
		HostPlayer.FillFields(c, nArrayLength);
		foreach (GameObject obj in HostPlayer.Objects.ToArray())
		{
			if (!setBefore.Contains(obj) && obj.transform.parent == null)
			{
				obj.transform.parent = c.transform;
			}
		}
	}
}
