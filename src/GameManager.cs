/*
 * Runs one bobsleigh course. Awake reads the scene name to pick the course number and the mode
 * (game, review, tutorial or test). Start loads options and bob physics, and FixedUpdate then
 * drives a state machine in m_eGameState through READY, COUNT, START (foot pushes), PLAY
 * (steering, braking and weighted gravity) and FINISH. Trigger and collider names reach
 * TriggerEnter and SetCourseActive, which record lap times, stars and continue points and switch
 * physics for each course segment. Pause, continue and tip popups freeze the rigidbody by saving
 * its pose, velocity and drag and restoring them later. Replay, review, tutorial and event
 * playback skip the physics and apply recorded ReplayData frames through ReplayGameData and
 * EventGameData.
 */
using System;
using System.Collections;
using System.Linq;

using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Indexes both the per-bob physics table in SetBobPhysData and m_matBobsleigh. Start replaces
	/// the inspector value with CXMLManager.m_nBobSelect, except in review, tutorial and
	/// full-course-save runs.
	/// </summary>
	public int m_nBobKind = 0;
	public bool m_isAutoFoot = false;
	/// <summary>
	/// Time since the last automatic push, in seconds. FootHitProcess resets it to zero each time
	/// it fires a push. Start shortens the delay below to 0.16 s when auto start is on.
	/// </summary>
	public float m_fAutoFootTime = 0.0f;
	public float m_fAutoFootDelay = 0.18f;
	public Material[] m_matBobsleigh;
	/// <summary>
	/// Linear drag given to the rigidbody on every PLAY step and restored by Continue. START forces
	/// drag to zero instead.
	/// </summary>
	private float m_fAirDrag = 0.0f;
	public Transform m_trsMove;
	public GameObject m_objMainChar;
	public CameraControl m_clsCamera;
	private EffectControl m_clsEffect;
	/// <summary>
	/// Passed to the UI with the course number so it can scale the distance bar. m_fContinueChk1
	/// and m_fContinueChk2 are passed unchanged to ShowCountUI.
	/// </summary>
	public float m_fCourseLen = 0.0f;
	public float m_fContinueChk1 = 0.0f;
	public float m_fContinueChk2 = 0.0f;
	public int m_nTestCourseID = 0;
	/// <summary>
	/// Exactly three stars are assumed: Start, Finish and the replay resets all index 0 to 2. A
	/// star counts as collected when its MeshRenderer in m_objStarRender is disabled, so Finish
	/// counts disabled renderers to get m_nGainStar.
	/// </summary>
	public GameObject[] m_objStar;
	public MeshRenderer[] m_objStarRender;
	public GameObject m_objLeftCrash;
	public GameObject m_objRightCrash;
	public GameObject m_objNormalCamera;
	public GameObject m_objFocusCamera;
	public bool m_isCheckTime = false;
	public GAME_STATE m_eGameState = GAME_STATE.READY;
	/// <summary>
	/// When above 3, the course object at index m_nPointCourse - 1 is hidden during the countdown
	/// and shown again at GameStart and XMLReplayInit.
	/// </summary>
	public int m_nPointCourse = 0;
	/// <summary>
	/// Upper bound for m_nNowCourseUnit. SetCourseActive only advances to units below
	/// m_nMaxCourseUnit - 1.
	/// </summary>
	public int m_nMaxCourseUnit = 0;
	public GameObject[] m_objCourse;
	/// <summary>
	/// These arrays hold course unit numbers, which are the integer before the first dot of a
	/// collider name. SetCourseActive compares the current unit against each one to pick the camera
	/// mode, turn off heading slerp, change gravity or show the under skate. m_faJumpGravity is
	/// indexed in parallel with m_naJumpCourse, so the two must have matching lengths and order.
	/// </summary>
	public int[] m_naZoomCourse;
	public int[] m_naHighCourse;
	public int[] m_naSliderCourse;
	public int[] m_naJumpCourse;
	public float[] m_faJumpGravity;
	public GameObject m_objUnderSkate;
	public int[] m_naUnderSkate;
	/// <summary>
	/// Course number. Awake parses it from the last two characters of the scene name, or sets it to
	/// 0 in MainScene and to m_nTestCourseID in TestScene.
	/// </summary>
	public int m_nSelCourse = 0;
	
	// Skate
	public GameObject m_objLeftSkate = null;
	public GameObject m_objLeftSkateSupport = null;
	public GameObject m_objLeftSkateView = null;
	public GameObject m_objRightSkate = null;
	public GameObject m_objRightSkateSupport = null;
	public GameObject m_objRightSkateView = null;
	
	// Tip
	public GameObject m_objTipCurve = null;
	public GameObject m_objTipLine = null;
	public GameObject m_objTipDown = null;
	
	private CSoundManager m_csSoundManager = null;
	private CInputManager m_clsInputManager = null;
	private ReplayManager m_clsReplayManager = null;
	private UIControl m_clsUI = null;
	private int m_nNowCourseUnit = 0; // 마지막 도달 유닛
	
	/// <summary>
	/// Holds four boxed ints, reset to zeros by GameStart and XMLReplayInit. CheckLapTime writes
	/// check points 1 to 3 into slots 0 to 2 in milliseconds. RankReg copies those three slots into
	/// the saved record.
	/// </summary>
	private ArrayList m_vecLapTime = new ArrayList();
	/// <summary>
	/// Distance travelled, integrated as speed times fixed delta time in DisplaySpeed. Continue
	/// rewinds it to the snapshot value.
	/// </summary>
	private float m_fDistanceLen = 0.0f;
	/// <summary>
	/// One-shot trigger flags stored as boxed ints, 0 for not yet hit and 1 for hit. Index 0 is
	/// start, 1 to 3 are checks, 4 is finish, 5 is stop, 6 is mountain, 7 to 9 are stars, 10 is
	/// MoveZone, 11 is CourseMove, and 12 and 13 are continue zones. Reading an index before
	/// GameStart or XMLReplayInit has filled the list throws.
	/// </summary>
	private ArrayList m_vecCollider = new ArrayList();
	
	/// <summary>
	/// While true, SetBobPhysData replaces the defaults below with the table row for m_nBobKind
	/// before it adds upgrades.
	/// </summary>
	private bool m_isSystemData = true;
	/// <summary>
	/// Multiplier on Physics.gravity for the extra force FixedUpdate adds each step. The nitro
	/// upgrade raises it by up to 300.
	/// </summary>
	private float m_fBobWeight = 1000.0f;
	/// <summary>
	/// Friction written to the skate colliders. The side upgrade lowers it by up to 0.02.
	/// </summary>
	private float m_fFriction = 0.17f;
	/// <summary>
	/// Strength of the PLAY boost below 120 speed in ControlCalc. The side upgrade raises it by up
	/// to 0.30.
	/// </summary>
	private float m_fIncSpeed = 2.9f;
	private float m_fFootForce = 1.07f;
	/// <summary>
	/// Scales sideways velocity change in the air. Divided by 3.5, it also scales the visual skate
	/// tilt.
	/// </summary>
	private float m_fArrowForce = 2.8f;
	private float m_fRigidbodyMass = 400.0f;
	/// <summary>
	/// Added to the rigidbody's center of mass z at GameStart and XMLReplayInit.
	/// </summary>
	private float m_fLowMass = -0.1f;
	/// <summary>
	/// Base boost factor in ControlCalc when the brake is not held.
	/// </summary>
	private float m_fPlusSpeed = 1.0f;
	/// <summary>
	/// Gravity scale that SetGravity applies for crash-induced jumps.
	/// </summary>
	private float m_fJumpGravity = 1.0f;
	
	/// <summary>
	/// Written to both friction values of every collider under every m_objCourse entry in
	/// SetBobPhysData.
	/// </summary>
	public float m_fICEFriction = 0.1f;
	
	/// <summary>
	/// Divisor for button steering. A larger value makes the steer grow more slowly while a button
	/// is held.
	/// </summary>
	private float m_fArrowSense = 10.0f;
	private float m_fGravity = 1.0f;
	/// <summary>
	/// Braking removes m_fBreakValue * 80 from the speed on every landed step. With 0.01 that is
	/// 0.8 per fixed step.
	/// </summary>
	public float m_fBreakValue = 0.01f;
	/// <summary>
	/// Extra gravity multipliers chosen by the m_bBobWeight code: 1 Rot360, 2 Line_03, 3 Line_06, 4
	/// WaveJump and 5 JumpDown. Only the jump value applies while the skates are off the ground.
	/// </summary>
	public float m_fRot360 = 1.0f;
	public float m_fSteepSmall = 0.8f;
	public float m_fSteepBig = 0.6f;
	public float m_fWave = 0.2f;
	public float m_fJump = 1.0f;
	public float m_fSlipRate = 1.0f;
	
	/// <summary>
	/// Last step's button states and Time.time at press. ControlProcess uses them to measure how
	/// long a steer has been held.
	/// </summary>
	private bool m_isOldLeft = false;
	private bool m_isOldRight = false;
	
	private float m_fLeftDownTime = 0.0f;
	private float m_fRightDownTime = 0.0f;
	
	/// <summary>
	/// Elapsed run time in seconds. DisplaySpeed recomputes it as Time.time - m_fStartTime unless
	/// m_isCheckTime is set.
	/// </summary>
	private float m_fTime = 0.0f;
	private float m_fMaxSpeed = 0.0f;
	private int m_nGainStar = 0;
	
	private DataManager m_clsDataManager = null;
	private byte m_bCallKind = 0; // 0.없음 1.마지막 코스까지 했을 때
	
	/// <summary>
	/// Added to the center of mass x while braking. m_fArrowMass times the steering angle becomes
	/// the center of mass y.
	/// </summary>
	public float m_fCenterMass = 1.0f;
	public float m_fArrowMass = -0.3f;
	public float m_fArrowAutoMass = -0.8f;
	
	/// <summary>
	/// Cleared on units listed in m_naSliderCourse, which stops MoveDirection from turning the bob
	/// toward its velocity.
	/// </summary>
	private bool m_isSlerp = true;
	private bool m_isUpsideDown = false;
	
	/// <summary>
	/// Set only for ChildMove segments. SetMovementBob takes the per-step displacement of this
	/// transform, measured from m_v3OldMoveCoursePos.
	/// </summary>
	private Transform m_trsMoveCourse = null;
	private Vector3 m_v3OldMoveCoursePos = new Vector3(0, 0, 0);
	/// <summary>
	/// Base center of mass. GameStart and XMLReplayInit overwrite it with the rigidbody's own
	/// center plus m_fLowMass on z.
	/// </summary>
	private Vector3 m_v3CenterOfmass = new Vector3(4.4f, 0, -0.3f);
	
	/// <summary>
	/// Drives the run-up animation speed and grows with each push. m_isFootHit is a latch so that
	/// one press gives one push: it is cleared on a push and set again when the button reads
	/// TS_NONE.
	/// </summary>
	private float m_fCountFootHit = 0.0f;
	private bool m_isFootHit = true;
	
	/// <summary>
	/// Scale of the roll torque applied in ControlCalc, applied as speed times angle times this
	/// value.
	/// </summary>
	public float m_fMassForce = 20;
	public bool m_isCourseSuccess = false;
	public float m_fWeightGravity = 4.0f;
	/// <summary>
	/// Course object whose "Move" animation was started by a MoveZone or CourseMove trigger. Finish
	/// stops that animation.
	/// </summary>
	private GameObject m_objMoveCourse = null;
	/// <summary>
	/// Time.time at the start of the run. It is shifted to change the clock: each star adds 1 s,
	/// each paused step adds its delta, and Continue recomputes it after the penalty.
	/// </summary>
	private float m_fStartTime = 0.0f;
	/// <summary>
	/// Button wrappers given by SetButtonUIBase. They must be set before FixedUpdate reaches START
	/// or PLAY, because foot and steering input read them without null checks.
	/// </summary>
	private CUIBase m_ubFootHit = null;
	private CUIBase m_ubLeft = null;
	private CUIBase m_ubRight = null;
	private CUIBase m_ubBreak = null;
	
	private byte m_bCourseKind = 0;
	
	private COptionData m_clsOption = null;
	
	private CAMERA_MODE m_nCameraMode;
	
	/// <summary>
	/// Set while the current unit is a jump unit with its own gravity. SetGravity then leaves
	/// Physics.gravity alone.
	/// </summary>
	private bool m_isCourseGravity = false;
	/// <summary>
	/// Brake input is ignored until SetHandBrakeActive sets this. InitCourse clears it again.
	/// </summary>
	private bool m_isCanHandBreak = false;
	
	private float m_fScaleX = 1.0f;
	
	/// <summary>
	/// m_isWorldTime records whether best-time targets come from the server ranking (true) or the
	/// local record. m_nCheckNo is the last check passed: 0 to 3, or 4 after finishing.
	/// </summary>
	private bool m_isWorldTime = false;
	private int m_nCheckNo = 0;
	
	private bool m_isStraighCourse = true;
	
	/// <summary>
	/// Snapshot for a continue, taken by CheckContinue() when a continue zone is entered in PLAY.
	/// m_nRestartTime is in milliseconds.
	/// </summary>
	private int m_nRestartTime = 0;
	private float m_fRestartDistance = 0.0f;
	
	private Vector3 m_v3RestartPosition = new Vector3(0, 0, 0);
	private Quaternion m_rotRestartRotation = new Quaternion();
	private Vector3 m_v3RestartVelocity = new Vector3(0, 0, 0);
	private Vector3 m_v3RestartAngVelocity = new Vector3(0, 0, 0);
	private string m_strRestartAniName = string.Empty;
	private int m_nRestartCheckNo = -1;
	private Vector3 m_v3RestartCamPos = new Vector3(0, 0, 0);
	/// <summary>
	/// Star indices collected since the last continue snapshot. Continue makes them visible again
	/// so they can be collected a second time.
	/// </summary>
	private ArrayList m_alRestartGain = new ArrayList();
	/// <summary>
	/// Continues used since the last continue zone. The limit of 2 is checked by both Continue and
	/// CheckContinue(bool).
	/// </summary>
	private byte m_bContinueNo = 0;
	
	/// <summary>
	/// Run results and poses saved by ReplayProcess and restored by ReplayEndPosition once playback
	/// is over.
	/// </summary>
	private float m_fOrginalTime = 0.0f;
	private float m_fOriginalSpeed = 0.0f;
	private int m_nOriginalGain = 0;
	
	private Vector3 m_v3CamOriginalPos = new Vector3(0, 0, 0);
	private Vector3 m_v3MoveOriginalPos = new Vector3(0, 0, 0);
	private Quaternion m_rotMoveOriginalRot = new Quaternion();
	
	private uint m_dwOldEffrectInfo = 0;
	
	/// <summary>
	/// Last steering angle from ControlVisual. It is recorded into each ReplayData frame.
	/// </summary>
	private float m_fCharAngle = 0.0f;
	
	private TutorialManager m_clsTutorialManaer = null;
	
	private ReviewControl m_clsReviewControl = null;
	public GAME_STATE m_eReviewGameState = GAME_STATE.READY;
	
	public bool m_isTutorial = false;
	public bool m_isReview = false;
	private bool m_isTestScene = false;
	
	/// <summary>
	/// Last non-zero steering acceleration. It is recorded so playback can tilt the skate view
	/// mesh.
	/// </summary>
	private float m_fAccelation = 0.0f;
	
	private bool m_isFullCourseSave = false;
	private SavePlayControl m_clsSaveContrl = null;
	/// <summary>
	/// m_fOldSpeed is the speed sampled a little over 0.1 s ago and m_fSpeedCheckTime is the time
	/// since that sample. Together they detect sudden stops in DisplaySpeed.
	/// </summary>
	private float m_fOldSpeed = 0.0f;
	private float m_fSpeedCheckTime = 0.0f;
	
	/// <summary>
	/// Short guard window after a pause, continue, replay end or tutorial exit. While set, Finish
	/// does not offer a continue and DisplaySpeed skips the sudden-stop effect. PauseInit clears it
	/// from a delayed Invoke.
	/// </summary>
	private bool m_isCoursePause = false;
	
	// 팁처리
	private uint m_dwTipIndex = 0;
	/// <summary>
	/// Pose, velocity and drag saved when the body is frozen by PauseFunction(true), so it can
	/// resume from them.
	/// </summary>
	private Vector3 m_v3PausePos = new Vector3(0, 0, 0);
	private Quaternion m_rotPauseRot = new Quaternion();
	private Vector3 m_v3PauseSpeed = new Vector3(0, 0, 0);
	private float m_fPauseDrag = 0.0f;
	
	public int m_nGainPoint = 0;
	
	private bool m_isCrashing = false;
	/// <summary>
	/// Gravity weighting code 0 to 5, derived from the collider name in SetCourseActive and read by
	/// FixedUpdate.
	/// </summary>
	private byte m_bBobWeight = 0;
	/// <summary>
	/// Game state saved before a tip or pause sets PAUSE, and restored when the tip or pause
	/// closes.
	/// </summary>
	private GAME_STATE m_eTipGameState = GAME_STATE.PLAY;
	private GAME_STATE m_ePauseGameState = GAME_STATE.PLAY;
	/// <summary>
	/// Active tip number 1 to 4, the page currently shown, and the number of pages for that tip.
	/// </summary>
	private uint m_unTipProcess = 0;
	private int m_nTipTextNo = 0;
	private int m_nTipTextCount = 1;
	
	private int m_nFootCount = 0;
	
	private float m_fGyroValue = 0.0f;
	
	/// <summary>
	/// Set when a failure opened the pause menu as a continue offer. Leaving that pause then calls
	/// Continue instead of resuming, and Finish returns early while it stays set.
	/// </summary>
	private bool m_isContinuePause = false;
	
	/// <summary>
	/// Chooses the mode from the scene name and caches the scene's manager objects found by name.
	/// The objects that are not guarded by a null check (InputManager, UIGame, EffectControl) must
	/// exist for later calls.
	/// </summary>
	void Awake()
	{
		string strName = Application.loadedLevelName;
		
		if( strName.Contains("GameScene") || strName.Contains("ReviewScene") )
		{
			if( strName.Contains("ReviewScene") )
			{
				m_isReview = true;
			}
			
			if( strName.Contains("GameScene") )
			{
				CXMLManager.LoadFullScreenBanner();
			}
			
			int nSize = strName.Length;
			// Takes the last two characters as the course number, so "GameScene_07" gives 7. A
			// name that does not end in two digits makes Convert.ToInt32 throw.
			m_nSelCourse = Convert.ToInt32(strName.Substring(nSize - 2, 2));
		}
		else if( strName.Contains("MainScene") )
		{
			m_nSelCourse = 0;
			m_isTutorial = true;
		}
		else if( strName.Contains("TestScene") )
		{	
			m_nSelCourse = m_nTestCourseID;
			m_isTestScene = true;
		}
		
		GameObject objSpriteCam = GameObject.Find("SpriteCamera");
		if( objSpriteCam )
		{
			SpriteCamera clsSpriteCamera = objSpriteCam.GetComponent<SpriteCamera>();
			if( clsSpriteCamera )
			{
				m_fScaleX = clsSpriteCamera.GetScaleX();
			}
		}
		
		if( GameObject.Find("SoundManager") )
		{
			m_csSoundManager = GameObject.Find("SoundManager").GetComponent<CSoundManager>();
			if( m_csSoundManager )
			{
				if( !m_isTutorial && !m_isReview )
				{
					m_csSoundManager.PlayBGM(Define.BGM_PLAY);
				}
				
				m_csSoundManager.StopAllSound();
			}
		}
		
		if( GameObject.Find("InputManager") )
		{
			m_clsInputManager = GameObject.Find("InputManager").GetComponent<CInputManager>();
			// The tutorial skips SetUIList. The frame is cleared in every mode.
			if( !m_isTutorial )
			{
				m_clsInputManager.SetUIList();
			}
			m_clsInputManager.ClearFrame();
		}
		
		if( GameObject.Find("UIGame") )
		{
			m_clsUI = GameObject.Find("UIGame").GetComponent<UIControl>();
			
			m_clsUI.SetCourseDistance(m_nSelCourse, m_fCourseLen, m_fScaleX);
			
			m_clsUI.StartGameUI();
		}
		else
		{
			Define.LogError("UIGame Fail");
		}
		
		if( GameObject.Find("EffectControl") )
		{
			m_clsEffect = GameObject.Find("EffectControl").GetComponent<EffectControl>();
		}
		
		if( GameObject.Find("DataManager") )
		{
			m_clsDataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
		}
		
		Define.SetActiveRecursively(m_objNormalCamera, true);
		Define.SetActiveRecursively(m_objFocusCamera, false);
		
		m_clsReplayManager = null;
		// A ReplayManager makes this a normal recording run. Without one, a ReviewControl switches
		// the state to REVIEW, which FixedUpdate skips entirely.
		if( GameObject.Find("ReplayManager") )
		{
			m_clsReplayManager = GameObject.Find("ReplayManager").GetComponent<ReplayManager>();
			m_clsReplayManager.Init(this);
		}
		else if( GameObject.Find("ReviewControl") )
		{
			m_eGameState = GAME_STATE.REVIEW;
			
			m_clsReviewControl = GameObject.Find("ReviewControl").GetComponent<ReviewControl>();
		}
		
		Define.Log("InitCourse = " + m_nSelCourse + 
					" BobKind = " + m_nBobKind +
					" Review = " + m_isReview + 
					"Tuto = " + m_isTutorial);
		
		// Starts the HideBanner timer, which schedules itself again each second outside the
		// tutorial.
		Invoke("HideBanner", 1.0f);
	}

	/// <summary>
	/// Runs after every Awake. It loads options and bob physics, resets run state, then starts the
	/// mode's flow: tutorials wait for TutorialInit, review calls ReviewInit, and normal games call
	/// InitCourse at once when offline or 2 s later when online.
	/// </summary>
	void Start()
	{
		m_clsOption = CXMLManager.GetOptionData();
		if( m_isTutorial || m_isReview )
		{
			m_nCameraMode = CAMERA_MODE.CAMERAMODE_FOLLOW;
		}
		else
		{
			// Outside tutorial and review the saved camera option is used, and the course number
			// is stored through option slot 4.
			m_nCameraMode = (CAMERA_MODE)(m_clsOption.m_nCameraMode);
			
			CXMLManager.SetOptionData(4, m_nSelCourse);
		}
		
		if( null != m_clsUI )
		{
			m_clsUI.SetDefaultCameraMode(m_nCameraMode);
		}
		
		if( m_isTutorial || m_isReview )
		{
			XMLPlayData.Init(this);
		}
		
		GameObject objFullSave = GameObject.Find("SavePlayControl");
		if( null != objFullSave )
		{
			m_clsSaveContrl = objFullSave.GetComponent<SavePlayControl>();
			m_clsSaveContrl.Init(this);
			
			XMLPlayData.Init(this);
			m_isFullCourseSave = true;
		}
		
		GameObject objSaveCoinZone = GameObject.Find("SaveCoinZone");
		if( null != objSaveCoinZone )
		{
			XMLPlayData.Init(this);
			
			SaveCoinZone csSaveCoinZone = objSaveCoinZone.GetComponent<SaveCoinZone>();
			csSaveCoinZone.Init(this);
		}
		
		GameObject objCoinControl = GameObject.Find("CoinControl");
		if( null != objCoinControl )
		{
			XMLPlayData.Init(this);
			
			CoinControl csCoinControl = objCoinControl.GetComponent<CoinControl>();
			if( csCoinControl )
			{
				csCoinControl.Init(m_csSoundManager, m_clsUI);
			}
		}
		
		GameObject objRacingManager = GameObject.Find("RacingManager");
		// The racing manager is set up only when CXMLManager.m_nRacingID lies in 0..4.
		if( null != objRacingManager && 
			0 <= CXMLManager.m_nRacingID && CXMLManager.m_nRacingID < 5 )
		{
			RacingManager clsRacingManager = objRacingManager.GetComponent<RacingManager>();
			if( clsRacingManager )
			{
				clsRacingManager.Init(this, m_nSelCourse);
			}
		}
		
		if( !m_isReview && !m_isTutorial && !m_isFullCourseSave )
		{
			m_nBobKind = CXMLManager.m_nBobSelect;
		}
		
		m_isAutoFoot = CXMLManager.IsAutoStart();
		if( m_isAutoFoot )
		{
			m_fAutoFootDelay = 0.16f;
		}
		
		// Physics.gravity is global. With m_fGravity at 1 it is (0, -9.8, 0), and SetCourseActive
		// and SetGravity change it later per segment.
		Physics.gravity = new Vector3( 0, -9.8f * m_fGravity, 0);
		// Zero sleep thresholds keep the body simulated even when it is nearly still.
		Physics.sleepVelocity = 0.0f;
		Physics.sleepAngularVelocity = 0.0f;
		
		// Must run after m_nBobKind is final, because the table row, the upgrades and the material
		// all depend on it.
		SetBobPhysData();
		
		m_fTime = 0;
		m_isCheckTime = false;
		
		m_fCountFootHit = 0.0f;
		m_objMoveCourse = null;
		
		m_isCourseGravity = false;
		m_nCheckNo = 0;
		m_bContinueNo = 0;
		
		m_isStraighCourse = true;
		
		m_fOldSpeed = 0.0f;
		m_fSpeedCheckTime = 0.0f;
		
		m_isCoursePause = false;
		
		m_nGainPoint = 0;
		
		m_nNowCourseUnit = 1;
		
		if( m_objUnderSkate )
		{
			Define.SetActiveRecursively(m_objUnderSkate, false);
		}
		
    	m_objMainChar.GetComponent<ObjAnimation>().Start("StartReady");
		// Assumes m_objStar has at least three entries.
		for( int ii=0; ii<3; ++ii )
		{
			m_objStar[ii].GetComponent<ObjAnimation>().Start("Jump");
		}
		m_clsUI.SetTextInit();
		
		m_bCallKind = 0;
		
		if( m_isTutorial )
		{
		}
		else if( m_isReview )
		{
			ReviewInit();
		}
		else if( GameObject.Find("ZSceneTest") )
		{
			Invoke("DelayStart",3.0f);
		}
		else
		{
			if( !NetManager._IsNetworkOK() )
			{
				SetBestTime();
				
				InitCourse();
			}
			else
			{
				SetBestTime();
				
				Invoke("InitCourse", 2.0f);
			}
		}
	}

	/// <summary>
	/// Invoked 3 s after Start when a ZSceneTest object exists. It repeats the normal game branch:
	/// best time, then InitCourse at once when offline or 2 s later when online.
	/// </summary>
	void DelayStart()
	{
		if( !NetManager._IsNetworkOK() )
		{
			SetBestTime();
			
			InitCourse();
		}
		else
		{
			SetBestTime();
			
			Invoke("InitCourse", 2.0f);
		}
	}

	/// <summary>
	/// Entry point for the tutorial manager. It sets TUTORIAL, so FixedUpdate stops running
	/// physics, and hands this manager to the tutorial before resetting to the ready pose.
	/// </summary>
	public void TutorialInit(TutorialManager clsTutorialManager)
	{
		m_clsUI.StartGameUI();
		
		m_eGameState = GAME_STATE.TUTORIAL;
		
		m_clsTutorialManaer = clsTutorialManager;
		m_clsTutorialManaer.Init(this);
		
		TutorialInit();
	}

	/// <summary>
	/// Escape runs ExitMode for every state. If the run is already finished, Escape also leaves the
	/// scene.
	/// </summary>
	void Update()
    {
		bool isBackKey = Input.GetKeyUp(KeyCode.Escape);
		if( isBackKey )
		{
			ExitMode();
			
			if( m_eGameState == GAME_STATE.FINISH )
			{
				SceneExit();
				
				return;
			}
		}
	}
	
	/// <summary>
	/// Per-physics-step loop. Playback states return at once and leave the body to recorded data.
	/// The clock and sudden-stop checks run before the state switch. The extra weighted gravity
	/// force is added afterwards for START, PLAY and FINISH.
	/// </summary>
	void FixedUpdate()
	{
		if( m_eGameState == GAME_STATE.REPLAY || 
			m_eGameState == GAME_STATE.TUTORIAL ||
			m_eGameState == GAME_STATE.REVIEW ||
			m_eGameState == GAME_STATE.EVENT )
		{
			return;
		}
		
		bool isPause = Input.GetKeyUp(KeyCode.P);
		if( isPause )
		{
			Pause();
		}
			
		float fFixedDeltaTime = Time.fixedDeltaTime;
		
		uint dwEffecOn = 0;
		if( null != m_clsEffect )
		{
			// Bit flags from the crash effect for this step. ControlProcess ignores automatic
			// heading correction while any crash bit is set.
			dwEffecOn = m_clsEffect.CrashProcess(fFixedDeltaTime);
		}
		
		DisplaySpeed(fFixedDeltaTime);
		
		switch( m_eGameState )
		{
			case GAME_STATE.COUNT:
				// 진행 불가 상태
				m_trsMove.rigidbody.useGravity = false;
				m_trsMove.rigidbody.velocity = Vector3.zero;
				break;
			// START ends once none of the three run-up animations is playing. The state then moves
			// to PLAY and the camera switches to the saved mode.
			case GAME_STATE.START: // 스타트 유도
				// 끌림 조정
				m_trsMove.rigidbody.drag = 0.0f;
				FootHitProcess(fFixedDeltaTime);
				if( !m_objMainChar.GetComponent<ObjAnimation>().IsPlaying("RideBob") &&
					!m_objMainChar.GetComponent<ObjAnimation>().IsPlaying("StartRun") &&
					!m_objMainChar.GetComponent<ObjAnimation>().IsPlaying("StartIdle") )
				{
					m_eGameState = GAME_STATE.PLAY;
					m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
					
					float fSpeed = m_trsMove.rigidbody.velocity.magnitude;
					Define.Log("Foot Hit Count = " + m_nFootCount + " fSpeed = " + fSpeed);
					
					m_clsUI.StartSpeed(fSpeed);
					
					ChangeCameraMode((m_nCameraMode == CAMERA_MODE.CAMERAMODE_FOLLOW) ? false:true );
					SetBestTime();
				}
				break;
			case GAME_STATE.PLAY: // 진행
				// Below speed 10 the run fails. Finish may instead open a continue offer, and the
				// rest of this step still runs.
				if( m_trsMove.rigidbody.velocity.magnitude < 10.0f )
				{
					Finish(false);
				}
				
				// 끌림 조정
				m_trsMove.rigidbody.drag = m_fAirDrag;
				ControlProcess(fFixedDeltaTime, dwEffecOn);
				MoveDirection(fFixedDeltaTime);
				
				if( null != m_trsMoveCourse )
				{
					SetMovementBob(fFixedDeltaTime);
				}
				
				break;
			// Scaling velocity by 0.99 each step slows the bob. From 100 it drops under 5 after
			// about 298 steps, ignoring other forces, and then StopBobsleigh runs.
			case GAME_STATE.FINISH:
				ChangeCameraMode(false);
				
				if( m_trsMove.rigidbody.velocity.magnitude > 0.00001f )
				{
					m_trsMove.rigidbody.velocity -= m_trsMove.rigidbody.velocity.normalized * 
													m_trsMove.rigidbody.velocity.magnitude * 0.01f;
				}
				
				if( m_trsMove.rigidbody.velocity.magnitude < 5 )
				{
					StopBobsleigh();
				}
				break;
		}
		
		if( m_eGameState == GAME_STATE.START ||
		 	m_eGameState == GAME_STATE.PLAY ||
		 	m_eGameState == GAME_STATE.FINISH )
		{
			// AddForce in the default Force mode divides by mass. With weight 1000 and mass 400
			// the extra acceleration is 9.8 * 1000 / 400 = 24.5. On a landed Line_06 segment with
			// m_fSteepBig 0.6 the weight becomes 600.
			float fWeightGravity = m_fBobWeight;
			if( m_eGameState == GAME_STATE.PLAY )
			{
				if( m_clsEffect.IsLandSkate() )
				{
					switch( m_bBobWeight )
					{
						case 1: fWeightGravity *= m_fRot360;		break;
						case 2: fWeightGravity *= m_fSteepSmall;	break;
						case 3: fWeightGravity *= m_fSteepBig;		break;
						case 4: fWeightGravity *= m_fWave;			break;
						case 5: fWeightGravity *= m_fJump;			break;
					}
				}
				else
				{
					// Off the ground only the JumpDown weighting (code 5) still applies.
					if( m_bBobWeight == 5 )
					{
						fWeightGravity *= m_fJump;
					}
				}
			}
			
			m_trsMove.rigidbody.AddForce(Physics.gravity * fWeightGravity);
		}
	}
	
	/// <summary>
	/// Escape handling by state. A replay is cut short and the bob is put back in its idle pose. A
	/// review is stopped and the scene is left. A tutorial exits only while its replay is playing,
	/// and then it also arms the 3 s guard.
	/// </summary>
	public void ExitMode()
	{
		if( m_eGameState == GAME_STATE.REPLAY )
		{
			if( m_clsReplayManager )
			{
				m_clsReplayManager.ReplayEscape();
			}
			
			m_objMainChar.GetComponent<ObjAnimation>().Start("RideIdle");
			m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
			
			m_clsUI.SetExitMode(false);
		}
		else if( m_eGameState == GAME_STATE.REVIEW )
		{
			if( m_clsReviewControl )
			{
				m_clsReviewControl.StopReview();
			}
			
			if( m_csSoundManager )
			{
				m_csSoundManager.StopAllSound();
				m_clsUI.Clear();
			}
			
			SceneExit();
		}
		else if( m_eGameState == GAME_STATE.TUTORIAL)
		{
			if( null != m_clsTutorialManaer && !m_clsTutorialManaer.m_isReplaying )
			{
				return;
			}
			
			if( m_clsTutorialManaer )
			{
				m_clsTutorialManaer.TutorialEnd();
			}
			
			m_clsUI.SetExitMode(false);
			
			m_isCoursePause = true;
			Invoke("PauseInit", 3.0f);
		}
	}
	
	/// <summary>
	/// Pushes the bob along with a moving course segment. The course's displacement this step,
	/// times 200, is scaled down linearly by speed. For example, a 0.05 move at speed 40 gives 0.05
	/// * 200 * 60 / 100 = 6 as an acceleration. At speed 100 or above no force is added. The last
	/// position is updated even while airborne.
	/// </summary>
	private void SetMovementBob(float fFixedDeltaTime)
	{
		Vector3 v3GapPos = m_trsMoveCourse.position - m_v3OldMoveCoursePos;
		
		if( m_clsEffect.IsLandSkate() )
		{
			float fSpeed = m_trsMove.rigidbody.velocity.magnitude;
			if( 100.0f < fSpeed )
			{
				fSpeed = 100.0f;
			}
			
			float fInc = (v3GapPos.magnitude * 200.0f) * (100.0f - fSpeed) / 100.0f;
			
			Vector3 v3Movement = v3GapPos.normalized * fInc;
			
			m_trsMove.rigidbody.AddForce(v3Movement, ForceMode.Acceleration);
		}
		
		m_v3OldMoveCoursePos = m_trsMoveCourse.position;
	}
	
	/// <summary>
	/// Run-up phase. A discrete push fires on a press edge, on a held button, or on each auto tick.
	/// A continuous acceleration along the current velocity is added every step. Both scale with
	/// the current speed, so a bob at rest gains nothing from them.
	/// </summary>
	private void FootHitProcess(float fFixedDeltaTime)
	{
		Vector3 v3Velocity = m_trsMove.rigidbody.velocity.normalized;
		float fMagnitude = m_trsMove.rigidbody.velocity.magnitude;
		
		TOUCH_STATE btnState = m_ubFootHit.GetButtonState();
		
		// With auto start, a tick fires every m_fAutoFootDelay seconds. It sets the latch, shows
		// the button pressed, and schedules the release 0.03 s before the next tick.
		m_fAutoFootTime += fFixedDeltaTime;
		if( m_isAutoFoot )
		{
			if( m_fAutoFootTime >= m_fAutoFootDelay )
			{
				m_isFootHit = true;
				m_fAutoFootTime = 0.0f;
				m_ubFootHit.SetButtonManualState(TOUCH_STATE.TS_DOWN);
				Invoke("FootHitOff", m_fAutoFootDelay - 0.03f);
			}
			else
			{
				m_isFootHit = false;
			}
		}
		
		// 손 혹은 자동에 따른 돌출력 생성
		if( (m_isAutoFoot && m_isFootHit) || 
			(m_isFootHit && btnState == TOUCH_STATE.TS_DOWN) ||
			(btnState == TOUCH_STATE.TS_DOWNED)
		  )
		{
			// A push changes velocity by speed times 0.06 to 0.08 times m_fFootForce. At speed 10
			// with force 1.07 and 0.07 that adds about 0.75. It fires on an auto tick, on a new
			// TS_DOWN press while the latch is set, or on every step the button reads TS_DOWNED.
			m_isFootHit = false;
			Vector3 v3Impact = v3Velocity * fMagnitude * UnityEngine.Random.Range(0.06f, 0.08f) * m_fFootForce;
			m_trsMove.rigidbody.AddForce(v3Impact, ForceMode.VelocityChange);
			
			m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.3f + m_fCountFootHit/10.0f);
			m_fCountFootHit += 0.3f;
			
			if( m_csSoundManager )
			{
				m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
			}
			
			++m_nFootCount;
		}
		
		if( TOUCH_STATE.TS_NONE == btnState )
		{
			m_isFootHit = true;
		}
		
		// 계속 발구르기에 따른 가속 생성
		Vector3 v3Accel = v3Velocity * fMagnitude * fFixedDeltaTime * 
							(m_isAutoFoot ? 16.0f : UnityEngine.Random.Range(14.0f, 18.0f));
		
		m_trsMove.rigidbody.AddForce(v3Accel, ForceMode.Acceleration);
		
		m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.05f + m_fCountFootHit/10.0f);
		m_fCountFootHit += 0.05f;
	}
	
	private void FootHitOff()
	{
		m_ubFootHit.SetButtonManualState(TOUCH_STATE.TS_NONE);
	}
	
	/// <summary>
	/// Rolls the bob about its forward axis so that its up vector follows the velocity. The turn
	/// rate per second is 3 plus (200 - speed) / 200 times 20 on straight segments, or times 1
	/// elsewhere. At speed 100 that gives 13 or 3.5, so 0.26 or 0.07 of the way per 0.02 s step.
	/// </summary>
	private void MoveDirection(float fFixedDeltaTime)
	{
		// 방향을 진행 방향으로 변경
		if( m_isSlerp )
		{
			if( 10.0f < m_trsMove.rigidbody.velocity.magnitude &&
				m_clsEffect.IsLandSkate() && 
				!m_isCrashing )
			{
				float fSpeed = m_trsMove.rigidbody.velocity.magnitude;
				
				Quaternion toRotation = Quaternion.LookRotation(m_trsMove.forward, -Vector3.Cross(m_trsMove.forward, m_trsMove.rigidbody.velocity.normalized ));
				float fSlerpEx = m_isStraighCourse ? 20.0f : 1.0f;
				float fSlerp = 3.0f + ((200.0f - fSpeed) / 200.0f) * fSlerpEx;
				float fRate = fFixedDeltaTime * fSlerp;
				m_trsMove.rotation = Quaternion.Slerp(m_trsMove.rotation, toRotation, fRate);
			}
		}
	}
	
	/// <summary>
	/// Turns button, keyboard or gyro input into a steering angle, an acceleration in -1..1, and
	/// left/right/down states, then passes them to ControlCalc. If both buttons are held, the right
	/// values overwrite the left angle, but the left/right state still reports left.
	/// </summary>
	private void ControlProcess(float fFixedDeltaTime, uint dwEffectOn)
	{
		bool isLeft = false;
		bool isRight = false;
		bool isDown = false;
		float fAngle = 0.0f;
		float fAccelation = 0.0f;
		float fHoldTime = 0.0f;
		float fSteerScale = 20.0f;
		
		CONTROL_STATE conAngle = CONTROL_STATE.CONTROL_NONE;
		CONTROL_STATE conLR = CONTROL_STATE.CONTROL_NONE;
		CONTROL_STATE conUD = CONTROL_STATE.CONTROL_NONE;
		
		if( m_clsOption.m_nControl == 0 )
		{
			// 좌우측은 최대 0~1 조정
			// 일단 버튼 누르고 있을 때만 처리
			isLeft = (m_ubLeft.GetButtonState() == TOUCH_STATE.TS_DOWN || m_ubLeft.GetButtonState() == TOUCH_STATE.TS_DOWNED) ||
								Input.GetKey(KeyCode.LeftArrow) ? true : false;
			
			if( isLeft )
			{
				// Holding the button grows the steer with time: fAccelation = -held seconds /
				// m_fArrowSense. With sense 10, a 0.3 s hold gives -0.03 and fAngle -0.6, and
				// the -1 clamp is reached after 0.5 s. The first frame of a press uses a fixed
				// -0.01, which gives -0.2.
				if( m_isOldLeft && 0.00001f < m_fLeftDownTime )
				{
					fHoldTime = Time.time - m_fLeftDownTime;
					fAccelation = (-1.0f * fHoldTime) / m_fArrowSense;
				}
				else
				{
					fAccelation = -0.01f;
				}
				
				fAngle = fAccelation * fSteerScale;
				fAngle = fAngle < -1.0f ? -1.0f : fAngle;
				
				conAngle = CONTROL_STATE.CONTROL_ANGLELEFT;
			}
			
			// The press time is stored only on the step the state changes, so the hold time keeps
			// growing while the button stays down. Releasing the button resets the time to 0.
			if( isLeft != m_isOldLeft )
			{
				if( isLeft )
				{
					m_fLeftDownTime = Time.time;
				}
				else
				{
					m_fLeftDownTime = 0.0f;
				}
			}
			
			m_isOldLeft = isLeft;
			
			isRight = (m_ubRight.GetButtonState() == TOUCH_STATE.TS_DOWN || m_ubRight.GetButtonState() == TOUCH_STATE.TS_DOWNED) ||
								Input.GetKey(KeyCode.RightArrow) ? true : false;
			
			if( isRight )
			{
				if( m_isOldRight && 0.00001f < m_fRightDownTime )
				{
					fHoldTime = Time.time - m_fRightDownTime;
					fAccelation = (1.0f * fHoldTime) / m_fArrowSense;
				}
				else
				{
					fAccelation = 0.01f;
				}
				
				fAngle = fAccelation * fSteerScale;
				fAngle = fAngle > 1.0f ? 1.0f : fAngle;
				
				conAngle = CONTROL_STATE.CONTROL_ANGLERIGHT;
			}
			
			if( isRight != m_isOldRight )
			{
				if( isRight )
				{
					m_fRightDownTime = Time.time;
				}
				else
				{
					m_fRightDownTime = 0.0f;
				}
			}
			
			m_isOldRight = isRight;
		}
		else
		{
			// Control options other than 0 use the gyro. The value is mirrored onto the arrow
			// buttons so the UI and recorded frames show the tilt as presses.
			m_fGyroValue = m_clsInputManager.GetGyroValue();
			
			isLeft = (m_fGyroValue < -0.6f) ? true : false;
			isRight = (m_fGyroValue > 0.6f) ? true : false;
			
			m_ubLeft.SetButtonManualState( isLeft ? TOUCH_STATE.TS_DOWN : TOUCH_STATE.TS_NONE);
			m_ubRight.SetButtonManualState( isRight ? TOUCH_STATE.TS_DOWN : TOUCH_STATE.TS_NONE);
			
			m_clsUI.DisplayPhoneGyro(m_fGyroValue);
			
			if( isLeft )
			{
				// Tilt only counts beyond the 0.6 dead zone. A gyro value of -0.9 gives -0.3 / 150
				// = -0.002, and fAngle = -0.04, which is much weaker than button steering.
				float fGyroValue = (-1.0f) * (Math.Abs(m_fGyroValue) - 0.6f);
				
				fAccelation = fGyroValue / 150.0f;
				
				fAngle = fAccelation * fSteerScale;
				fAngle = fAngle < -1.0f ? -1.0f : fAngle;
				
				conAngle = CONTROL_STATE.CONTROL_ANGLELEFT;
			}
			else if( isRight )
			{
				float fGyroValue = 1.0f * (Math.Abs(m_fGyroValue) - 0.6f);
				
				fAccelation = fGyroValue / 150.0f;
				
				fAngle = fAccelation * fSteerScale;
				fAngle = fAngle > 1.0f ? 1.0f : fAngle;
				
				conAngle = CONTROL_STATE.CONTROL_ANGLERIGHT;
			}
		}
		
		// Down arrow or the brake button. It is ignored until SetHandBrakeActive has run for this
		// course.
		isDown = (m_ubBreak.GetButtonState() == TOUCH_STATE.TS_DOWN || m_ubBreak.GetButtonState() == TOUCH_STATE.TS_DOWNED) ||
								Input.GetKey(KeyCode.DownArrow) ? true : false;
		
		if( !m_isCanHandBreak )
		{
			isDown = false; // 강제로 핸드브레이크 처리
		}
		
		if( isDown )
		{
			conUD = CONTROL_STATE.CONTROL_DOWN;
		}
		
		if( isLeft )
		{
			conLR = CONTROL_STATE.CONTROL_LEFT;
		}
		else if( isRight )
		{
			conLR = CONTROL_STATE.CONTROL_RIGHT;
		}
		
		// 코스에 특수물이 있다면, 멀로 하든 처리가 안됨.
		bool isEffective = (dwEffectOn & EffectRender.EFFECT_CRASH_TOP) == EffectRender.EFFECT_CRASH_TOP ||
							 (dwEffectOn & EffectRender.EFFECT_CRASH_LEFT) == EffectRender.EFFECT_CRASH_LEFT ||
							 (dwEffectOn & EffectRender.EFFECT_CRASH_RIGHT) == EffectRender.EFFECT_CRASH_RIGHT;
		
		// Button steering can exceed 1 after a long hold: 10 s with sense 10 reaches 1, which is
		// clamped.
		if( fAccelation > 1.0f )
		{
			fAccelation = 1.0f;
		}
		else if( fAccelation < -1.0f )
		{
			fAccelation = -1.0f;
		}
		
		// Without a crash effect, the UI front angle overrides the player's steer. Values 0..80 or
		// 320..360 force -0.8 left, and 100..220 force +0.8 right. Values in the gaps leave the
		// player's angle unchanged.
		if( !isEffective )
		{
			if( (0.0f <= m_clsUI.m_fFrontAngle && m_clsUI.m_fFrontAngle <= 80.0f) ||
				(320.0f < m_clsUI.m_fFrontAngle && m_clsUI.m_fFrontAngle <= 360.0f ) )
			{
				fAngle = -0.8f;
				conAngle = CONTROL_STATE.CONTROL_ANGLELEFT;
			}
			else if( (100.0f <= m_clsUI.m_fFrontAngle && m_clsUI.m_fFrontAngle <= 220.0f ) )
			{
				fAngle = 0.8f;
				conAngle = CONTROL_STATE.CONTROL_ANGLERIGHT;
			}
		}
		
		ControlCalc(fAngle, conAngle, fAccelation, conLR, conUD, isDown, fFixedDeltaTime, dwEffectOn);
	}
	
	/// <summary>
	/// Applies forces for one PLAY step: braking or speed boost while landed, the brake loop sound,
	/// center-of-mass shift, roll torque, steering while in the air, and the skate tilt visuals. It
	/// then passes the step on to ControlVisual.
	/// </summary>
	private void ControlCalc(float fAngle, CONTROL_STATE conAngle,
							float fAccelation, CONTROL_STATE conLRState, CONTROL_STATE conUDState,
							bool isBreak, float fixedDeltaTime, uint dwEffectOn)
	{
		float fSpeed = m_trsMove.rigidbody.velocity.magnitude;
		Vector3 v3AirRight = new Vector3(0, 0, 0);
		float fAlpha = isBreak ? m_fBreakValue : m_fPlusSpeed;
		
		if( m_clsEffect.IsLandSkate() )
		{
			// 가속 처리
			Vector3 v3Velocity = m_trsMove.rigidbody.velocity.normalized;
			if( isBreak )
			{
				// Braking subtracts speed directly. With m_fBreakValue 0.01 the speed drops by 0.8
				// each landed step, for example from 60 to 59.2.
				m_trsMove.rigidbody.velocity -= v3Velocity * fAlpha * 80.0f;
			}
			else
			{
				// The boost applies only while landed, not braking, not steering, not crashing and
				// not on a Rot360 segment.
				if( conLRState == CONTROL_STATE.CONTROL_NONE && 
					 !m_clsEffect.IsCrash() && m_bCourseKind != Define.COURSEKIND_ROT360 )
				{
					if( fSpeed < 120.0f )
					{
						// Below 120, for example at speed 60 with m_fIncSpeed 3.0: fAlpha = 1 + 3
						// * 60 / 120 = 2.5, and the acceleration is 120 * 0.02 * 2.5 = 6.
						fAlpha *= 1.0f + m_fIncSpeed * (120.0f - fSpeed) / 120.0f;
						
						Vector3 v3Movement = v3Velocity * 120.0f * fixedDeltaTime * fAlpha;
						m_trsMove.rigidbody.AddForce(v3Movement, ForceMode.Acceleration);
					}
					else if( fSpeed < 150.0f )
                    {
						// From 120 to 150 the boost falls linearly: at 135 it is 150 * 0.5 * 0.02
						// = 1.5 with fAlpha 1, and it reaches 0 at 150. Above 150 there is no
						// boost.
						Vector3 v3Movement = v3Velocity *
												( ( fixedDeltaTime * fAlpha * (150.0f * ((150.0f - fSpeed) / 30.0f)) ));
						m_trsMove.rigidbody.AddForce(v3Movement, ForceMode.Acceleration);
					}
				}
				
				if( m_csSoundManager )
				{
					m_csSoundManager.StopLoopSound(Define.SOUND_BOBBREAK);
				}
			}
		}
		
		if( m_clsEffect.IsLandSkate() && isBreak )
		{
			if( m_csSoundManager )
			{
				m_csSoundManager.PlayLoopSound(Define.SOUND_BOBBREAK);
			}
		}
		else
		{
			if( m_csSoundManager )
			{
				m_csSoundManager.StopLoopSound(Define.SOUND_BOBBREAK);
			}
		}
		
		Vector3 v3TC = m_v3CenterOfmass;
		// A full left steer of -1 with m_fArrowMass -0.3 puts the center of mass y at 0.3. The x
		// and z come from the value stored at GameStart.
		v3TC.y = fAngle * m_fArrowMass;
		if( conUDState == CONTROL_STATE.CONTROL_DOWN )
		{
			v3TC.x += m_fCenterMass;
		}
		
		m_trsMove.rigidbody.centerOfMass = v3TC;
		
		// Roll torque is applied about the bob's negative right axis, scaled by speed times angle
		// times m_fMassForce. At speed 50, angle 0.2 and force 20 the magnitude is 200. It is
		// applied only when IsAllLandSkate is false.
		if( conAngle != CONTROL_STATE.CONTROL_NONE && !m_clsEffect.IsAllLandSkate())
		{
			Vector3 v3Move = ((-1.0f) * m_trsMove.right).normalized;
			float fMoveForce = fSpeed * fAngle * m_fMassForce;
			Vector3 v3MoveValue = v3Move * fMoveForce;
			
			m_trsMove.rigidbody.AddRelativeTorque(v3MoveValue);
		}
		
		// 스칼러 값에 따른 스케이트 재질 꺾기
		if( Math.Abs(fAccelation) > 0.0f )
		{
			m_fAccelation = fAccelation;
			
			// With m_fArrowForce 7 the factor is 2. A full steer then tilts the skates by 24
			// degrees, and the support meshes tilt the opposite way.
			float fFactor = m_fArrowForce / 3.5f;
			
			// 공중에서 좌우 지정
			if( m_clsEffect.IsAllLandSkate() && !m_isCrashing )
			{
				float fScale = 3.0f;
				v3AirRight = Vector3.Cross(m_trsMove.forward, m_trsMove.rigidbody.velocity.normalized );
			
				// Adds a sideways velocity change scaled by steer, speed, step time, 3 and
				// m_fArrowForce, then slowly turns the body toward it at a rate of 0.2 per second.
				m_trsMove.rigidbody.velocity += v3AirRight * fAccelation * fSpeed * fixedDeltaTime * fScale * m_fArrowForce;
				
				// 방향 맞추기
				Quaternion toRotation = Quaternion.LookRotation(m_trsMove.forward, -Vector3.Cross(m_trsMove.forward, v3AirRight * fAccelation * fFactor));
				float fSlerp = 0.2f;
				float fRate = fixedDeltaTime * fSlerp;
				m_trsMove.rotation = Quaternion.Slerp(m_trsMove.rotation, toRotation, fRate);
			}
			
			float fBlAngle = -12.0f * fAccelation * fFactor;
			Quaternion rotL = Quaternion.Euler( fBlAngle , 90.0f, 0);
			m_objLeftSkate.transform.localRotation = rotL;
			m_objRightSkate.transform.localRotation = rotL;
			
			float fBlAngleSupport = 12.0f * fAccelation * fFactor;
			Quaternion rotLSupport = Quaternion.Euler( 0 , 0, fBlAngleSupport);
			m_objLeftSkateSupport.transform.localRotation = rotLSupport;
			m_objRightSkateSupport.transform.localRotation = rotLSupport;
			
			float fBlAngleView = -12.0f * fAccelation * fFactor;
			Quaternion rotLView = Quaternion.Euler( 0 , 180.0f, fBlAngleView);
			m_objLeftSkateView.transform.localRotation = rotLView;
			m_objRightSkateView.transform.localRotation = rotLView;
		}
		else
		{
			// No steering input: all skate meshes return to their neutral local rotations.
			Quaternion rotL = Quaternion.Euler( 0, 90.0f, 0);
			m_objLeftSkate.transform.localRotation = rotL;
			m_objRightSkate.transform.localRotation = rotL;
			
			Quaternion rotLSupport = Quaternion.Euler( 0 , 0, 0);
			m_objLeftSkateSupport.transform.localRotation = rotLSupport;
			m_objRightSkateSupport.transform.localRotation = rotLSupport;
			
			Quaternion rotLView = Quaternion.Euler( 0 , 180.0f, 0);
			m_objLeftSkateView.transform.localRotation = rotLView;
			m_objRightSkateView.transform.localRotation = rotLView;
		}
		
		ControlVisual(fAngle, conAngle, fAccelation, conLRState, conUDState, fixedDeltaTime);
	}
	
	/// <summary>
	/// Chooses the rider animation from brake, lateral input and heading correction, and updates
	/// the button highlights and loop sounds to match. A clip is started only when neither it nor
	/// its idle follow-up is already playing, so holding an input does not restart the clip every
	/// step.
	/// </summary>
	private void ControlVisual(float fAngle, CONTROL_STATE conAngle,
						float fAccelation, CONTROL_STATE conLRState, CONTROL_STATE conUDState,
						float fixedDeltaTime)
	{	
		m_clsEffect.BreakEffect(false);
		
		string strAniName = "RideIdle";
		bool isLoop = false;
		string strAniNameIdle = string.Empty;
		bool isAniIdle = false;
		byte soundControl = Define.SOUND_NONE;
		byte soundLRControl = Define.SOUND_NONE;
		
		switch( conUDState )
		{
			case CONTROL_STATE.CONTROL_NONE:
				m_ubBreak.SetButtonManualState(TOUCH_STATE.TS_NONE);
				switch( conLRState )
				{
					case CONTROL_STATE.CONTROL_NONE:
						strAniName = "RideIdle";
						isLoop = true;
						
						soundControl = Define.SOUND_BOBROTATE;
						
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NONE);
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NONE);
						
						if( conAngle == CONTROL_STATE.CONTROL_ANGLELEFT )
						{
							strAniName = "MidRideLeft";
							isLoop = false;
							strAniNameIdle = "MidRideLeftIdle";
							isAniIdle = true;
						}
						else if( conAngle == CONTROL_STATE.CONTROL_ANGLERIGHT )
						{
							strAniName = "MidRideRight";
							isLoop = false;
							strAniNameIdle = "MidRideRightIdle";
							isAniIdle = true;
						}
						break;
					case CONTROL_STATE.CONTROL_LEFT:
						strAniName = "ArrowLeft";
						isLoop = false;
						strAniNameIdle = "ArrowLeftIdle";
						isAniIdle = true;
						
						soundLRControl = Define.SOUND_BOBROTATE;
						
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_ON);
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NONE);
						break;
					case CONTROL_STATE.CONTROL_RIGHT:
						strAniName = "ArrowRight";
						isLoop = false;
						strAniNameIdle = "ArrowRightIdle";
						isAniIdle = true;
						
						soundLRControl = Define.SOUND_BOBROTATE;
						soundLRControl = Define.SOUND_BOBROTATE;
						
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NONE);
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_ON);
						break;
				}
				break;
			case CONTROL_STATE.CONTROL_DOWN:
				m_clsEffect.BreakEffect(true);
				
				m_ubBreak.SetButtonManualState(TOUCH_STATE.TS_ON);
				switch( conLRState )
				{
					case CONTROL_STATE.CONTROL_NONE:
						strAniName = "CenterRear";
						isLoop = false;
						strAniNameIdle = "CenterRearIdle";
						isAniIdle = true;
						
						if( conAngle == CONTROL_STATE.CONTROL_ANGLELEFT )
						{
							strAniName = "RearDownLeft";
							isLoop = false;
							strAniNameIdle = "RearDownLeftIdle";
							isAniIdle = true;
						}
						else if( conAngle == CONTROL_STATE.CONTROL_ANGLERIGHT )
						{
							strAniName = "RearDownRight";
							isLoop = false;
							strAniNameIdle = "RearDownRightIdle";
							isAniIdle = true;
						}
						
						soundControl = Define.SOUND_BOBROTATE;
						
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NONE);
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NONE);
						break;
					case CONTROL_STATE.CONTROL_LEFT:
						strAniName = "CenterRearLeft";
						isLoop = false;
						strAniNameIdle = "CenterRearLeftIdle";
						isAniIdle = true;
						
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_ON);
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NONE);
						break;
					case CONTROL_STATE.CONTROL_RIGHT:
						strAniName = "CenterRearRight";
						isLoop = false;
						strAniNameIdle = "CenterRearRightIdle";
						isAniIdle = true;
						
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NONE);
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_ON);
						break;
				}
				break;
		}
		
		if( !m_objMainChar.GetComponent<ObjAnimation>().IsPlaying(strAniName) &&
			!m_objMainChar.GetComponent<ObjAnimation>().IsPlaying(strAniNameIdle) )
		{
			m_objMainChar.GetComponent<ObjAnimation>().Start(strAniName, string.Empty, isLoop, strAniNameIdle, isAniIdle);
		}
		
		if( m_csSoundManager )
		{
			// A non-zero soundControl stops the rotate loop, which happens when no lateral input
			// is given. soundLRControl starts the loop while left or right is held without
			// braking.
			if( soundControl != Define.SOUND_NONE )
			{
				m_csSoundManager.StopLoopSound(soundControl);
			}
			if( soundLRControl != Define.SOUND_NONE )
			{
				m_csSoundManager.PlayLoopSound(soundLRControl);
			}
		}
		
		// The danger idle overrides the chosen clip while the top-crash effect is active.
		if( m_clsEffect.IsTopCrash() && 
			!m_objMainChar.GetComponent<ObjAnimation>().IsPlaying("DangerIdle") )
		{
			m_objMainChar.GetComponent<ObjAnimation>().Start("DangerIdle");
		}
		
		m_fCharAngle = fAngle;
		m_clsUI.SetAngle(fAngle, conUDState);
	}
	
	/// <summary>
	/// Pins the body to the pose saved when it was paused.
	/// </summary>
	private void PauseProcess()
	{
		m_trsMove.position = m_v3PausePos;
		m_trsMove.rotation = m_rotPauseRot;
	}
	
	/// <summary>
	/// Clears the cached personal rank, then asks the server for it. The request is sent only when
	/// the network is up and m_bCallKind is non-zero. Time and top speed are scaled by the thousand
	/// and hundred constants and sent as unsigned integers.
	/// </summary>
	private void CallMyRank()
	{
		// 내랭킹 처리
		m_clsDataManager.m_clsMyRank.Clear();
		
		if( NetManager._IsNetworkOK() )
		{
			if( 0 != m_bCallKind )
			{
				NetManager._MyRankInfo(m_bCallKind, CXMLManager.GetIdentity(),
										m_nSelCourse,
										Convert.ToUInt32(m_fTime * Define.NUMBER_THOUSAND),
										Convert.ToUInt32(m_fMaxSpeed * Define.NUMBER_HUNDRED),
										(uint)m_nGainStar,
										(uint)(CXMLManager.m_nBobSelect));
			}
		}
	}
	
	public void SetUpsideDown(bool isUpsideDown)
	{
		m_isUpsideDown = isUpsideDown;
	}
	
	public bool IsUpsideDown()
	{
		return m_isUpsideDown;
	}
	
	public void SetHandBrakeActive()
	{
		m_isCanHandBreak = true;
	}
	
	/// <summary>
	/// Resets run flags, sets READY, and reinitialises the UI, effects and camera for the course.
	/// Start calls it at once or 2 s later depending on the network.
	/// </summary>
	private void InitCourse()
	{
		m_eGameState = GAME_STATE.READY;
		m_isUpsideDown = false;
		m_isCanHandBreak = false;
		
		m_isFootHit = false;
		m_fCountFootHit = 0.0f;
		m_fOldSpeed = 0.0f;
		m_fSpeedCheckTime = 0.0f;
		
		m_isCoursePause = false;
		
		m_clsUI.Init(m_nSelCourse);
		
		m_clsEffect.Init(m_nSelCourse);
		m_clsCamera.Init(m_nSelCourse, false);
	}
	
	/// <summary>
	/// Enters COUNT, where FixedUpdate holds the body still without gravity. It hides the point
	/// course unit and shows the countdown UI, and a full-course save starts recording.
	/// </summary>
	public void CountStart()
	{
		if( m_isFullCourseSave && m_clsSaveContrl )
		{
			m_clsSaveContrl.SetControlKey(KeyCode.F5);
		}
		
		m_eGameState = GAME_STATE.COUNT;
		
		m_clsCamera.SetCameraPos(0);
		
		if( m_nPointCourse > 3 && 
			m_objCourse.Length > m_nPointCourse && null != m_objCourse[m_nPointCourse - 1] )
		{
			Define.SetActiveRecursively(m_objCourse[m_nPointCourse - 1], false);
		}
		
		m_objMainChar.GetComponent<ObjAnimation>().Start("StartIdle", string.Empty, false, "StartRun", true);
		
		m_clsUI.ShowCountUI(m_fContinueChk1, m_fContinueChk2);
	}
	
	/// <summary>
	/// Enters START. It shows the point course unit again, enables gravity, lowers the center of
	/// mass, clears lap slots, the timer and stars, and sets an initial speed of 3 along the bob's
	/// negative right axis. It then requests the top record.
	/// </summary>
	public void GameStart()
	{
		if( m_nPointCourse > 3 && 
			m_objCourse.Length > m_nPointCourse && null != m_objCourse[m_nPointCourse - 1] )
		{
			Define.SetActiveRecursively(m_objCourse[m_nPointCourse - 1], true);
		}
		
		if( m_csSoundManager )
		{
			m_csSoundManager.StopBGM();
		}
		
		// 환경 초기화
		m_eGameState = GAME_STATE.START;
		m_clsUI.SetUIActive(m_eGameState);
		m_clsCamera.SetCameraPos(1);
		
		m_clsCamera.m_isCameraMove = true;
		
		// 경로 초기화
		m_trsMove.rigidbody.useGravity = true;
		// Reads the rigidbody's current center of mass and offsets it, so the shift is relative to
		// whatever value the body holds at this moment.
		m_v3CenterOfmass = m_trsMove.rigidbody.centerOfMass;
		m_v3CenterOfmass.z += m_fLowMass;
		Define.Log("centerOfMass1 = " + m_trsMove.rigidbody.centerOfMass);
		Define.Log("centerOfMass2 = " + m_v3CenterOfmass);
		m_trsMove.rigidbody.centerOfMass = m_v3CenterOfmass;
		
		m_eGameState = GAME_STATE.START;
		
		m_fMaxSpeed = 0.0f;
		m_vecLapTime.Clear();
		m_vecLapTime.Add(0);
		m_vecLapTime.Add(0);
		m_vecLapTime.Add(0);
		m_vecLapTime.Add(0);
		
		m_nGainStar = 0;
		m_fTime = 0.0f;
		
		Vector3 v3RIght = m_trsMove.right;
		if( m_isTestScene )
		{
			m_trsMove.rigidbody.velocity = v3RIght * -3.0f;
		}
		else
		{
			m_trsMove.rigidbody.velocity = v3RIght * -3.0f;
		}
		
		// 충돌 초기화
		for( byte ii=0; ii<20; ++ii )
		{
			m_vecCollider.Add(0);
		}
		
		if( m_csSoundManager )
		{
			m_csSoundManager.PlaySound(Define.SOUND_STARTFOOT);
		}
		
		m_fStartTime = Time.time;
		
		SetShadowPos(-1.0f);
		
		NetManager._TopRecordReq();
	}
	
	/// <summary>
	/// Called from the StartZone trigger. It plays the boarding clip, which is followed by the ride
	/// idle. When no run-up clip is playing any more, FixedUpdate moves from START to PLAY.
	/// </summary>
	public void StartRideBob()
	{
		m_objMainChar.GetComponent<ObjAnimation>().Start("RideBob", string.Empty, false, "RideIdle", true);
		m_clsCamera.SetCameraPos(CameraControl.CAMERA_INDEX_FOLLOW);
		
		if( m_csSoundManager )
		{
			m_csSoundManager.StopSound(Define.SOUND_STARTFOOT);
		}
	}
	
	private void AutoFinish()
	{
		Finish(true);
	}
	
	/// <summary>
	/// Ends the run. On a first failure it may hand off to the continue offer instead. Success
	/// records the time, the last lap and the stars and sends the rank request. Failure shows the
	/// fail panel at once. Both set FINISH, and later calls return early.
	/// </summary>
	public void Finish(bool isSuccess)
	{
		// While not finished and outside the guard window, a failure that still has continues
		// opens the pause menu as an offer and returns without finishing.
		if( m_eGameState != GAME_STATE.FINISH && !m_isCoursePause && 
			CheckContinue(isSuccess) )
		{
			return;
		}
		
		if( m_eGameState == GAME_STATE.FINISH )
		{
			return;
		}
		
		if( m_csSoundManager )
		{
			if( m_isTutorial || m_isReview )
			{
				m_csSoundManager.PlayBGM(Define.BGM_LOBY);
			}
			else
			{
				m_csSoundManager.PlayBGM(Define.BGM_PLAY);
			}
		}
		
		GameObject objCoinControl = GameObject.Find("CoinControl");
		if( null != objCoinControl )
		{
			CoinControl csCoinControl = objCoinControl.GetComponent<CoinControl>();
			csCoinControl.Clear();
		}
		
		SetShadowPos(-1.0f);
		
		if( isSuccess )
		{
			// The result time is measured from the clock. Tutorial and review use m_fTime, which
			// holds the value set from recorded data.
			float fTime = Time.time - m_fStartTime;
			if( m_isTutorial || m_isReview )
			{
				fTime = m_fTime;
			}
			else
			{
				m_fTime = fTime;
			}
			
			CheckLapTime(4);
			int nTime = (int)( fTime * 1000.0f );
			Define.Log("Finish Time = " + nTime);
			
			m_clsUI.SetTimeText(Define.ParseTimeToString(fTime, true));
			
			if( m_isFullCourseSave && m_clsSaveContrl )
			{
				Invoke("StopFullSave", 2.0f);
			}
			
			if( !m_isTutorial && !m_isReview )
			{
				m_clsUI.CoinGain("Finish");
			}
		}
		
		if( m_objMoveCourse && m_objMoveCourse.GetComponent<ObjAnimation>() )
		{
			m_objMoveCourse.GetComponent<ObjAnimation>().Stop();
		}
		
		if( isSuccess )
		{
			for( int ii=0; ii<3; ++ii )
			{
				if( !m_objStarRender[ii].enabled )
				{
					++m_nGainStar;
				}
			}
			
			m_bCallKind = 1;
			CallMyRank();
			
			m_clsCamera.SetCameraPos(3);
			
			// When the next course number is below 15, it is stored through option slot 0.
			// Tutorial and review runs skip this.
			if( ((m_nSelCourse + 1) < 15) && !m_isTutorial && !m_isReview )
			{
				CXMLManager.SetOptionData(0, (m_nSelCourse + 1));
			}
			
			m_clsUI.SetButtonNoUse(1);
			
			if( m_csSoundManager )
			{
				m_csSoundManager.PlaySound(Define.SOUND_COURSESUCCESS);
			}
			
			m_clsEffect.FinishOn(true);
			
			m_isCourseSuccess = true;
			
			// On success StopBobsleigh runs after 5 s, unless a StopZone trigger or the FINISH
			// slowdown calls it sooner.
			Invoke("StopBobsleigh", 5.0f);
			Invoke("StopAllSound", 4.0f);
		}
		else
		{
			m_isCourseSuccess = false;
			m_clsUI.SetUIActive(GAME_STATE.FINISH);
			m_clsUI.SetFinishData(false, 0, string.Empty, string.Empty, 0);
			
			m_clsUI.SetButtonNoUse(1);
			
			if( m_csSoundManager )
			{
				m_csSoundManager.PlaySound(Define.SOUND_COURSEFAIL);
			}
			
			m_clsCamera.SetCameraFail();
			
			Invoke("StopAllSound", 2.0f);
		}
		
		if( m_csSoundManager )
		{
			m_csSoundManager.StopLoopSound(Define.SOUND_BOBRUN);
		}
		
		m_eGameState = GAME_STATE.FINISH;
	}
	
	private void StopAllSound()
	{
		if( m_csSoundManager )
		{
			m_csSoundManager.StopAllSound();
		}
	}
	
	public void ResultDisplay()
	{
		m_clsUI.SetUIActive(m_eGameState);
		m_clsUI.SetFinishData(true, Convert.ToInt32(m_fTime * Define.NUMBER_THOUSAND), 
								Define.ParseTimeToString(m_fTime, true), Define.ParseSpeedToString(m_fMaxSpeed),
								m_nGainStar);
		
		Invoke("StopAllSound", 2.0f);
	}
	
	/// <summary>
	/// The drag check makes this run once per finish: success sets drag to NUMBER_100 and zero
	/// velocity, and failure sets drag 3. Both values exceed 2, so later calls return at once.
	/// Success then goes on to the replay.
	/// </summary>
	public void StopBobsleigh()
	{
		if( m_trsMove.rigidbody.drag > 2.0f )
		{
			return;
		}
		
		if( m_isCourseSuccess )
		{
			m_trsMove.rigidbody.drag = Define.NUMBER_100;
			m_trsMove.rigidbody.velocity = new Vector3(0,0,0);
		}
		else
		{
			m_trsMove.rigidbody.drag = 3.0f;
		}
		
		m_clsEffect.FinishOff();
		
		Invoke("StopAllSound", 4.0f);
		
		if( m_isCourseSuccess )
		{
			ReplayProcess();
		}
	}
	
	/// <summary>
	/// Shows the results panel. When the next course number is below 15 it also stores it through
	/// option slot 0, except in tutorial and review.
	/// </summary>
	private void BobsleighFinish()
	{
		ResultDisplay();
			
		if( ((m_nSelCourse + 1) < 15) && !m_isTutorial && !m_isReview )
		{
			CXMLManager.SetOptionData(0, (m_nSelCourse + 1));
		}
		
		m_clsUI.SetButtonNoUse(1);
	}
	
	public void RegRecord()
	{
		m_clsUI.RankRegDialog();
		m_eGameState = GAME_STATE.REGDLG;
		m_clsUI.SetUIActive(m_eGameState);
	}
	
	/// <summary>
	/// Always returns the state to FINISH. When registering, it saves the record locally, then
	/// uploads it if the network is up. Times are scaled by the thousand constant and speed by the
	/// hundred constant. Lap slots that are missing are stored as 0.
	/// </summary>
	public void RankReg(bool isReg, string strInputName)
	{
		m_eGameState = GAME_STATE.FINISH;
		
		if( isReg )
		{
			CCourseRankData csCourseRank = new CCourseRankData();
			csCourseRank.m_nCourseID = m_nSelCourse;
			csCourseRank.m_szName = strInputName;
			csCourseRank.m_nRecord = Convert.ToInt32(m_fTime * Define.NUMBER_THOUSAND);
			csCourseRank.m_nSpeed = Convert.ToInt32(m_fMaxSpeed * Define.NUMBER_HUNDRED);
			csCourseRank.m_nGainStar = m_nGainStar;
			csCourseRank.m_vecTime.Add(Convert.ToInt32(m_vecLapTime.Count > 0 ? m_vecLapTime[0] : 0));
			csCourseRank.m_vecTime.Add(Convert.ToInt32(m_vecLapTime.Count > 1 ? m_vecLapTime[1] : 0));
			csCourseRank.m_vecTime.Add(Convert.ToInt32(m_vecLapTime.Count > 2 ? m_vecLapTime[2] : 0));
			csCourseRank.m_bBobKind = (byte)(m_nBobKind);
			
			CXMLManager.SaveRank(csCourseRank);
			CXMLManager.SetLastInputName(strInputName);
			
			if( NetManager._IsNetworkOK() )
			{
				NetManager._RecordReg(strInputName, m_nSelCourse, 
										(uint)csCourseRank.m_nRecord, (uint)csCourseRank.m_nSpeed, (uint)csCourseRank.m_nGainStar,
										(uint)((int)csCourseRank.m_vecTime[0]),
										(uint)((int)csCourseRank.m_vecTime[1]),
										(uint)((int)csCourseRank.m_vecTime[2]),
										CXMLManager.GetNationCode(), (byte)m_nBobKind);
			}
		}
	}
	
	public void NextLevel()
	{
		m_clsUI.StartGameUI();
		
		string strLodingLevel = string.Empty;
		
		// Scene names are two-digit, so finishing course 8 loads "GameScene_09" and course 9 loads
		// "GameScene_10".
		if( (m_nSelCourse + 1) < 10 )
		{
			strLodingLevel = "GameScene_0" + (m_nSelCourse + 1).ToString();
		}
		else
		{
			strLodingLevel = "GameScene_" + (m_nSelCourse + 1).ToString();
		}
		
		LoadingManager.LodingProcess(Application.LoadLevelAsync(strLodingLevel), strLodingLevel);
	}
	
	/// <summary>
	/// Reloads the current scene unless a load is already in progress. Without a membership for
	/// this course, one ticket is spent by adding -1.
	/// </summary>
	public void ReStart()
	{
		Define.Log("Restart = " + LoadingManager.m_LodingProcess);
		if( null != LoadingManager.m_LodingProcess )
		{
			return;
		}
		
		if( !CXMLManager.IsMembership(m_nSelCourse) )
		{
			CXMLManager.SetTicketValue(-1);
		}
		
		m_clsUI.StartGameUI();
		
		string strLodingLevel = Application.loadedLevelName;
		LoadingManager.LodingProcess(Application.LoadLevelAsync(strLodingLevel), strLodingLevel);
		
		Define.Log("Restart = " + strLodingLevel);
	}
	
	/// <summary>
	/// Leaves for the course scene, or for the main scene from review and tutorial scenes. The ad
	/// flag is raised only on the course-scene path. Camera touch is blocked and the rider
	/// animation stops.
	/// </summary>
	public void SceneExit()
	{
		if( null != LoadingManager.m_LodingProcess )
		{
			return;
		}
		
		m_clsUI.StartGameUI();
		
		string strLodingLevel = Application.loadedLevelName;
		string strDestLevel = "3_CourseScene";
		
		if( (strLodingLevel.Contains("ReviewScene")) )
		{
			strDestLevel = "2_MainScene";
		}
		else if(strLodingLevel.Contains("TutorialScene") )
		{
			strDestLevel = "2_MainScene";
		}
		else
		{
			CXMLManager.m_isShowAdMob = true;
		}
		
		LoadingManager.LodingProcess(Application.LoadLevelAsync(strDestLevel), strDestLevel);
		m_clsCamera.m_isNoTouch = true;
		
		ObjAnimation clsPlayerAni = m_objMainChar.GetComponent<ObjAnimation>();
		if( null != clsPlayerAni )
		{
			clsPlayerAni.Stop();
		}
	}
	
	/// <summary>
	/// Updates the speed, time and distance UI and tracks the top speed. While paused it moves the
	/// start time forward by each step, so time spent paused is not counted on the clock.
	/// </summary>
	private void DisplaySpeed(float fDeltaTime)
	{
		if( m_eGameState == GAME_STATE.PAUSE )
		{
			m_fStartTime += fDeltaTime;
			
			return;
		}
		
		float fSpeed = m_trsMove.rigidbody.velocity.magnitude;
		
		if( m_eGameState == GAME_STATE.START || m_eGameState == GAME_STATE.PLAY )
		{
			m_clsUI.SetSpeedText(fSpeed);
			
			if( fSpeed > m_fMaxSpeed )
			{
				m_fMaxSpeed = fSpeed;
			}
			
			if( m_isCheckTime == false )
			{
				float fTime = Time.time - m_fStartTime;
				m_fTime = fTime;
				
				m_clsUI.SetTimeText(Define.ParseTimeToString(fTime, false));
			}
			
			m_fDistanceLen += fDeltaTime * fSpeed;
			m_clsUI.SetPosition(m_fDistanceLen);
		}
		
		if( m_eGameState == GAME_STATE.PLAY )
		{
			m_fSpeedCheckTime += fDeltaTime;
			// The speed is compared roughly every 0.1 s. A drop of more than 50, such as from 120
			// to 60, counts as a sudden stop.
			if( m_fSpeedCheckTime > 0.1f )
			{
				// 터질 때
				if( m_fOldSpeed - fSpeed > 50.0f )
				{
					if( !m_isCoursePause )
					{
						m_clsEffect.SuddenEffect();
						
						Vector3 v3Impact = Vector3.zero;
						// After a sudden stop below speed 70, the bob gets a push of 40 times the
						// old speed along a jittered copy of its heading. From 90 that is 3600,
						// applied as a force. A random integer torque of 20 to 49 is added on each
						// axis.
						if( fSpeed < 70.0f && 
							m_eGameState != GAME_STATE.FINISH )
						{
							Vector3 v3Power = m_trsMove.rigidbody.velocity.normalized;
							
							v3Impact = new Vector3(UnityEngine.Random.Range(v3Power.x - 0.1f, v3Power.x + 0.1f),
													UnityEngine.Random.Range(0.0f, 0.05f),
													UnityEngine.Random.Range(v3Power.z - 0.1f, v3Power.z + 0.1f)).normalized * 40.0f * m_fOldSpeed;
													
							m_trsMove.rigidbody.AddForce(v3Impact, ForceMode.Force);
							m_trsMove.rigidbody.AddTorque((float)UnityEngine.Random.Range(20, 50),
															(float)UnityEngine.Random.Range(20, 50),
															(float)UnityEngine.Random.Range(20, 50) );
						}
						
						Define.LogWarning("Sudden Stop = " + m_fOldSpeed + " " + fSpeed + " " + v3Impact);
					}
				}
				
				m_fOldSpeed = fSpeed;
				m_fSpeedCheckTime = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Shows the target time for the next check point. The server top record is preferred when it
	/// has a positive record, otherwise the local best. Check numbers 0 to 2 pick a lap split and 3
	/// picks the full record. Any other number, such as 4 after finishing, leaves the target at 0.
	/// </summary>
	public void SetBestTime()
	{
		m_isWorldTime = false;
		int nTimeLimit = 0;
		
		CServerRank csServerRank = m_clsDataManager.GetServerTopData(m_nSelCourse);
		if( csServerRank != null && csServerRank.m_dwRecord > 0 )
		{
			m_isWorldTime = true;
			switch ( m_nCheckNo )
			{
				case 0: 	nTimeLimit = csServerRank.m_dwChkTime1;		break;
				case 1: 	nTimeLimit = csServerRank.m_dwChkTime2;		break;
				case 2: 	nTimeLimit = csServerRank.m_dwChkTime3;		break;
				case 3: 	nTimeLimit = csServerRank.m_dwRecord;		break;
			}
		}
		else
		{
			CCourseRankData csCourseRank = CXMLManager.GetCourseRankData(m_nSelCourse, 0);
			
			m_isWorldTime = false;
			if( csCourseRank != null && csCourseRank.m_nRecord > 0 )
			{
				switch( m_nCheckNo )
				{
					case 0: 	nTimeLimit = (int)(csCourseRank.m_vecTime[0]);	break;
					case 1: 	nTimeLimit = (int)(csCourseRank.m_vecTime[1]);	break;
					case 2: 	nTimeLimit = (int)(csCourseRank.m_vecTime[2]);	break;
					case 3: 	nTimeLimit = csCourseRank.m_nRecord;			break;
				}
			}
		}
		
		m_clsUI.SetBestTime(m_isWorldTime, nTimeLimit);
	}
	
	/// <summary>
	/// Records the split for check points 1 to 3, stores the check number, and shows the difference
	/// from the chosen best. Check 4 is the finish and writes no lap slot.
	/// </summary>
	private void CheckLapTime(int nCheckNo)
	{
		int nLapTime = Convert.ToInt32( m_fTime * 1000.0f );
		m_nCheckNo = nCheckNo;
		
		if( nCheckNo < 4 )
		{
			m_vecLapTime[nCheckNo - 1] = nLapTime;
		}
		
		int nDifferTime = 0;
		if( m_isWorldTime == false )
		{
			nDifferTime = CXMLManager.CheckLap(m_nSelCourse, nCheckNo, 
										Convert.ToInt32(m_fTime * Define.NUMBER_THOUSAND));
		}
		else
		{
			nDifferTime = m_clsDataManager.CheckLap(m_nSelCourse, nCheckNo, 
										Convert.ToInt32(m_fTime * Define.NUMBER_THOUSAND));
		}
		
		if( nDifferTime == 0 )
		{
			m_clsUI.SetBestTimeDiffer("0.000", 1);
		}
		else
		{
			float fTime = nDifferTime / 1000.0f;
			
			string strDiffTime = fTime.ToString();
			if( !strDiffTime.Contains(".") )
			{
				strDiffTime += ".000";
			}
			else
			{
				// Pads the seconds string to three decimals. 1200 ms gives "1.2" and then "1.200",
				// 1250 gives "1.25" and then "1.250", and 2000 gives "2" and then "2.000" from the
				// branch above.
				if( (nDifferTime % 100) == 0 && (nDifferTime % 10) == 0 )
				{
					strDiffTime += "00";
				}
				else
				if( (nDifferTime % 10) == 0 )
				{
					strDiffTime += "0";
				}
			}
			
			// Slower than the best gets a "+" prefix and UI style 2. Faster shows the minus sign
			// from ToString with style 1.
			if( nDifferTime > 0 )
			{
				strDiffTime = "+" + strDiffTime;
				m_clsUI.SetBestTimeDiffer(strDiffTime, 2);
			}
			else
			{
				m_clsUI.SetBestTimeDiffer(strDiffTime, 1);
			}
		}
		
		if( m_csSoundManager )
		{
			m_csSoundManager.PlaySound(Define.SOUND_CHECKLAP);
		}
	}
	
	public void ReduceSpeed(byte bReduceKind)
	{
		m_clsUI.CheckSpeedDisplay(bReduceKind);
	}
	
	public void BreakSignal(bool isOn)
	{
		m_clsUI.BreakSignal(isOn);
	}
	
	/// <summary>
	/// Index 0 to 2 hides that star and takes 1 s off the clock by moving the start time forward.
	/// The index is remembered so Continue can give the star back.
	/// </summary>
	private void GainStar(int nIndex)
	{
		if( nIndex < 3 )
		{
			m_objStarRender[nIndex].enabled = false;
			m_clsEffect.StarEffect(nIndex);
			
			m_fStartTime += 1.0f;
			m_clsUI.SetTimeGainText("-1.000", 1);
			
			m_clsUI.CheckGainDisplay();
			
			if( m_eGameState == GAME_STATE.PLAY )
			{
				m_clsUI.CoinGain("GainStar");
			}
			
			if( m_csSoundManager )
			{
				m_csSoundManager.PlaySound(Define.SOUND_GAINSTAR);
			}
			
			m_alRestartGain.Add(nIndex);
		}
	}
	
	/// <summary>
	/// Called for the segment collider under the bob. From the collider name it sets the gravity
	/// weight code, course kind, moving-course transform, straight flag and camera kind, then
	/// applies the per-unit camera, slerp, gravity and under-skate settings. The straight list runs
	/// last, so a ChildMove name, which also contains "Move", reports COURSEKIND_STRAIGHT to the
	/// camera while m_trsMoveCourse stays set.
	/// </summary>
	public void SetCourseActive(string strColliderName)
	{
		// 체인더미 개선용 체크
		m_bBobWeight = 0;
		if( strColliderName.Contains("Rot360") )
		{
			m_bBobWeight = 1;
		}
		else if( strColliderName.Contains("Line_03") )
		{
			m_bBobWeight = 2;
		}
		else if( strColliderName.Contains("Line_06") )
		{
			m_bBobWeight = 3;
		}
		else if( strColliderName.Contains("WaveJump") )
		{
			m_bBobWeight = 4;
		}
		else if( strColliderName.Contains("JumpDown") )
		{
			m_bBobWeight = 5;
		}
		
		m_bCourseKind = 0;
		if( strColliderName.Contains("Rot360") )
		{
			m_bCourseKind = Define.COURSEKIND_ROT360;
		}
		
		// 움직이는 코스 표시
		if( strColliderName.Contains("ChildMove") )
		{
			GameObject objMoveCourse = GameObject.Find(strColliderName);
			if( objMoveCourse != null )
			{
				m_trsMoveCourse = objMoveCourse.transform;
				m_v3OldMoveCoursePos = m_trsMoveCourse.position;
				
				m_bCourseKind = Define.COURSEKIND_MOVEMENT;
			}
		}
		else
		{
			m_trsMoveCourse = null;
		}
		
		// 직선 코스 체크
		if( strColliderName.Contains("Convex_01") ||
			strColliderName.Contains("Convex_02") ||
			strColliderName.Contains("Convex_03") ||
			strColliderName.Contains("Convex_04") ||
			strColliderName.Contains("End_01") ||
			strColliderName.Contains("End_02") ||
			strColliderName.Contains("Joint") ||
			strColliderName.Contains("Jump") ||
			strColliderName.Contains("Line_03") ||
			strColliderName.Contains("Line_05") ||
			strColliderName.Contains("Line_06") || 
			strColliderName.Contains("Move") || 
			strColliderName.Contains("Start") ||
			strColliderName.Contains("WaveJump"))
		{
			m_isStraighCourse = true;
			
			m_bCourseKind = Define.COURSEKIND_STRAIGHT;
		}
		else
		{
			m_isStraighCourse = false;
		}
		
		m_clsCamera.SetCourseKind(m_bCourseKind);
		
		// The unit number is the text before the first dot: "12.Line_03" gives 12. Names without a
		// dot stop here. A non-numeric prefix makes Convert.ToInt32 throw.
		string[] szTempLv = strColliderName.Split(Define.CHAR_DOT);
		if( szTempLv.Length == 1 )
		{
			return;
		}
		
		int nLevel1 = Convert.ToInt32(szTempLv[0]);
		
		// The reached unit only moves forward. With m_nMaxCourseUnit 20 it stops at 18.
		if( m_nNowCourseUnit < nLevel1 && nLevel1 < (m_nMaxCourseUnit - 1) ) // 셋팅 중 마지막 유닛 제외
		{
			m_nNowCourseUnit = nLevel1;
		}
		
		bool isCameraModeChange = false;
		foreach( int nZoomCourse in m_naZoomCourse )
		{
			if( nLevel1 == nZoomCourse )
			{
				m_clsCamera.SetCameraMode( CAMERA_FOLLOW.CAMERA_ZOOM, 1.0f );
				isCameraModeChange = true;
				break;
			}
		}
		
		// Checked after the zoom list, so a unit listed in both ends in the high camera.
		foreach( int nHighCourse in m_naHighCourse )
		{
			if( nLevel1 == nHighCourse )
			{
				m_clsCamera.SetCameraMode( CAMERA_FOLLOW.CAMERA_HIGH, 1.0f );
				isCameraModeChange = true;
				break;
			}
		}
		
		if( !isCameraModeChange )
		{
			m_clsCamera.SetCameraMode( CAMERA_FOLLOW.CAMERA_NORMAL, 1.0f );
		}
		
		m_isSlerp = true;
		foreach( int nSliderCourse in m_naSliderCourse )
		{
			if( nLevel1 == nSliderCourse )
			{
				m_isSlerp = false;
				break;
			}
		}
		
		// 중력 조정
		m_isCourseGravity = false;
		int nJump = 0;
		// nJump counts positions in m_naJumpCourse, so the matching m_faJumpGravity entry sets
		// gravity. A value of 0.5 gives (0, -4.9, 0).
		foreach( int nJumpCourse in m_naJumpCourse )
		{
			if( nLevel1 == nJumpCourse )
			{
				Physics.gravity = new Vector3( 0, -9.8f * m_faJumpGravity[nJump], 0);
				m_isCourseGravity = true;
				break;
			}
			nJump++;
		}
		
		// 스켓 보이기
		if( m_objUnderSkate != null )
		{
			Define.SetActiveRecursively(m_objUnderSkate, false);
			foreach( int nUnderSkate in m_naUnderSkate )
			{
				if( nLevel1 == nUnderSkate )
				{
					Define.SetActiveRecursively(m_objUnderSkate, true);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Handles course trigger names, each at most once through its m_vecCollider flag. The first
	/// chain covers start, checks and continue zones, and the second covers finish, stop, mountain,
	/// stars and moving courses. A name can therefore match one entry from each chain.
	/// </summary>
	public void TriggerEnter(string strColliderName)
	{
		if( m_eGameState == GAME_STATE.EVENT )
		{
			return;
		}
		
		if( strColliderName.Contains("StartZone") ) // 출발대
		{
			if( (int)(m_vecCollider[0]) == 0 )
			{
				m_clsUI.SetUIActive(GAME_STATE.PLAY);
				StartRideBob();
				    
				m_vecCollider[0] = 1; 
			}
		}
		else
		if( strColliderName.Contains("1.Check") ) // 체크1
		{
			if( (int)m_vecCollider[1] == 0 )
			{
				CheckLapTime(1);
				m_vecCollider[1] = 1; 
			}
		}
		else
		if( strColliderName.Contains("2.Check") ) // 체크2
		{
			if( (int)m_vecCollider[2] == 0 )
			{
				CheckLapTime(2);
				m_vecCollider[2] = 1; 
			}
		}
		else
		if( strColliderName.Contains("3.Check") ) // 체크3
		{
			if( (int)m_vecCollider[3] == 0 )
			{
				CheckLapTime(3);
				m_vecCollider[3] = 1; 
			}
		}
		else
		if( strColliderName.Contains("1.Continue") ) // 리시작
		{
			// Entering a continue zone takes a fresh restart snapshot. It does not check whether
			// continues remain.
			if( (int)m_vecCollider[12] == 0 )
			{
				CheckContinue();
				
				m_vecCollider[12] = 1; 
			}
		}
		else
		if( strColliderName.Contains("2.Continue") ) // 리시작
		{
			if( (int)m_vecCollider[13] == 0 )
			{
				CheckContinue();
				
				m_vecCollider[13] = 1; 
			}
		}
		
		if( strColliderName.Contains("FinishZone") ) // 골인지점
		{
			if( (int)m_vecCollider[4] == 0 )
			{
				Finish(true);
				m_vecCollider[4] = 1;
			}
		}
		else
		if( strColliderName.Contains("StopZone") ) // 정지지점
		{
			if( (int)m_vecCollider[5] == 0 )
			{
				StopBobsleigh();
				m_vecCollider[5] = 1;
			}
		}
		else
		if( strColliderName.Contains("Mountain") ) // 산
		{
			if( (int)m_vecCollider[6] == 0 )
			{
				Define.Log("Mountain Crash Collider");
				Finish(false);
				m_clsEffect.MountainCrashEffect();
				
				m_vecCollider[6] = 1;
			}
		}
		else
		if( strColliderName.Contains("1.Star") ) // 1스타
		{
			if( (int)m_vecCollider[7] == 0 )
			{
				GainStar(0);
				
				m_vecCollider[7] = 1; 
			}
		}
		else
		if( strColliderName.Contains("2.Star") ) 
		{
			if( (int)m_vecCollider[8] == 0 )
			{
				GainStar(1);
				
				m_vecCollider[8] = 1; 
			}
		}
		else
		if( strColliderName.Contains("3.Star") ) 
		{
			if( (int)m_vecCollider[9] == 0 )
			{
				GainStar(2);
				
				m_vecCollider[9] = 1; 
			}
		}
		else
		if( strColliderName.Contains("MoveZone") ) // 코스 움직이기
		{
			// The unit number selects m_objCourse[unit - 1], whose "Move" animation restarts at
			// its default speed. The flag is set only when this succeeds, so an early return lets
			// the next entry try again.
			if( (int)m_vecCollider[10] == 0 )
			{
				Define.Log("MoveZone1 = " + strColliderName);
				string[] szTempLv = strColliderName.Split(Define.CHAR_DOT);
				if( szTempLv.Length == 1 )
				{
					return;
				}
				
				int nLevel1 = Convert.ToInt32(szTempLv[0]);
				m_objMoveCourse = m_objCourse[nLevel1 -1];
				if( null == m_objMoveCourse )
				{
					return;
				}
				
				ObjAnimation clsObjAni = m_objMoveCourse.GetComponent<ObjAnimation>();
				if( null == clsObjAni )
				{
					return;
				}
				clsObjAni.Stop();
				clsObjAni.Start("Move", string.Empty, clsObjAni.m_isDefalutLoop);
				// 적용 실행
				clsObjAni.SetAniSpeed(clsObjAni.m_fDefaultAniSpeed);
				Define.Log("MoveZone2 = " + m_objMoveCourse);
				m_vecCollider[10] = 1; 
			}
		}
		else
		if( strColliderName.Contains("CourseMove") ) // 코스 셋팅에 따른 무빙
		{
			if( (int)m_vecCollider[11] == 0 )
			{
				Define.Log("CourseMove = " + strColliderName);
				string[] szTempLv = strColliderName.Split(Define.CHAR_DOT);
				if( szTempLv.Length == 1 )
				{
					return;
				}
				
				int nLevel1 = Convert.ToInt32(szTempLv[0]);
				m_objMoveCourse = m_objCourse[nLevel1 -1];
				if( null == m_objMoveCourse )
				{
					return;
				}
				
				ObjAnimation clsObjAni = m_objMoveCourse.GetComponent<ObjAnimation>();
				if( null == clsObjAni )
				{
					return;
				}
				clsObjAni.Stop();
				clsObjAni.Start("Move", string.Empty, clsObjAni.m_isDefalutLoop);
				// 적용 실행
				clsObjAni.SetAniSpeed(clsObjAni.m_fDefaultAniSpeed);
				Define.Log("CourseMove2 = " + m_objMoveCourse);
				m_vecCollider[11] = 1; 
			}
		}
	}
	
	/// <summary>
	/// Switches gravity between the crash-jump scale and the normal scale. Segments with their own
	/// jump gravity, and Rot360 segments, keep their current gravity.
	/// </summary>
	public void SetGravity(bool IsCrashJump)
	{
		if( m_isCourseGravity || m_bCourseKind == Define.COURSEKIND_ROT360 )
		{
			return;
		}
		
		if( IsCrashJump )
		{
			// 충돌로 인한 점프에는 약간의 하강 조정
			Physics.gravity = new Vector3( 0, -9.8f * m_fJumpGravity, 0);
		}
		else
		{
			Physics.gravity = new Vector3( 0, -9.8f * m_fGravity, 0);
		}
	}
	
	/// <summary>
	/// true activates the focus camera and false activates the normal camera. Exactly one of the
	/// two is active afterwards.
	/// </summary>
	public void ChangeCameraMode(bool isRealMode)
	{
		if( isRealMode )
		{
			Define.SetActiveRecursively(m_objNormalCamera, false);
			Define.SetActiveRecursively(m_objFocusCamera, true);
		}
		else
		{
			Define.SetActiveRecursively(m_objNormalCamera, true);
			Define.SetActiveRecursively(m_objFocusCamera, false);
		}
	}
	
	/// <summary>
	/// The high camera mode always uses the normal camera. Other modes return to the camera chosen
	/// in the UI.
	/// </summary>
	public void CheckCameraChange(CAMERA_FOLLOW eCamMode)
	{
		if( eCamMode == CAMERA_FOLLOW.CAMERA_HIGH )
		{
			ChangeCameraMode( false );
		}
		else
		{
			Define.Log("Original Mode = " + m_clsUI.IsCameraMode());
			ChangeCameraMode( m_clsUI.IsCameraMode() );
		}
	}
	
	/// <summary>
	/// Takes the restart snapshot only during PLAY: pose, velocities, time in milliseconds,
	/// animation, check number, distance and camera position. It also resets the continue count and
	/// the star list for this zone.
	/// </summary>
	private void CheckContinue()
	{
		int nTime = Convert.ToInt32( m_fTime * 1000.0f );
		if( m_eGameState == GAME_STATE.PLAY )
		{
			m_bContinueNo = 0;
			m_alRestartGain.Clear();
			m_v3RestartPosition = m_trsMove.position;
			m_rotRestartRotation = m_trsMove.rotation;
			m_v3RestartVelocity = m_trsMove.rigidbody.velocity;
			m_v3RestartAngVelocity = m_trsMove.rigidbody.angularVelocity;
			m_nRestartTime = nTime;
			m_strRestartAniName = m_objMainChar.GetComponent<ObjAnimation>().m_szCurAniName;
			m_nRestartCheckNo = m_nCheckNo;
			m_fRestartDistance = m_fDistanceLen;
			m_v3RestartCamPos = m_clsCamera.m_trsMainCam.position;
			
			m_clsUI.SetCheckContinue();
			
			if( m_csSoundManager )
			{
				m_csSoundManager.PlaySound(Define.SOUND_CONTINUEZONE);
			}
			
			// 레이싱쪽 표시
			GameObject objRacingManager = GameObject.Find("RacingManager");
			if( null != objRacingManager )
			{
				RacingManager clsRacingManager = objRacingManager.GetComponent<RacingManager>();
				if( clsRacingManager )
				{
					clsRacingManager.CheckPoint(true);
				}
			}
		}
	}

	/// <summary>
	/// Restores the last snapshot and adds a 1 s penalty. It works only after a continue zone and
	/// at most twice per zone.
	/// </summary>
	public void Continue()
	{
		// 체크존에 들어온 상태에서만 사용 가능
		if( 1 == (int)m_vecCollider[12] || 1 == (int)m_vecCollider[13] )
		{
			if( m_bContinueNo < 2 )
			{
				m_isCoursePause = true;
				Invoke("PauseInit", 0.5f);
				
				m_clsEffect.EffectAllStop();
				
				if( m_clsReplayManager )
				{
					m_clsReplayManager.ContinueSet();
				}
				
				++m_bContinueNo;
				
				m_trsMove.position = m_v3RestartPosition;
				m_trsMove.rotation = m_rotRestartRotation;
				m_trsMove.rigidbody.angularVelocity = m_v3RestartAngVelocity;
				m_trsMove.rigidbody.velocity = m_v3RestartVelocity;
				m_trsMove.rigidbody.angularDrag = 0.0f;
				m_trsMove.rigidbody.drag = m_fAirDrag;
				
				// A snapshot at 45300 ms becomes 46300 ms, so m_fTime is 46.3 and the start time
				// is set to now minus 46.3.
				m_nRestartTime = m_nRestartTime + 1000; // 보상 계산
				m_fTime = m_nRestartTime / 1000.0f;
				m_fStartTime = Time.time - m_fTime;
				m_fDistanceLen = m_fRestartDistance;
				
				m_objMainChar.GetComponent<ObjAnimation>().Start(m_strRestartAniName, string.Empty, true );
				
				m_nCheckNo = m_nRestartCheckNo;
				SetBestTime();
				m_clsCamera.SetCameraPos( m_v3RestartCamPos );
				
				ChangeCameraMode((m_nCameraMode == CAMERA_MODE.CAMERAMODE_FOLLOW) ? false:true );
				
				m_clsCamera.m_isCameraMove = true;
				
				m_clsUI.StartGameUI();
				
				m_clsUI.Init(m_nSelCourse);
				m_clsUI.SetPosition(m_fDistanceLen);
				m_clsUI.SetUIActive(GAME_STATE.PLAY);
				
				m_clsEffect.FinishOff();
				
				// Re-arms flags 1 to 11, covering checks, finish, stop, mountain, stars and moving
				// courses. The start flag and both continue flags stay set, which keeps Continue
				// usable.
				for( byte ii=1; ii<=11; ++ii )
				{
					m_vecCollider[(int)ii] = 0;
				}
				
				for( int ii=0; ii<m_alRestartGain.Count; ii++ )
				{
					int nIndexGain = (int)(m_alRestartGain[ii]);
					m_objStarRender[nIndexGain].enabled = true;
				}
				
				m_eGameState = GAME_STATE.PLAY;
				
				m_clsUI.SetTimeGainText("+1.000", 1);
				m_clsUI.CheckGainDisplay();
				
				if( m_csSoundManager )
				{
					m_csSoundManager.StopBGM();
				}
				
				if( m_csSoundManager )
				{
					m_csSoundManager.PlaySound(Define.SOUND_CONTINUEZONE);
				}
				
				m_clsUI.StartSpeedClose();
				
				Define.Log("CheckContinue = " + m_nRestartTime + " " + m_trsMove.rigidbody.velocity.magnitude);
				
				// 레이싱쪽 표시
				GameObject objRacingManager = GameObject.Find("RacingManager");
				if( null != objRacingManager )
				{
					RacingManager clsRacingManager = objRacingManager.GetComponent<RacingManager>();
					if( clsRacingManager )
					{
						clsRacingManager.CheckPoint(false);
					}
				}
			}
			else
			{
				m_clsUI.SetButtonNoUse(1);
			}
	  	}
		else
		{
			m_clsUI.SetButtonNoUse(1);
		}
	}
	
	/// <summary>
	/// Saves the current state and sets PAUSE. Pausing a second time does nothing.
	/// </summary>
	public void Pause()
	{
		if( m_eGameState == GAME_STATE.PAUSE )
		{
			return;
		}
		
		m_ePauseGameState = m_eGameState;
		m_eGameState = GAME_STATE.PAUSE;
		m_clsUI.SetPauseUI(true);
		
		PauseFunction(true);
	}
	
	/// <summary>
	/// Restores the state saved by Pause. PauseFunction(false) then either resumes the body or, for
	/// a continue offer, runs Continue. The guard window is armed for 0.5 s.
	/// </summary>
	public void PauseContinue()
	{
		m_isCoursePause = true;
		
		m_eGameState = m_ePauseGameState;
		m_clsUI.SetPauseUI( false );
		m_objMainChar.GetComponent<ObjAnimation>().Pause( false );
		PauseFunction(false);
		
		m_isContinuePause = false;
		
		Invoke("PauseInit", 0.5f);
	}
	
	/// <summary>
	/// Gives up from the pause menu. With the guard set, Finish skips the continue offer and ends
	/// the run as a failure.
	/// </summary>
	public void PauseStop()
	{
		m_clsCamera.m_isNoTouch = true;
		
		ObjAnimation clsPlayerAni = m_objMainChar.GetComponent<ObjAnimation>();
		if( null != clsPlayerAni )
		{
			clsPlayerAni.Stop();
		}
		
		m_isCoursePause = true;
		Finish(false);
		
		m_isContinuePause = false;
		
		m_clsUI.SetFinishStop();
		
		Invoke("PauseInit", 0.5f);
		
		m_clsCamera.m_isNoTouch = false;
	}
	
	private void PauseInit()
	{
		m_isCoursePause = false;
	}
	
	private void CameraInit()
	{
		m_clsCamera.m_isNoTouch = false;
	}
	
	/// <summary>
	/// Freezing saves pose, velocity and drag. A continue offer skips the freeze. Unfreezing either
	/// runs Continue or puts back the saved drag and velocity and wakes the body.
	/// </summary>
	public void PauseFunction(bool isPause)
	{
		// 일시정지에 따른 처리
		if( isPause )
		{
			if( !m_isContinuePause )
			{
				m_objMainChar.GetComponent<ObjAnimation>().Pause( true );
				
				if( m_csSoundManager ) 
				{
					m_csSoundManager.PauseAllSound(true);
				}
				
				m_v3PausePos = m_trsMove.position;
				m_rotPauseRot = m_trsMove.rotation;
				m_v3PauseSpeed = m_trsMove.rigidbody.velocity;
				m_fPauseDrag = m_trsMove.rigidbody.drag;
				// Very high drag plus Sleep holds the body still while paused. Resuming restores
				// the drag and the velocity saved here.
				m_trsMove.rigidbody.drag = 10000.0f;
				m_trsMove.rigidbody.Sleep();
			}
		}
		else
		{
			if( m_isContinuePause )
			{
				Continue();
				
				m_isContinuePause = false;
			}
			else
			{
				m_objMainChar.GetComponent<ObjAnimation>().Pause( false );
				
				if( m_csSoundManager ) 
				{
					m_csSoundManager.PauseAllSound(false);
				}
				
				m_trsMove.rigidbody.drag = m_fPauseDrag;
				m_trsMove.rigidbody.velocity = m_v3PauseSpeed;
				m_trsMove.rigidbody.WakeUp();
			}
		}
	}
	
	// 팁 팝업에 따른 함수
	public void SetTipTrigger(string strTipName)
	{
		if( m_eGameState == GAME_STATE.EVENT )
		{
			return;
		}
		
		int nOptionValue = m_clsOption.m_nTipPlay;
		if( nOptionValue >= 4 )
		{
			return;
		}
		
		// 팁텍스트 게임처리
		if( m_eGameState == GAME_STATE.START || m_eGameState == GAME_STATE.PLAY )
		{
			if( strTipName.Contains("GameTip_01") && 
					nOptionValue < 1 )
			{
				// Each tip shows once per run and is tracked by its bit in m_dwTipIndex. The tip
				// option number hides tips at or above it, and a value of 4 or more hides every
				// tip.
				if( 0 == (m_dwTipIndex & 1u) )
				{
					m_dwTipIndex |= 1u;
					
					m_nTipTextCount = 1;
					TipProcess(1u);
				}
			}
			else
			if( strTipName.Contains("GameTip_02") && 
					nOptionValue < 2 )
			{
				if( 0 == (m_dwTipIndex & 2u) )
				{
					m_dwTipIndex |= 2u;
					
					// GameTip_02 has three pages. The other tips have one.
					m_nTipTextCount = 3;
					TipProcess(2u);
				}
			}
			else
			if( strTipName.Contains("GameTip_03") && 
					nOptionValue < 3 )
			{
				if( 0 == (m_dwTipIndex & 4u) )
				{
					m_dwTipIndex |= 4u;
					
					m_nTipTextCount = 1;
					TipProcess(3u);
				}
			}
			else
			if( strTipName.Contains("GameTip_04") && 
					nOptionValue < 4 )
			{
				if( 0 == (m_dwTipIndex & 8u) )
				{
					m_dwTipIndex |= 8u;
					
					m_nTipTextCount = 1;
					TipProcess(4u);
				}
			}
		}
	}
	
	// 팁 처리
	private void TipProcess(uint unTipProcess)
	{
		Define.Log("Tip Process = " + unTipProcess);
		
		CXMLManager.SetOptionData(7, (int)unTipProcess);
		
		m_eTipGameState = m_eGameState;
		m_eGameState = GAME_STATE.PAUSE;
		m_unTipProcess = unTipProcess;
		
		PauseFunction(true);
		
		m_clsUI.SetGameTipUI(true, (int)unTipProcess);
		
		switch( unTipProcess )
		{
			case 2:
				m_clsCamera.SetCameraPos(new Vector3(1030.765f, 1012.532f, 2267.19f));
				if( m_objTipCurve )
				{
					Define.SetActiveRecursively(m_objTipCurve, true);
				}
				break;
			case 3:
				m_clsCamera.SetCameraPos(new Vector3(795.1758f, 914.7936f, 1959.161f));
				if( m_objTipDown )
				{
					Define.SetActiveRecursively(m_objTipDown, true);
				}
				break;
			case 4:
				m_clsCamera.SetCameraPos(new Vector3(302.4887f, 752.0554f, 1537.275f));
				if( m_objTipLine )
				{
					Define.SetActiveRecursively(m_objTipLine, true);
				}
				
				break;
		}		
		
		++m_nTipTextNo;
		m_clsUI.SetGameTipText((int)m_unTipProcess, m_nTipTextNo);
	}
	
	/// <summary>
	/// Advances one page at a time. With three pages, the calls show pages 2 and 3, and the next
	/// call closes the tip, restores the state and resumes the body.
	/// </summary>
	public void TipNext()
	{
		if( m_nTipTextNo >= m_nTipTextCount )
		{
			m_nTipTextNo = 0;
			
			m_eGameState = m_eTipGameState;
			PauseFunction(false);
			
			m_clsUI.SetGameTipUI(false, (int)m_unTipProcess);
			
			if( m_objTipCurve )
			{
				Define.SetActiveRecursively(m_objTipCurve, false);
			}
			
			if( m_objTipLine )
			{
				Define.SetActiveRecursively(m_objTipLine, false);
			}
			
			if( m_objTipDown )
			{
				Define.SetActiveRecursively(m_objTipDown, false);
			}
			
			if( 1u == m_unTipProcess )
			{
				if( m_csSoundManager )
				{
					m_csSoundManager.PlaySound(Define.SOUND_STARTFOOT);
				}
			}
		}
		else
		{
			++m_nTipTextNo;
			m_clsUI.SetGameTipText((int)m_unTipProcess, m_nTipTextNo);
		}
	}
	
	// 리뷰 시스템
	public void ReplayProcess()
	{
		Define.Log("ReplayProcess");
		
		m_fCountFootHit = 0.0f;
		m_isFootHit = false;
		
		if( null != m_clsReplayManager && m_clsReplayManager.IsExistReplayData() )
		{
			// 음악 끄기
			if( m_csSoundManager )
			{
				m_csSoundManager.StopBGM();
				m_csSoundManager.StopAllSound();
			}
			
			m_vecCollider[10] = 0;
			
			m_eGameState = GAME_STATE.REPLAY;
			
			m_clsUI.SetUIActive(m_eGameState);
			m_clsUI.SetCourseDistance(m_nSelCourse, m_fCourseLen, m_fScaleX);
			
			m_nCheckNo = 0;
			m_clsCamera.m_isCameraMove = false;
			
			m_v3CamOriginalPos = m_objNormalCamera.transform.position;
			m_v3MoveOriginalPos = m_trsMove.position;
			m_rotMoveOriginalRot = m_trsMove.rotation;
			
			m_fOrginalTime = m_fTime;
			m_fOriginalSpeed = m_fMaxSpeed;
			m_nOriginalGain = m_nGainStar;
			
			m_trsMove.rigidbody.useGravity = false;
			m_trsMove.rigidbody.drag = 100.0f;
			m_trsMove.rigidbody.Sleep();
			
			for( int ii=0; ii<3; ++ii )
			{
				m_objStarRender[ii].enabled = true;
			}
			
			m_vecCollider[7] = 0;
			m_vecCollider[8] = 0;
			m_vecCollider[9] = 0;
			
			m_clsUI.ChangeScreenView(true);
			
			m_clsEffect.EffectAllStop();
			
			Camera clsNormalCamera = m_objNormalCamera.GetComponent<Camera>();
			if( clsNormalCamera )
			{
				clsNormalCamera.nearClipPlane = 0.05f;
			}
			
			Camera clsFocusCamera = m_objFocusCamera.GetComponent<Camera>();
			if( clsFocusCamera )
			{
				clsFocusCamera.nearClipPlane = 0.01f;
			}
		}
		else
		{
			ReplayEnd(false);
		}
	}
	
	/// <summary>
	/// On a normal end it restores the screen and music and arms a 3 s guard. Otherwise it shows
	/// the results directly.
	/// </summary>
	public void ReplayEnd(bool isReplayOK)
	{
		Define.Log("ReplayEnd = " + isReplayOK);
		if( isReplayOK )
		{
			m_clsUI.ChangeScreenView(false);
			if( m_csSoundManager )
			{
				m_csSoundManager.PlayBGM(Define.BGM_PLAY);
				m_csSoundManager.StopAllSound();
			}
			
			m_isCoursePause = true;
			Invoke("PauseInit", 3.0f);
		}
		else
		{
			// 결과창을 호출한다.
			BobsleighFinish();
		}
	}
	
	/// <summary>
	/// Puts the body and camera back where they were before the replay, restores time, top speed
	/// and stars, then shows the results. Camera near clip planes return to their play values.
	/// </summary>
	public void ReplayEndPosition()
	{
		m_eGameState = GAME_STATE.FINISH;
		m_clsUI.SetUIActive(m_eGameState);
		
		m_objNormalCamera.transform.parent = m_clsCamera.transform;
		m_objNormalCamera.transform.position = m_v3CamOriginalPos;
		
		m_trsMove.position = m_v3MoveOriginalPos;
		m_trsMove.rotation = m_rotMoveOriginalRot;
		
		m_trsMove.rigidbody.useGravity = true;
		m_trsMove.rigidbody.velocity = Vector3.zero;
		m_trsMove.rigidbody.drag = Define.NUMBER_100;
		m_trsMove.rigidbody.WakeUp();
		
		m_fTime = m_fOrginalTime;
		m_fMaxSpeed = m_fOriginalSpeed;
		m_nGainStar = m_nOriginalGain;
		
		m_clsEffect.FinishOff();
		
		// 결과창을 호출한다.
		BobsleighFinish();
		
		Camera clsNormalCamera = m_objNormalCamera.GetComponent<Camera>();
		if( clsNormalCamera )
		{
			clsNormalCamera.nearClipPlane = 1.5f;
		}
		
		Camera clsFocusCamera = m_objFocusCamera.GetComponent<Camera>();
		if( clsFocusCamera )
		{
			clsFocusCamera.nearClipPlane = 1.0f;
		}
	}
	
	/// <summary>
	/// Captures one frame for recording: pose, speed, clock, animation, effects, steering, state,
	/// distance and best time. Input is packed as bits: 4 left, 8 right, 16 foot push (only in
	/// START) and 32 brake. Left with brake gives 36.
	/// </summary>
	public ReplayData GetPlayData()
	{
		ReplayData clsReplayData = new ReplayData();
		
		clsReplayData.m_nRecordTime = Convert.ToInt32(m_fTime * Define.NUMBER_THOUSAND);
		clsReplayData.m_v3ReplayPosition = m_trsMove.position;
		clsReplayData.m_rotReplayRotation = m_trsMove.rotation;
		clsReplayData.m_fSpeed = m_trsMove.rigidbody.velocity.magnitude;
		clsReplayData.m_strReplayAniName = m_objMainChar.GetComponent<ObjAnimation>().m_szCurAniName;
		clsReplayData.m_nReplayAniFrame = 0;
		clsReplayData.m_dwEffecOn = m_clsEffect.GetEffectInfo();
		clsReplayData.m_fCharAngle = m_fCharAngle;
		clsReplayData.m_eGameState = m_eGameState;
		clsReplayData.m_fDistance = m_fDistanceLen;
		clsReplayData.m_isWorldTime = m_clsUI.GetBestTime(ref clsReplayData.m_nBestTime);
		
		clsReplayData.m_fAccelation = m_fAccelation;
		
		clsReplayData.m_fGyroValue = m_fGyroValue;
		
		// 버튼 정보 검출
		bool isLeft = (m_ubLeft.GetButtonState() == TOUCH_STATE.TS_DOWN || 
				m_ubLeft.GetButtonState() == TOUCH_STATE.TS_DOWNED) ||
				Input.GetKey(KeyCode.LeftArrow) ? true : false;
		bool isRight = (m_ubRight.GetButtonState() == TOUCH_STATE.TS_DOWN || 
				m_ubRight.GetButtonState() == TOUCH_STATE.TS_DOWNED) ||
				Input.GetKey(KeyCode.RightArrow) ? true : false;
		bool isBreak = (m_ubBreak.GetButtonState() == TOUCH_STATE.TS_DOWN || 
				m_ubBreak.GetButtonState() == TOUCH_STATE.TS_DOWNED) ||
				Input.GetKey(KeyCode.DownArrow) ? true : false;
		
		bool isFootHit = false;
		if( m_eGameState == GAME_STATE.START )
		{
			if( m_clsUI.m_ubFootHit.GetButtonManualState() == TOUCH_STATE.TS_DOWN || 
				m_clsUI.m_ubFootHit.GetButtonState() == TOUCH_STATE.TS_DOWN )
			{
				isFootHit = true;
			}
		}
		
		clsReplayData.m_dwKeyInput = 0;
		clsReplayData.m_dwKeyInput |= (uint)(isLeft ? 4 : 0);
		clsReplayData.m_dwKeyInput |= (uint)(isRight ? 8 : 0);
		clsReplayData.m_dwKeyInput |= (uint)(isFootHit ? 16 : 0);
		clsReplayData.m_dwKeyInput |= (uint)(isBreak ? 32 : 0);
		
		return clsReplayData;
	}
	
	/// <summary>
	/// A fixed replay camera is placed in world space and looks at the bob. A follow camera is
	/// parented to the bob with a local offset.
	/// </summary>
	public void ReplaySetCamera(Vector3 v3ReplayCamPos, Vector3 v3ReplayCamRot, bool isFollowCam)
	{
		if( !isFollowCam )
		{
			m_objNormalCamera.transform.parent = m_clsCamera.transform;
			
			m_objNormalCamera.transform.position = v3ReplayCamPos;
			m_objNormalCamera.transform.rotation = Quaternion.Euler( v3ReplayCamRot );
			
			
			// 재생 카메라
			m_objNormalCamera.transform.LookAt(m_trsMove);
		}
		else
		{
			m_objNormalCamera.transform.parent = m_trsMove;
			m_objNormalCamera.transform.localPosition = v3ReplayCamPos;
			m_objNormalCamera.transform.localRotation = Quaternion.Euler( v3ReplayCamRot );
		}
	}
	
	/// <summary>
	/// Applies one recorded frame. It sets pose and clock, updates the UI, picks the rider
	/// animation for the recorded state, and for PLAY-like frames rebuilds the button highlights
	/// and loop sounds from the input bits. It then replays the effects and sets the steering
	/// gauge.
	/// </summary>
	public void ReplayGameData(ReplayData csReplayData, byte bCamKind)
	{
		m_trsMove.position = csReplayData.m_v3ReplayPosition;
		m_trsMove.rotation = csReplayData.m_rotReplayRotation;
		m_fTime = csReplayData.m_nRecordTime / 1000.0f;
		
		if( m_eGameState == GAME_STATE.REPLAY )
		{
			m_clsUI.SetBestTime(csReplayData.m_isWorldTime, csReplayData.m_nBestTime);
		}
		
		float fSpeed = csReplayData.m_fSpeed;
		
		m_clsUI.SetSpeedText(fSpeed);
		m_clsUI.SetTimeText(Define.ParseTimeToString(m_fTime, true));
		m_clsUI.SetPosition( csReplayData.m_fDistance );
		m_clsUI.ReplayGameState(csReplayData.m_eGameState);
		
		if( m_eGameState == GAME_STATE.REPLAY )
		{
			// 카메라 리뷰에서만 셋팅
			if( bCamKind == (int)REPLAYMODE.FIXED )
			{
				m_objNormalCamera.transform.LookAt(m_trsMove);
			}
		}
		else if( m_eGameState == GAME_STATE.TUTORIAL || m_eGameState == GAME_STATE.REVIEW )
		{
			XMLReplayCamera(csReplayData.m_eGameState, csReplayData.m_fSpeed);
		}
		
		CONTROL_STATE conUDState = CONTROL_STATE.CONTROL_NONE;
		
		bool isLeft = ((csReplayData.m_dwKeyInput & 4u ) == 4u) ? true : false;
		bool isRight = ((csReplayData.m_dwKeyInput & 8u ) == 8u) ? true : false;
		bool isDown = ((csReplayData.m_dwKeyInput & 32u ) == 32u) ? true : false;
		
		string strAniName = csReplayData.m_strReplayAniName;
		
		if( csReplayData.m_eGameState == GAME_STATE.READY )
		{
			if( !m_objMainChar.GetComponent<ObjAnimation>().IsPlaying("StartReady") )
			{
				m_objMainChar.GetComponent<ObjAnimation>().Start("StartReady", string.Empty, true);
			}
		}
		else if( csReplayData.m_eGameState == GAME_STATE.COUNT )
		{
			m_objMainChar.GetComponent<ObjAnimation>().Start("StartIdle", string.Empty, false, "StartRun", true);
		}
		else if( csReplayData.m_eGameState == GAME_STATE.START )
		{
			m_objMainChar.GetComponent<ObjAnimation>().Start("StartRun", string.Empty, true);
			
			// Foot pushes are replayed on press edges, using the same latch as live play.
			bool isFootHit = ((csReplayData.m_dwKeyInput & 16u ) == 16u) ? true : false;
			
			if( isFootHit )
			{
				if( m_isFootHit )
				{
					m_isFootHit = false;
					
					if( strAniName != "StartIdle" )
					{
						m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.5f + m_fCountFootHit/10.0f);
						m_fCountFootHit += 0.5f;
					}
					
					m_clsUI.m_ubFootHit.SetButtonManualState(TOUCH_STATE.TS_DOWN);
				}
			}
			else
			{
				m_isFootHit = true;
				m_clsUI.m_ubFootHit.SetButtonManualState(TOUCH_STATE.TS_NONE);
			}
			
			if( strAniName != "StartIdle" )
			{
				m_fCountFootHit += 0.05f;
			}
		}
		else
		{
			float fBlAngle = -12.0f * csReplayData.m_fAccelation;
			Quaternion rotLView = Quaternion.Euler( 0 , 180.0f, fBlAngle);
			m_objLeftSkateView.transform.localRotation = rotLView;
			m_objRightSkateView.transform.localRotation = rotLView;
			
			float fGyroValue = csReplayData.m_fGyroValue;
			
			// In normal replays with gyro control, left and right come from the recorded tilt
			// beyond 0.6 rather than from the input bits.
			if( !m_isReview && !m_isTutorial && 1 <= m_clsOption.m_nControl )
			{
				isLeft = (fGyroValue < -0.6f) ? true : false;
				isRight = (fGyroValue > 0.6f) ? true : false;
				
				m_clsUI.DisplayPhoneGyro(fGyroValue);
			}
			
			// 진행 상태... 애니 처리
			if( !m_objMainChar.GetComponent<ObjAnimation>().IsPlaying(csReplayData.m_strReplayAniName) )
			{
				// 출발대기가 아닐 때만, 기다림 사용
				bool isLoop = true;
				if( strAniName.Contains("StartIdle") || strAniName.Contains("RideBob") )
				{
					isLoop = false;
				}
				
				m_objMainChar.GetComponent<ObjAnimation>().Start(csReplayData.m_strReplayAniName, string.Empty, isLoop);
				m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
			}
			
			// 버튼 조작 검출
			if( !isLeft && !isRight && !isDown )
			{
				m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NONE);
				m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NONE);
				m_ubBreak.SetButtonManualState(TOUCH_STATE.TS_NONE);
				
				if( m_csSoundManager )
				{
					m_csSoundManager.StopLoopSound(Define.SOUND_BOBROTATE);
					m_csSoundManager.StopLoopSound(Define.SOUND_BOBBREAK);
				}
			}
			else
			{
				if( isDown ) // 방향전환도 가능하기에... 다운을 먼저 처리
				{
					m_ubBreak.SetButtonManualState(TOUCH_STATE.TS_ON);
					conUDState = CONTROL_STATE.CONTROL_DOWN;
					
					if( m_csSoundManager )
					{
						m_csSoundManager.PlayLoopSound(Define.SOUND_BOBBREAK);
					}
				}
				else
				{
					m_ubBreak.SetButtonManualState(TOUCH_STATE.TS_NONE);
					
					if( m_csSoundManager )
					{
						m_csSoundManager.StopLoopSound(Define.SOUND_BOBBREAK);
					}
				}
				
				if( isLeft || isRight )
				{
					if( isLeft )
					{
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_ON);
					}
					else
					{
						m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
					}
					
					if( isRight )
					{
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_ON);
					}
					else
					{
						m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
					}
					
					if( m_csSoundManager )
					{
						m_csSoundManager.PlayLoopSound(Define.SOUND_BOBROTATE);
					}
				}
				else
				{
					m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
					m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
					
					if( m_csSoundManager )
					{
						m_csSoundManager.StopLoopSound(Define.SOUND_BOBROTATE);
					}
				}
			}
		}
		
		// 사운드와 파티클 컨트롤
		m_clsEffect.ManualEffect(csReplayData.m_dwEffecOn, (bCamKind == (int)REPLAYMODE.FOLLOW) ? true : false);
		
		if( m_eGameState != GAME_STATE.REPLAY )
		{
			m_clsEffect.SoundManualEffect(fSpeed, m_dwOldEffrectInfo);
		}
		else
		{
			float fDist = (m_trsMove.position - m_clsCamera.m_trsMainCam.position).magnitude;
			m_clsEffect.ReplaySoundEffect(fSpeed, fDist, m_dwOldEffrectInfo);
		}
		
		float fAngle = (m_isTutorial || m_isReview) ? (1.0f) : (-1.0f); // 튜토리얼, 리뷰는 방향 기준 반대여야 함...
		m_clsUI.SetAngle(fAngle * csReplayData.m_fCharAngle, conUDState);
	}
	
	public ReplayManager GetReplayManager()
	{
		return m_clsReplayManager;
	}
	
	/// <summary>
	/// Resets to the tutorial start: TUTORIAL state, the review camera state back to READY, and the
	/// recorded course layout.
	/// </summary>
	void TutorialInit()
	{
		Define.Log("TutorialInit");
		
		m_eGameState = GAME_STATE.TUTORIAL;
		m_eReviewGameState = GAME_STATE.READY;
		
		m_clsUI.SetUIActive(m_eGameState);
		
		XMLReplayInit();
		m_objMainChar.GetComponent<ObjAnimation>().Start("StartReady", string.Empty, true);
	}
	
	/// <summary>
	/// Prepares tutorial playback. With a count, the countdown camera starts before the tutorial
	/// runs. Without one, the replay UI starts at once.
	/// </summary>
	public void TutorialPrepare(bool isCount)
	{
		Define.Log("TutorialPrepare = " + isCount);
		
		if( m_csSoundManager )
		{
			m_csSoundManager.StopBGM();
			m_csSoundManager.StopAllSound();
		}
		
		m_eGameState = GAME_STATE.TUTORIAL;
		m_eReviewGameState = GAME_STATE.READY;
		
		m_v3MoveOriginalPos = m_trsMove.position;
		m_rotMoveOriginalRot = m_trsMove.rotation;
		
		m_clsUI.SetCourseDistance(m_nSelCourse, m_fCourseLen, m_fScaleX);
		m_clsCamera.m_isCameraMove = true;
		m_clsCamera.m_isFixedLook = true;
		
		SetXMLReplay();
		
		if( isCount )
		{
			XMLReplayCamera(GAME_STATE.COUNT, 0.0f);
			m_objMainChar.GetComponent<ObjAnimation>().Start("StartIdle", string.Empty, false, "StartRun", true);
			
			m_clsTutorialManaer.StartTutorial();
		}
		else
		{
			m_clsUI.SetUIActive(GAME_STATE.REPLAY);
			
			m_clsTutorialManaer.StartTutorial();
			m_clsTutorialManaer.SetPlaying(true);
			m_clsUI.ReplayUISet(true);
		}
		
		m_nCheckNo = 0;
		SetBestTime();
	}
	
	public void TutorialStart()
	{
		m_clsUI.SetUIActive(GAME_STATE.REPLAY);
		
		m_clsTutorialManaer.SetPlaying(true);
		m_clsUI.ReplayUISet(true);
	}
	
	/// <summary>
	/// Pausing stops camera motion, the animation and sound. Resuming moves the camera again only
	/// if playback was in PLAY.
	/// </summary>
	public void TutorialPause(bool isPause)
	{
		if( isPause )
		{
			m_clsCamera.m_isCameraMove = false;
			m_objMainChar.GetComponent<ObjAnimation>().Stop();
			if( m_csSoundManager )
			{
				m_csSoundManager.StopAllSound();
			}
		}
		else
		{
			if( m_eReviewGameState == GAME_STATE.PLAY )
			{
				m_clsCamera.m_isCameraMove = true;
			}
		}
	}
	
	/// <summary>
	/// Returns the bob to the pose saved by TutorialPrepare and restarts the tutorial from its
	/// ready state.
	/// </summary>
	public void TutorialEnd()
	{
		m_trsMove.position = m_v3MoveOriginalPos;
		m_trsMove.rotation = m_rotMoveOriginalRot;
		m_isTutorial = true;
		m_eGameState = GAME_STATE.TUTORIAL;
		m_clsUI.ReplayUISet(false);
		TutorialInit();
	}
	
	void ReviewInit()
	{
		Define.Log("ReviewInit");
		
		m_eGameState = GAME_STATE.REVIEW;
		m_eReviewGameState = GAME_STATE.READY;
		m_clsUI.Init(m_nSelCourse);
		XMLReplayInit();
		m_objMainChar.GetComponent<ObjAnimation>().Start("StartReady", string.Empty, true);
	}
	
	public void ReviewDataLoad()
	{
    	m_clsReviewControl.Init(this);
	}
	
	/// <summary>
	/// Resets the course and sound, freezes the body, and moves to the countdown camera ready for
	/// ReviewStart.
	/// </summary>
	public void ReviewPrepare()
	{
		Define.Log("ReviewPrepare");
		
		XMLReplayInit();
		
		if( m_csSoundManager )
		{
			m_csSoundManager.StopBGM();
			m_csSoundManager.StopAllSound();
		}
		
		m_eGameState = GAME_STATE.REVIEW;
		m_eReviewGameState = GAME_STATE.READY;
		
		m_clsUI.SetCourseDistance(m_nSelCourse, m_fCourseLen, m_fScaleX);
		m_clsCamera.m_isCameraMove = true;
		m_clsCamera.m_isFixedLook = true;
		
		SetXMLReplay();
		XMLReplayCamera(GAME_STATE.COUNT, 0.0f);
		m_objMainChar.GetComponent<ObjAnimation>().Start("StartIdle", string.Empty, false, "StartRun", true);
	}
	
	public void ReviewStart()
	{
		Define.Log("ReviewStart");
		
		m_clsUI.SetUIActive(GAME_STATE.REPLAY);
		m_clsUI.ReplayUISet(true);
		
		m_clsReviewControl.StartPlayReview();
	}
	
	/// <summary>
	/// Resets course, camera, body, lap slots, timer, trigger flags and stars for recorded
	/// playback. High drag and angular drag keep the body from drifting while frames set its pose.
	/// </summary>
	private void XMLReplayInit()
	{
		if( m_nPointCourse > 3 && 
			m_objCourse.Length > m_nPointCourse && null != m_objCourse[m_nPointCourse - 1] )
		{
			Define.SetActiveRecursively(m_objCourse[m_nPointCourse - 1], true);
		}
		
		m_clsCamera.SetCameraPos(6);
		
		m_clsCamera.m_isCameraMove = false;
		m_clsCamera.m_isFixedLook = false;
		
		m_trsMove.rigidbody.useGravity = false;
		m_trsMove.rigidbody.drag = Define.NUMBER_100;
		m_trsMove.rigidbody.angularDrag = Define.NUMBER_100;
		
		m_eReviewGameState = GAME_STATE.READY;
		
		m_v3CenterOfmass = m_trsMove.rigidbody.centerOfMass;
		m_v3CenterOfmass.z += m_fLowMass;
		Define.Log("centerOfMass1 = " + m_trsMove.rigidbody.centerOfMass);
		Define.Log("centerOfMass2 = " + m_v3CenterOfmass);
		m_trsMove.rigidbody.centerOfMass = m_v3CenterOfmass;
		
		m_vecLapTime.Clear();
		m_vecLapTime.Add(0);
		m_vecLapTime.Add(0);
		m_vecLapTime.Add(0);
		m_vecLapTime.Add(0);
		
		m_nGainStar = 0;
		m_fTime = 0.0f;
		
		m_fStartTime = 0.0f;
		
		// 별초기화
		m_vecCollider.Clear();
		for( byte ii=0; ii<20; ++ii )
		{
			m_vecCollider.Add(0);
		}
		
		for( int ii=0; ii<3; ++ii )
		{
			m_objStarRender[ii].enabled = true;
		}
	}
	
	/// <summary>
	/// Freezes the body, zeroes the UI readouts and shows all stars. The start flag is set so the
	/// StartZone trigger does not fire during playback.
	/// </summary>
	private void SetXMLReplay()
	{
		m_trsMove.rigidbody.useGravity = false;
		m_trsMove.rigidbody.drag = Define.NUMBER_100;
		m_trsMove.rigidbody.Sleep();
		
		m_clsUI.SetSpeedText(0);
		m_clsUI.SetTimeText(Define.ParseTimeToString(0, true));
		m_clsUI.SetPosition(0);
		m_clsUI.InitReplayGameState();
		
		// 별초기화
		for( int ii=0; ii<3; ++ii )
		{
			m_objStarRender[ii].enabled = true;
		}
		
		// 충돌 초기화
		for( byte ii=0; ii<20; ++ii )
		{
			m_vecCollider.Add(0);
		}
		m_vecCollider[0] = 1;
		
		m_nCheckNo = 0;
		SetBestTime();
	}
	
	/// <summary>
	/// Moves the camera only when the recorded state changes: 0 for COUNT, 1 for START, the follow
	/// index for PLAY and 3 for FINISH. The speed intro shows only when PLAY follows START.
	/// </summary>
	public void XMLReplayCamera(GAME_STATE eNewGameState, float fSpeed)
	{
		if( m_eReviewGameState != eNewGameState )
		{
			Define.Log("XMLReplayCamera = " + eNewGameState +" " + m_eReviewGameState);
			int nCamKind = 0;
			
			if( eNewGameState == GAME_STATE.COUNT )
			{
				nCamKind = 0;
				m_clsCamera.m_isCameraMove = false;
				
				m_clsUI.ShowCountUI(m_fContinueChk1, m_fContinueChk2);
			}
			else if( eNewGameState == GAME_STATE.START )
			{
				nCamKind = 1;
				
				if( m_csSoundManager )
				{
					m_csSoundManager.PlaySound(Define.SOUND_STARTFOOT);
				}
			}
			else if( eNewGameState == GAME_STATE.PLAY )
			{
				nCamKind = CameraControl.CAMERA_INDEX_FOLLOW;
				m_clsCamera.m_isCameraMove = true;
				
				if( m_csSoundManager )
				{
					m_csSoundManager.StopSound(Define.SOUND_STARTFOOT);
				}
				
				if( m_eReviewGameState == GAME_STATE.START )
				{
					// 화면 표시
					m_clsUI.StartSpeed(fSpeed);
				}
				else
				{
					m_clsUI.StartSpeedClose();
				}
			}
			else if( eNewGameState == GAME_STATE.FINISH )
			{
				nCamKind = 3;
				m_clsCamera.m_isCameraMove = false;
			}
			
			m_clsCamera.SetCameraPos(nCamKind);
		}
		
		m_eReviewGameState = eNewGameState;
	}
	
	public bool IsCourseFinish()
	{
		return m_isCourseSuccess;
	}
	
	/// <summary>
	/// Stores the four buttons used for input. Both arrows are reset to TS_NONE.
	/// </summary>
	public void SetButtonUIBase(CUIBase ubFootHit, CUIBase ubHandBreak, 
								CUIBase ubArrowLeft, CUIBase ubArrowRight)
	{
		m_ubFootHit = ubFootHit;
		m_ubBreak = ubHandBreak;
		
		m_ubLeft = ubArrowLeft;
		m_ubRight = ubArrowRight;
		
		m_ubLeft.SetButtonManualState(TOUCH_STATE.TS_NONE);
		m_ubRight.SetButtonManualState(TOUCH_STATE.TS_NONE);
	}
	
	private void StopFullSave()
	{
		if( m_isFullCourseSave && m_clsSaveContrl )
		{
			m_clsSaveContrl.SetControlKey(KeyCode.F6);
		}
	}

	/// <summary>
	/// Builds the bob's physics: the table row for m_nBobKind, then the upgrades, course and skate
	/// friction, mass and body material. For example, bob 2 with nitro level 3 and side level 2
	/// gets weight 1240, friction 0.139 and boost 4.48.
	/// </summary>
	public void SetBobPhysData()
	{
		if( m_isSystemData )
		{
			switch( m_nBobKind )
			{
				case 0:
					m_fBobWeight = 1000.0f;
					m_fFriction = 0.15f;
					m_fIncSpeed = 3.0f;
					m_fFootForce = 1.07f;
					m_fArrowForce = 5.0f;
					m_fRigidbodyMass = 400.0f;
					m_fLowMass = -0.5f;
					m_fPlusSpeed = 1.0f;
					m_fJumpGravity = 1.0f;
					break;
				case 1:
					m_fBobWeight = 1000.0f;
					m_fFriction = 0.15f;
					m_fIncSpeed = 3.9f;
					m_fFootForce = 1.17f;
					m_fArrowForce = 6.0f;
					m_fRigidbodyMass = 400.0f;
					m_fLowMass = -0.35f;
					m_fPlusSpeed = 1.0f;
					m_fJumpGravity = 1.0f;
					break;
				case 2:
					m_fBobWeight = 1000.0f;
					m_fFriction = 0.15f;
					m_fIncSpeed = 4.3f;
					m_fFootForce = 1.2f;
					m_fArrowForce = 8.0f;
					m_fRigidbodyMass = 400.0f;
					m_fLowMass = -0.32f;
					m_fPlusSpeed = 1.0f;
					m_fJumpGravity = 1.0f;
					break;
				case 3:
					m_fBobWeight = 1000.0f;
					m_fFriction = 0.15f;
					m_fIncSpeed = 4.1f;
					m_fFootForce = 1.11f;
					m_fArrowForce = 6.5f;
					m_fRigidbodyMass = 350.0f;
					m_fLowMass = -0.42f;
					m_fPlusSpeed = 1.0f;
					m_fJumpGravity = 1.0f;
					break;
				case 4:
					m_fBobWeight = 1000.0f;
					m_fFriction = 0.15f;
					m_fIncSpeed = 4.5f;
					m_fFootForce = 1.13f;
					m_fArrowForce = 7.0f;
					m_fRigidbodyMass = 300.0f;
					m_fLowMass = -0.45f;
					m_fPlusSpeed = 1.0f;
					m_fJumpGravity = 1.0f;
					break;
			}
		}
		
		int nUpgradeBoost = CXMLManager.GetUpgradeLevel((byte)m_nBobKind, (byte)UPGRADE_STATE.UPGRADE_NITRO);
		int nUpgradeFriction = CXMLManager.GetUpgradeLevel((byte)m_nBobKind, (byte)UPGRADE_STATE.UPGRADE_SIDE);
		
		float fAlpha = 0.0f;
		float fBeta = 0.0f;
		float fGamma = 0.0f;
		
		switch( nUpgradeBoost )
		{
			case 1: fAlpha = 100.0f;	break;
			case 2: fAlpha = 180.0f;	break;
			case 3: fAlpha = 240.0f;	break;
			case 4: fAlpha = 280.0f;	break;
			case 5: fAlpha = 300.0f;	break;
		}
		
		switch( nUpgradeFriction )
		{
			case 1: 
				fGamma = 0.006f;
				fBeta = 0.1f;
				break;
			case 2:
				fGamma = 0.011f;
				fBeta = 0.18f;
				break;
			case 3:
				fGamma = 0.015f;
				fBeta = 0.24f;
				break;
			case 4:
				fGamma = 0.018f;
				fBeta = 0.28f;
				break;
			case 5:
				fGamma = 0.02f;
				fBeta = 0.30f;
				break;
		}
		
		m_fBobWeight += fAlpha;
		m_fFriction -= fGamma;
		m_fIncSpeed += fBeta;
		
		for( int ii=0; ii<m_objCourse.Length; ++ii )
		{
			GameObject objCourse = m_objCourse[ii];
			if( objCourse != null )
			{
				Collider[] colDown = objCourse.GetComponentsInChildren<Collider>(true);
				
				foreach(Collider ssColider in colDown)
				{
					ssColider.material.dynamicFriction = m_fICEFriction;
					ssColider.material.staticFriction = m_fICEFriction;
				}
			}
		}
		
		// 썰매 무게
		m_trsMove.rigidbody.mass = m_fRigidbodyMass;
		
		// 썰매 컬러 셋팅
		GameObject objBobsled = GameObject.Find("BobSleigh");
		// All five material slots get the same bob material. The kind must be below 5 and within
		// m_matBobsleigh.
		if( objBobsled != null && m_matBobsleigh.Length > m_nBobKind && m_nBobKind < 5 )
		{
			Material[] matArrayColor = new Material[5];
			matArrayColor[0] = m_matBobsleigh[m_nBobKind]; // 0.몸체 1.유리창 2.프레임 3.나무 4.받침대
			matArrayColor[1] = m_matBobsleigh[m_nBobKind];
			matArrayColor[2] = m_matBobsleigh[m_nBobKind];
			matArrayColor[3] = m_matBobsleigh[m_nBobKind];
			matArrayColor[4] = m_matBobsleigh[m_nBobKind];
			
			objBobsled.renderer.sharedMaterials =  matArrayColor;
		}
		else
		{
			Define.LogError("BobSleigh Material Error");
		}
		
		GameObject objSkateReal = GameObject.Find("Skate_Real");
		if( objSkateReal != null )
		{
			Collider[] colDown = objSkateReal.GetComponentsInChildren<Collider>(true);
				
			foreach(Collider ssColider in colDown)
			{
				ssColider.material.dynamicFriction = m_fFriction;
				ssColider.material.staticFriction = m_fFriction;
			}
		}
		else
		{
			Define.LogError("Friction Skate_Real Error");
		}
		
		GameObject objSkateSupport = GameObject.Find("Skate_Support");
		if( objSkateSupport != null )
		{
			Collider[] colDown = objSkateSupport.GetComponentsInChildren<Collider>(true);
				
			foreach(Collider ssColider in colDown)
			{
				ssColider.material.dynamicFriction = m_fFriction;
				ssColider.material.staticFriction = m_fFriction;
			}
		}
		else
		{
			Define.LogError("Friction Skate_Support Error");
		}
		
		if( m_objUnderSkate != null )
		{
			Collider[] colDown = m_objUnderSkate.GetComponentsInChildren<Collider>(true);
				
			foreach(Collider ssColider in colDown)
			{
				ssColider.material.dynamicFriction = m_fFriction;
				ssColider.material.staticFriction = m_fFriction;
			}
		}
		else
		{
			Define.LogError("Friction Under_Skate Error");
		}
	}
	
	public void SetCrashAction(bool isCrash)
	{
		m_isCrashing = isCrash;
	}

	/// <summary>
	/// Offers a continue only for a failure, with fewer than two continues used, and when the
	/// snapshot was taken after at least one check point. It returns whether an offer is open,
	/// which makes Finish return early.
	/// </summary>
	public bool CheckContinue(bool isSuccess)
	{
		if( !isSuccess && !m_isContinuePause )
		{
			if( m_bContinueNo < 2 && 0 < m_nRestartCheckNo ) // 체크포인트 통과전에는 출력하지 않음
			{
				m_isContinuePause = true;
				
				Pause();
			}
		}
		
		return m_isContinuePause;
	}
	
	public void SetShadowPos(float fDistance)
	{
		m_clsUI.SetShadowPosition(fDistance);
	}
	
	public void RacingWin()
	{
		m_clsUI.CoinGain("GhostWin");
	}
	
	public void RacingLoss()
	{
		m_clsUI.CoinGain("GhostLoss");
	}
	
	public UIControl GetUIControl()
	{
		return m_clsUI;
	}
	
	/// <summary>
	/// Schedules itself again every second outside the tutorial.
	/// </summary>
	private void HideBanner()
	{
		if( !m_isTutorial )
		{
			Invoke("HideBanner", 1.0f);
		}
	}
	
	// 이벤트 시스템
	public void EventProcess()
	{
		m_fCountFootHit = 0.0f;
		m_isFootHit = false;
		
		// 음악 끄기
		if( m_csSoundManager )
		{
			m_csSoundManager.StopBGM();
			m_csSoundManager.StopAllSound();
		}
		
		m_nCheckNo = 0;
		m_clsCamera.m_isCameraMove = false;
		
		m_trsMove.rigidbody.useGravity = false;
		m_trsMove.rigidbody.drag = 100.0f;
		m_trsMove.rigidbody.Sleep();
		
		for( int ii=0; ii<3; ++ii )
		{
			m_objStarRender[ii].enabled = true;
		}
		
		m_clsEffect.EffectAllStop();
		
		Camera clsNormalCamera = m_objNormalCamera.GetComponent<Camera>();
		if( clsNormalCamera )
		{
			clsNormalCamera.nearClipPlane = 0.05f;
		}
		
		Camera clsFocusCamera = m_objFocusCamera.GetComponent<Camera>();
		if( clsFocusCamera )
		{
			clsFocusCamera.nearClipPlane = 0.01f;
		}
	}
	
	/// <summary>
	/// Like ReplaySetCamera, but it also activates the chosen camera and parents the focus camera
	/// rather than the normal one for follow shots.
	/// </summary>
	public void EventSetCamera(Vector3 v3ReplayCamPos, Vector3 v3ReplayCamRot, bool isFollowCam)
	{
		Camera clsNormalCamera = m_objNormalCamera.GetComponent<Camera>();
		if( clsNormalCamera )
		{
			clsNormalCamera.nearClipPlane = 0.05f;
		}
		
		Camera clsFocusCamera = m_objFocusCamera.GetComponent<Camera>();
		if( clsFocusCamera )
		{
			clsFocusCamera.nearClipPlane = 0.01f;
		}
		
		if( !isFollowCam )
		{
			m_objFocusCamera.SetActive(false);
			
			m_objNormalCamera.SetActive(true);
			m_objNormalCamera.transform.parent = m_clsCamera.transform;
			
			m_objNormalCamera.transform.position = v3ReplayCamPos;
			m_objNormalCamera.transform.rotation = Quaternion.Euler( v3ReplayCamRot );
			
			// 재생 카메라
			m_objNormalCamera.transform.LookAt(m_trsMove);
		}
		else
		{
			m_objNormalCamera.SetActive(false);
			m_objFocusCamera.SetActive(true);
			
			m_objFocusCamera.transform.parent = m_trsMove;
			m_objFocusCamera.transform.localPosition = v3ReplayCamPos;
			m_objFocusCamera.transform.localRotation = Quaternion.Euler( v3ReplayCamRot );
		}
	}
	
	/// <summary>
	/// Event version of ReplayGameData. It skips UI and button updates and uses a stronger skate
	/// view tilt of -30 per unit of acceleration.
	/// </summary>
	public void EventGameData(ReplayData csReplayData, byte bCamKind)
	{
		m_trsMove.position = csReplayData.m_v3ReplayPosition;
		m_trsMove.rotation = csReplayData.m_rotReplayRotation;
		m_fTime = csReplayData.m_nRecordTime / 1000.0f;
		
		float fSpeed = csReplayData.m_fSpeed;
		
		m_objNormalCamera.transform.LookAt(m_trsMove);
		
		bool isLeft = ((csReplayData.m_dwKeyInput & 4u ) == 4u) ? true : false;
		bool isRight = ((csReplayData.m_dwKeyInput & 8u ) == 8u) ? true : false;
		bool isDown = ((csReplayData.m_dwKeyInput & 32u ) == 32u) ? true : false;
		
		string strAniName = csReplayData.m_strReplayAniName;
		
		if( csReplayData.m_eGameState == GAME_STATE.READY )
		{
			if( !m_objMainChar.GetComponent<ObjAnimation>().IsPlaying("StartReady") )
			{
				m_objMainChar.GetComponent<ObjAnimation>().Start("StartReady", string.Empty, true);
			}
		}
		else if( csReplayData.m_eGameState == GAME_STATE.COUNT )
		{
			m_objMainChar.GetComponent<ObjAnimation>().Start("StartIdle", string.Empty, false, "StartRun", true);
		}
		else if( csReplayData.m_eGameState == GAME_STATE.START )
		{
			m_objMainChar.GetComponent<ObjAnimation>().Start("StartRun", string.Empty, true);
			
			bool isFootHit = ((csReplayData.m_dwKeyInput & 16u ) == 16u) ? true : false;
			
			if( isFootHit )
			{
				if( m_isFootHit )
				{
					m_isFootHit = false;
					
					if( strAniName != "StartIdle" )
					{
						m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.5f + m_fCountFootHit/10.0f);
						m_fCountFootHit += 0.5f;
					}
				}
			}
			else
			{
				m_isFootHit = true;
			}
			
			if( strAniName != "StartIdle" )
			{
				m_fCountFootHit += 0.05f;
			}
		}
		else
		{
			float fBlAngle = -30.0f * csReplayData.m_fAccelation;
			Quaternion rotLView = Quaternion.Euler( 0 , 180.0f, fBlAngle);
			m_objLeftSkateView.transform.localRotation = rotLView;
			m_objRightSkateView.transform.localRotation = rotLView;
			
			float fGyroValue = csReplayData.m_fGyroValue;
			
			if( !m_isReview && !m_isTutorial && 1 <= m_clsOption.m_nControl )
			{
				isLeft = (fGyroValue < -0.6f) ? true : false;
				isRight = (fGyroValue > 0.6f) ? true : false;
			}
			
			// 진행 상태... 애니 처리
			if( !m_objMainChar.GetComponent<ObjAnimation>().IsPlaying(csReplayData.m_strReplayAniName) )
			{
				// 출발대기가 아닐 때만, 기다림 사용
				bool isLoop = true;
				if( strAniName.Contains("StartIdle") || strAniName.Contains("RideBob") )
				{
					isLoop = false;
				}
				
				m_objMainChar.GetComponent<ObjAnimation>().Start(csReplayData.m_strReplayAniName, string.Empty, isLoop);
				m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
			}
			
			// 버튼 조작 검출
			if( !isLeft && !isRight && !isDown )
			{
				if( m_csSoundManager )
				{
					m_csSoundManager.StopLoopSound(Define.SOUND_BOBROTATE);
					m_csSoundManager.StopLoopSound(Define.SOUND_BOBBREAK);
				}
			}
			else
			{
				if( isLeft || isRight )
				{
					if( m_csSoundManager )
					{
						m_csSoundManager.PlayLoopSound(Define.SOUND_BOBROTATE);
					}
				}
				else
				{
					if( m_csSoundManager )
					{
						m_csSoundManager.StopLoopSound(Define.SOUND_BOBROTATE);
					}
				}
			}
		}
		
		// 사운드와 파티클 컨트롤
		m_clsEffect.ManualEffect(csReplayData.m_dwEffecOn, (bCamKind == (int)REPLAYMODE.FOLLOW) ? true : false);
		m_clsEffect.SoundManualEffect(fSpeed, m_dwOldEffrectInfo);
	}
	
	/// <summary>
	/// Parks the bob and camera at a fixed pose with gravity off, drag 10000 and the body asleep,
	/// and plays the ready animation with effects and sound cleared.
	/// </summary>
	public void InitPosition()
	{
		m_fCountFootHit = 0.0f;
		m_objNormalCamera.transform.parent = m_clsCamera.transform;
		m_objNormalCamera.transform.position = new Vector3(1038.0f, 1046.0f, 2385.0f);
		m_objNormalCamera.transform.rotation = Quaternion.Euler( new Vector3(-7.0f, 340.0f, 0.0f) );
		m_trsMove.rigidbody.useGravity = false;
		m_trsMove.rigidbody.velocity = new Vector3(0,0,0);
		
		m_trsMove.rigidbody.drag = 10000.0f;
		m_trsMove.rigidbody.Sleep();
		m_trsMove.position = new Vector3(1031.205f, 1045.173f, 2404.736f);
		m_trsMove.rotation = Quaternion.Euler( new Vector3(279.0f, 180.0f, 90.0f) );
		m_objMainChar.GetComponent<ObjAnimation>().Start("StartReady", string.Empty, true);
		m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
		
		m_clsEffect.ManualEffect(0, false);
		m_clsEffect.SoundManualEffect(0, 0);
	}
}
