/*
 * Drives the heads-up display and result screens of a bobsleigh race as one MonoBehaviour steered
 * by a per-course GameManager. StartGameUI finds the sound, input, data and game managers by scene
 * object name and ends with Clear; Init, ShowCountUI and SetUIActive then switch panel groups as
 * the game state moves through ready, countdown, play, finish, dialogs and replay. FixedUpdate and
 * Update poll buttons and swipes, sharing one time stamp as a debounce, and FixedUpdate re-tilts
 * the front sled view each step from the sled transform. Rankings, coins and restart cost come
 * from CXMLManager, DataManager and NetManager and are written into a sprite-text list addressed
 * by fixed indexes. Many private methods are reached only through Invoke or StartCoroutine by
 * their name string, so renaming one breaks that link.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIControl : MonoBehaviour 
{
	/// <summary>
	/// Skin for the immediate-mode name field that OnGUI draws during the registration dialog.
	/// </summary>
	public GUISkin m_Skin;

	//////////////////////////////////////////////////////////////////////////
	// Obj
	public GameObject m_objDistance;
	public GameObject  m_objPlayInit;
	public GameObject  m_objPlayCount;
	public GameObject  m_objPlayStart;
	public GameObject  m_objPlayControl;
	public GameObject  m_objPlayText;
	public GameObject  m_objFinish;
	public GameObject m_objRegDlg;
	public GameObject m_objPause;
	public GameObject m_objGameTip;
	public GameObject m_objPointDlg;
	public GameObject m_objCoinInfo;
	public GameObject m_objLevel1;
	public GameObject m_objLevel21;
	public GameObject m_objLevel22;
	public GameObject m_objLocal;
	public GameObject m_objInitPreview;
	public GameObject m_objLocalEmpty;
	public GameObject m_objWorld;
	public GameObject m_objWorldEmpty;
	public GameObject m_objCountDown;
	public GameObject m_objResultSuccess;
	public GameObject m_objResultFail;
	public GameObject m_objNoticeDlg;
	public GameObject m_objRoadSign1;
	public GameObject m_objRoadSign2;
	public GameObject m_objExitDlg;
	public GameObject m_objBestTime;
	public GameObject m_objBestKind;
	public GameObject m_objChangeScreen;
	public GameObject m_objReplayDisplay;
	public GameObject m_objExitMode;
	/// <summary>
	/// Row slots of the ranking table; DisplayRankData writes eight rows per page into slots 0 to
	/// 7, so at least eight entries are needed.
	/// </summary>
	public GameObject[] m_oaRankData;
	public GameObject m_objPointInfo;
	public GameObject m_objRestartBtn;
	public GameObject m_objShadowPos;

	//////////////////////////////////////////////////////////////////////////
	// Texture
	public Texture[] m_texLevel;
	/// <summary>
	/// Road sign images: TriggerEnter uses indexes 0 to 19 and SetCheckContinue uses index 20, so
	/// 21 entries are needed.
	/// </summary>
	public Texture[] m_texRoadSign;
	/// <summary>
	/// Large bob images indexed by bob kind; the result screen falls back to index 0 for kinds 5
	/// and above.
	/// </summary>
	public Texture[] m_texBobImage;
	/// <summary>
	/// Small bob icons for ranking rows, applied only for kinds below 5.
	/// </summary>
	public Texture[] m_texBobIcon;
	/// <summary>
	/// Device icons indexed by device kind; the result screen and ranking rows only use indexes 0
	/// and 1.
	/// </summary>
	public Texture[] m_texDevice;

	//////////////////////////////////////////////////////////////////////////
	// Sprite Text
	public SpriteText[] m_stTextList;
	/// <summary>
	/// Parallel to m_stTextList: SetUIActive loops over m_stTextList.Length and reads m_objTextList
	/// at the same index, so this array must be at least as long.
	/// </summary>
	public GameObject[] m_objTextList;

	//////////////////////////////////////////////////////////////////////////
	// UIBase
	public CUIBase m_ubCountDown;
	public CUIBase m_ubBobPosition;
	public CUIBase m_ubShadowPosition;
	public CUIBase m_ubContinueChk1;
	public CUIBase m_ubContinueChk2;
	public CUIBase m_ubDisplaySpeed;
	public CUIBase m_ubDisplayTime;
	public CUIBase m_ubBestRankTime;
	public CUIBase m_ubCourseFail;
	public CUIBase m_ubRegButton;
	public CUIBase m_ubRankLoading;
	public CUIBase m_ubLocalRankBtn;
	public CUIBase m_ubWorldRankBtn;
	public CUIBase m_ubRankUpBtn;
	public CUIBase m_ubRankDownBtn;
	public CUIBase m_ubPauseBtn;
	public CUIBase m_ubExitBtn;
	public CUIBase m_ubReplayBtn;
	public CUIBase m_ubRoadSign1;
	public CUIBase m_ubRoadSign2;
	public CUIBase m_ubCameraMode;
	public CUIBase m_ubChangeScreen;
	public CUIBase m_ubRankTime;
	public CUIBase m_ubPauseBack;
	public CUIBase m_ubPauseContinue;
	public CUIBase m_ubPauseStop;
	public CUIBase m_ubTipNext;
	public CUIBase m_ubTipBack;
	public CUIBase m_ubFootHit;
	public CUIBase m_ubHandBreak;
	public CUIBase m_ubArrowLeft;
	public CUIBase m_ubArrowRight;
	public CUIBase m_ubExitMode;
	public CUIBase m_ubInitBack;
	public CUIBase m_ubRotDisplay;
	public CUIBase m_ubResultBack;
	public CUIBase m_ubRestartBtn;
	/// <summary>
	/// Six bob-kind filter buttons for the ranking table; exactly one shows TS_DOWN, and slot 5 is
	/// the default selection.
	/// </summary>
	public CUIBase[] m_ubRankKind;

	public GameObject m_objBobFront;
	public GameObject m_objBobFrontChar;
	public Material[] m_matBobFront;

	public GameObject m_objPhoneGyro;

	/// <summary>
	/// Last roll angle computed by SetBobsleighAngle, taken before the replay mirroring is applied;
	/// Clear sets it back to 0.
	/// </summary>
	public float m_fFrontAngle;

	public GameObject m_objCrashTop;
	public GameObject m_objCrashLeft;
	public GameObject m_objCrashRight;

	/// <summary>
	/// Last slope angle of the sled's right axis, written by SetBobsleighAngle and reset by Clear.
	/// </summary>
	public float m_fSlopeAngle;

	//////////////////////////////////////////////////////////////////////////
	// Shadow Texture
	public Texture[] m_texShadowPos;

	//////////////////////////////////////////////////////////////////////////
	// Button Texture
	public Texture[] m_texFoot;

	//////////////////////////////////////////////////////////////////////////
	// 
	GameManager m_clsGameManager = null;
	/// <summary>
	/// These manager references are filled by StartGameUI when the named scene objects exist; the
	/// sound manager is null-checked at each use, while most methods assume the game manager is
	/// present once Init has run.
	/// </summary>
	CSoundManager m_csSoundManager = null;
	CInputManager m_clsInputManager = null;
	DataManager m_clsDataManager = null;

	/// <summary>
	/// Guard for the countdown: set when ShowCountUI starts CountUI and cleared at the end of
	/// CountUI.
	/// </summary>
	private bool m_isCountDown = false;

	/// <summary>
	/// Selected course, or -1 for none; FixedUpdate and OnGUI do nothing while it is negative, and
	/// it indexes the per-course tables in Define.
	/// </summary>
	private int m_nSelCourse = -1;
	/// <summary>
	/// Name typed in the registration dialog; OnGUI limits it to 10 characters and strips spaces.
	/// </summary>
	private string m_szInputName = String.Empty;

	/// <summary>
	/// Ranking page shown, 0 to 4, with eight rows per page.
	/// </summary>
	private int m_nDisplayPage = 0;
	/// <summary>
	/// Ranking view: 0 local, 1 set by NationRank, 2 set by WorldRank; RankRegOK and DlgUpgradeExit
	/// briefly set 3 while reopening a view.
	/// </summary>
	private byte m_bRankKind = 0;

	/// <summary>
	/// Course length already multiplied by m_fScaleX; divides every progress-bar position.
	/// </summary>
	private float m_fCourseLen = 0f;

	/// <summary>
	/// Time of the last accepted swipe or button press; Update waits 0.3 s and FixedUpdate 0.5 s
	/// after it before accepting another.
	/// </summary>
	private float m_fSendTime = 0f;
	/// <summary>
	/// Time of the last blink of the replay marker in FixedUpdate.
	/// </summary>
	private float m_fOnOffTime = 0f;
	/// <summary>
	/// Pointer position at mouse down, compared on release to detect a swipe.
	/// </summary>
	private Vector3 m_v3DownPos = new Vector3 (0f, 0f, 0f);

	/// <summary>
	/// Name of the last road sign collider handled, so repeat triggers of the same sign are
	/// ignored.
	/// </summary>
	private string m_strSignName = String.Empty;
	/// <summary>
	/// Camera mode flag toggled by ChangeCameraMode and saved as option 5.
	/// </summary>
	private bool m_isRealMode = true;

	/// <summary>
	/// Depth the rider model moves toward in SetAngle.
	/// </summary>
	private float m_fTargetPos = -1f;
	/// <summary>
	/// Horizontal scale from the sprite camera, or the value passed to SetCourseDistance, used in
	/// every progress-bar position.
	/// </summary>
	private float m_fScaleX = 1f;

	/// <summary>
	/// Live sled transform taken from the game manager; SetBobsleighAngle copies it into the clone
	/// each step.
	/// </summary>
	private Transform m_trsMove = null;

	/// <summary>
	/// Ranking bob filter; 5 is the default set by Clear, LocalRankBtn, ServerRankBtn and
	/// SetFinishData.
	/// </summary>
	private byte m_bBobSelect = 5;

	/// <summary>
	/// Per-side crash flags; each stays set while its flash coroutine runs so the same side cannot
	/// flash twice at once.
	/// </summary>
	private bool m_isTopCrash = false;
	private bool m_isLeftCrash = false;
	private bool m_isRightCrash = false;

	/// <summary>
	/// When set, FixedUpdate blinks the replay marker during replay and review.
	/// </summary>
	private bool m_isOnOff = false;

	/// <summary>
	/// Last replayed game state seen by ReplayGameState, so repeated reports of the same state are
	/// ignored.
	/// </summary>
	private GAME_STATE m_eOldRepGameState = GAME_STATE.READY;

	/// <summary>
	/// Set once the result is registered; keeps the register button off and makes PointValue show a
	/// gain of 0.
	/// </summary>
	private bool m_isRankRegOK = false;

	/// <summary>
	/// World-or-local flag and best lap time saved by SetBestTime and handed back by GetBestTime.
	/// </summary>
	private bool m_isWorldTime = false;
	private int m_nCheckLapTime = 0;

	/// <summary>
	/// Set when a server ranking is requested and cleared only in DisplayRankData; while set,
	/// ServerRankBtn and BobKindSelect ignore taps.
	/// </summary>
	private bool m_isWaitServerData = false;

	/// <summary>
	/// Scene object named "BobSleighClone" used as a scratch transform for angle math; when it is
	/// not found the tilt tracking returns early.
	/// </summary>
	private GameObject m_objTrsMoveClone = null;

	/// <summary>
	/// Result background index 0 to 3 chosen in SetFinishData and read by PointValue.
	/// </summary>
	private byte m_bBackIndex = 0;

	//////////////////////////////////////////////////////////////////////////
	public void StartGameUI()
	{		
		// Each manager is looked up by object name and its field stays null when the object is
		// absent; only the input manager is told to switch to its "UIGame" list.
		if (GameObject.Find ("SoundManager")) m_csSoundManager = GameObject.Find ("SoundManager").GetComponent<CSoundManager> ();
		if (GameObject.Find ("InputManager")) 
		{
			m_clsInputManager = GameObject.Find ("InputManager").GetComponent<CInputManager> ();
			if (m_clsInputManager) m_clsInputManager.SetUIList ("UIGame");
		}
		if (GameObject.Find ("DataManager"))
		{
			m_clsDataManager = GameObject.Find ("DataManager").GetComponent<DataManager>();
		}

		// The game manager's object name ends in the course number, so course 3 looks for
		// "GameManager3"; m_nSelCourse must already be set (SetCourseDistance does this), since -1
		// would look for "GameManager-1".
		string strGMName = "GameManager" + m_nSelCourse.ToString();
		if (GameObject.Find (strGMName)) 
		{
			m_clsGameManager = GameObject.Find (strGMName).GetComponent<GameManager> ();

			m_trsMove = m_clsGameManager.m_trsMove;

			string strSceneName = Application.loadedLevelName;
			// In a scene whose name contains "GameScene" with auto start on, the foot button takes
			// images 2 and 3; otherwise 0 and 1. The hover and armed states share the pressed
			// image.
			if (strSceneName.Contains ("GameScene") && CXMLManager.IsAutoStart())
			{
				m_ubFootHit.SetTexture(TEXTURE_STATE.normal, m_texFoot[2]);
				m_ubFootHit.SetTexture(TEXTURE_STATE.hover, m_texFoot[3]);
				m_ubFootHit.SetTexture(TEXTURE_STATE.armed, m_texFoot[3]);
			}
			else
			{
				m_ubFootHit.SetTexture(TEXTURE_STATE.normal, m_texFoot[0]);
				m_ubFootHit.SetTexture(TEXTURE_STATE.hover, m_texFoot[1]);
				m_ubFootHit.SetTexture(TEXTURE_STATE.armed, m_texFoot[1]);
			}

			// The four control buttons are handed to the game manager, which reads them during
			// play.
			m_clsGameManager.SetButtonUIBase(m_ubFootHit, m_ubHandBreak, m_ubArrowLeft, m_ubArrowRight);
		}

		// The sprite camera's horizontal scale feeds the progress-bar formula; without the camera
		// m_fScaleX keeps its previous value.
		GameObject objSpriteCam = GameObject.Find ("SpriteCamera");
		if (objSpriteCam) 
		{
			SpriteCamera spriteCam = objSpriteCam.GetComponent<SpriteCamera>();
			m_fScaleX = spriteCam.GetScaleX ();
		}

		m_objTrsMoveClone = GameObject.Find ("BobSleighClone");


		// Clear runs last and sets m_nSelCourse back to -1, so the per-frame handlers stay idle
		// until Init supplies a course.
		Clear ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void Clear()
	{
		// Returns panels, buttons, texts, flags and the front sled view to the pre-race state;
		// with m_nSelCourse at -1, FixedUpdate and OnGUI return at once.
		m_nSelCourse = -1;
		SetActiveUI (m_objPlayInit, false, true);
		SetActiveUI (m_objDistance, false, true);
		SetActiveUI (m_objPlayCount, false, true);
		SetActiveUI (m_objPlayStart, false, true);
		SetActiveUI (m_objPlayControl, false, true);
		SetActiveUI (m_objPlayText, false, true);
		SetActiveUI (m_objFinish, false, true);
		SetActiveUI (m_objRegDlg, false, true);
		SetActiveUI (m_objPointDlg, false, true);
		SetActiveUI (m_objCoinInfo, false, true);
		Define.SetActiveRecursively (m_objExitDlg, false);

		// Button states are reset so a press still recorded from the last race is not read as new
		// by the polling in FixedUpdate.
		m_ubExitBtn.SetButtonState (TOUCH_STATE.TS_NONE);
		m_ubPauseBtn.SetButtonState (TOUCH_STATE.TS_NONE);
		m_ubHandBreak.SetButtonState (TOUCH_STATE.TS_NONE);
		m_ubExitMode.SetButtonManualState (TOUCH_STATE.TS_NONE);
		m_ubExitMode.SetButtonState (TOUCH_STATE.TS_NONE);
		m_ubExitMode.SetUseStatus (false);

		m_ubPauseContinue.SetButtonManualState (TOUCH_STATE.TS_NONE);
		m_ubPauseContinue.SetButtonState (TOUCH_STATE.TS_NONE);
		m_ubPauseContinue.SetUseStatus (false);
		m_ubPauseStop.SetButtonManualState (TOUCH_STATE.TS_NONE);
		m_ubPauseStop.SetButtonState (TOUCH_STATE.TS_NONE);
		m_ubHandBreak.SetUseStatus (false);

		// SetTimeText skips the write while the game manager's m_isCheckTime is set, so the time
		// text may keep its old value here.
		SetTimeText ("00:00.000");
		SetSpeedText (0f);
		SetPosition (0f);
		SetShadowPosition (0f);

		m_objShadowPos.SetActive (false);

		m_strSignName = String.Empty;

		m_fTargetPos = -1f;

		m_fFrontAngle = 0f;

		// The crash flags are reset here because SetUIActive stops the flash coroutines before
		// they reach their own reset.
		m_isTopCrash = false;
		m_isLeftCrash = false;
		m_isRightCrash = false;

		m_isRankRegOK = false;

		m_isOnOff = false;

		m_fSlopeAngle = 0f;

		m_bBobSelect = 5;

		m_bBackIndex = 0;

		Define.SetActiveRecursively (m_objReplayDisplay, false);
		Define.SetActiveRecursively (m_objExitMode, false);

		// With READY stored, ReplayGameState treats the next state other than READY as a change.
		m_eOldRepGameState = GAME_STATE.READY;

		// SetAngle moves the rider at most 0.08 toward rest per call, so this is a single step;
		// SetBobsleighAngle(true) then restores material, base rotation and hidden crash overlays.
		// Both act only while their objects are active.
		SetAngle (0f, CONTROL_STATE.CONTROL_NONE);
		SetBobsleighAngle (true);
	}

	//////////////////////////////////////////////////////////////////////////
	void Update()
	{
		// On the finish screen a vertical swipe pages the ranking table. Screen y grows upward, so
		// a downward drag (negative delta) calls RankUpBtn for the previous page and an upward
		// drag calls RankDownBtn. Example: down at y 300, up at y 250 gives -50, so the previous
		// page opens if the up button is in use.
		if (m_clsGameManager && m_clsGameManager.m_eGameState == GAME_STATE.FINISH)
		{
			float fCurTime = Time.time - m_fSendTime;
			// Swipes are taken only 0.3 s after the last accepted one; the stamp is shared with
			// the button polling in FixedUpdate.
			if (fCurTime > 0.3f)
			{
				if (Input.GetMouseButtonDown (0))
				{
					m_v3DownPos = Input.mousePosition;
				}
				else if (Input.GetMouseButtonUp (0))
				{
					Vector3 v3UpPos = Input.mousePosition - m_v3DownPos;
					// Moves of 20 pixels or less count as taps, not swipes, and leave the page
					// unchanged.
					if (Mathf.Abs (v3UpPos.y) > 20f)
					{
						if (v3UpPos.y < 0f && !m_ubRankUpBtn.m_isNoUse)
						{
							RankUpBtn();
							m_fSendTime = Time.time;
						} 
						else if (v3UpPos.y > 0f && !m_ubRankDownBtn.m_isNoUse)
						{
							RankDownBtn();
							m_fSendTime = Time.time;
						}
					}
				}
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	void FixedUpdate()
	{
		// Buttons are polled here rather than handled by callbacks: each handled press stamps
		// m_fSendTime, and the next is accepted only 0.5 s later. Every listed state also
		// refreshes the front sled view from the sled transform.
		if (m_nSelCourse < 0 || m_clsGameManager == null) return;

		switch(m_clsGameManager.m_eGameState)
		{
		case GAME_STATE.TUTORIAL:
			SetBobsleighAngle(false);
			break;
		case GAME_STATE.REPLAY:
			{
				// During replay and review the replay marker toggles visibility every 0.5 s while
				// m_isOnOff is set by ReplayStart or ReplayUISet.
				if (m_isOnOff)
				{
					float fCurTime = Time.time - m_fOnOffTime;
					if (fCurTime > 0.5f)
					{
						m_fOnOffTime = Time.time;
						Define.SetActiveRecursively(m_objReplayDisplay, !Define.IsActive(m_objReplayDisplay));
					}
				}
				
				SetBobsleighAngle(false);
			}
			break;
		case GAME_STATE.REVIEW:
			{
				if (m_isOnOff)
				{
					float fCurTime = Time.time - m_fOnOffTime;
					if (fCurTime > 0.5f)
					{
						m_fOnOffTime = Time.time;
						Define.SetActiveRecursively(m_objReplayDisplay, !Define.IsActive(m_objReplayDisplay));
					}
				}				
				SetBobsleighAngle(false);
			}
			break;
		case GAME_STATE.COUNT:
			SetBobsleighAngle(false);
			break;
		case GAME_STATE.START:
			SetBobsleighAngle(false);
			break;
		case GAME_STATE.PLAY:
			{
				float fCurTime = Time.time - m_fSendTime;
				if (fCurTime > 0.5f)
				{
					// TS_DOWN and TS_DOWNED both count as a press, so a button still held after
					// 0.5 s fires again while the state stays PLAY.
					if (m_ubPauseBtn.GetButtonState() == TOUCH_STATE.TS_DOWN || m_ubPauseBtn.GetButtonState() == TOUCH_STATE.TS_DOWNED)
					{
						if (m_csSoundManager) 
							m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
						m_fSendTime = Time.time;
						m_clsGameManager.Pause();
					}

					if (m_ubCameraMode.GetButtonState() == TOUCH_STATE.TS_DOWN || m_ubCameraMode.GetButtonState() == TOUCH_STATE.TS_DOWNED)
					{
						if (m_csSoundManager) 
							m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
						m_fSendTime = Time.time;
						ChangeCameraMode();
					}
				}

				SetBobsleighAngle(false);
			}
			break;
		case GAME_STATE.PAUSE:
			{
				float fCurTime = Time.time - m_fSendTime;
				if (fCurTime > 0.5f)
				{
					// Same 0.5 s polling for the pause dialog; continue and stop each hand control
					// back to the game manager.
					if (m_ubPauseContinue.GetButtonState() == TOUCH_STATE.TS_DOWN || m_ubPauseContinue.GetButtonState() == TOUCH_STATE.TS_DOWNED)
					{
						if (m_csSoundManager) 
							m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
						m_fSendTime = Time.time;
						m_clsGameManager.PauseContinue ();
					}

					if (m_ubPauseStop.GetButtonState() == TOUCH_STATE.TS_DOWN || m_ubPauseStop.GetButtonState() == TOUCH_STATE.TS_DOWNED)
					{
						if (m_csSoundManager) 
							m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
						m_fSendTime = Time.time;
						m_clsGameManager.PauseStop ();
					}
				}

				SetBobsleighAngle(false);
			}
			break;
		}
	}

	//////////////////////////////////////////////////////////////////////////
	void OnGUI()
	{
		if (m_nSelCourse < 0 || m_clsGameManager == null) return;

		// Only the registration dialog uses immediate-mode GUI: its name field is laid out on an
		// 800 x 480 virtual screen and the matrix scales it to the real size. On a 1600 x 960
		// screen the field at (240, 197) lands at (480, 394) at twice the size.
		if (m_clsGameManager.m_eGameState == GAME_STATE.REGDLG)
		{    
			int nNameMaxLengh = 10;
			GUI.skin = m_Skin;
			GUI.matrix = Matrix4x4.TRS(
				Vector3.one, Quaternion.identity,
				new Vector3(
					Screen.width / 800f,
					Screen.height / 480f,
					1.0f));
			GUI.depth = 0;
			// The field accepts at most 10 characters and spaces are removed after each edit, so
			// typing "A B" leaves "AB".
			m_szInputName = GUI.TextArea(new Rect (240, 197, 310, 40), m_szInputName, nNameMaxLengh, "Daum_30");
			m_szInputName = m_szInputName.Replace(" ", String.Empty);
		}
	}


	//////////////////////////////////////////////////////////////////////////
	public void Init(int nSelCourse)
	{
		// Sets the course, shows the ready panel with the course number in digit images, and fills
		// the ranking preview.
		m_nSelCourse = nSelCourse;

		SetUIActive (GAME_STATE.READY);

		// Courses 0 to 8 show the single digit course + 1 (course 3 shows 4); from course 9 two
		// digits are shown, so course 12 gives 13, with 3 on m_objLevel21 and 1 on m_objLevel22.
		if (nSelCourse < 9)
		{
			Define.SetActiveRecursively(m_objLevel1, true);
			Define.SetActiveRecursively(m_objLevel21, false);
			Define.SetActiveRecursively(m_objLevel22, false);
			m_objLevel1.guiTexture.texture = m_texLevel[nSelCourse + 1];
		}
		else
		{
			Define.SetActiveRecursively(m_objLevel1, false);
			Define.SetActiveRecursively(m_objLevel21, true);
			Define.SetActiveRecursively(m_objLevel22, true);
			m_objLevel21.guiTexture.texture = m_texLevel[(nSelCourse + 1) % 10];
			m_objLevel22.guiTexture.texture = m_texLevel[(nSelCourse + 1) / 10];
		}

		SetInitData (true);

		if (m_clsGameManager.m_eGameState == GAME_STATE.REVIEW)
		{
			// In review mode the game manager loads its data 2 s later through ReviewDataLoad,
			// which is called by name.
			Invoke ("ReviewDataLoad", 2f);
		}
	}

	private void ReviewDataLoad()
	{
		m_clsGameManager.ReviewDataLoad ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void ShowCountUI(float fContinueChk1, float fContinueChk2)
	{
		SetUIActive (GAME_STATE.COUNT);
		// m_isCountDown keeps a second call during the countdown from restarting CountUI or
		// scheduling GameRecordStart twice; recording starts 3 s in, near the last tick.
		if(m_isCountDown == false)
		{
			m_isCountDown = true;
			Invoke ("GameRecordStart", 3.0f);
			base.StopCoroutine("CountUI");
			base.StartCoroutine("CountUI");
		}
		// With false, SetInitData changes nothing.
		SetInitData (false);

		// A checkpoint distance of 0.00001 or less parks its marker off screen at x = -1000;
		// otherwise it is placed on the same 390 to 730 bar that SetPosition uses.
		if (fContinueChk1 > 0.00001f)
		{
			float fPosX = 390f + (fContinueChk1 * m_fScaleX / m_fCourseLen) * 340f;
			m_ubContinueChk1.SetPosition(new Vector2(fPosX, 30f));
		}
		else
		{
			m_ubContinueChk1.SetPosition(new Vector2(-1000, 30f));
		}

		if (fContinueChk2 > 0.00001f)
		{
			float fPosX = 390f + (fContinueChk2 * m_fScaleX / m_fCourseLen) * 340f;
			m_ubContinueChk2.SetPosition(new Vector2(fPosX, 30f));
		}
		else
		{
			m_ubContinueChk2.SetPosition(new Vector2(-1000, 30f));
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator CountUI()
	{
		// Shows three one-second ticks, each image picked by a manual touch state of m_ubCountDown
		// and animated with ScaleChange and FadeOut over 1 s with a tick sound, then the last
		// image at base scale and full alpha with another sound. About 3.3 s after starting it
		// frees the guard and starts the run.
		Vector2 v2BaseScale = new Vector2(100f, 100f);
		m_ubCountDown.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		m_ubCountDown.ScaleChange(v2BaseScale, new Vector2(1f, 1f), 1f);
		m_ubCountDown.FadeOut(1f);
		if (m_csSoundManager)		m_csSoundManager.PlaySound(Define.SOUND_TIME);
		yield return new WaitForSeconds(1f);

		m_ubCountDown.SetButtonManualState(TOUCH_STATE.TS_ON);
		m_ubCountDown.ScaleChange(v2BaseScale, new Vector2(1f, 1f), 1f);
		m_ubCountDown.FadeOut(1f);
		if (m_csSoundManager)		m_csSoundManager.PlaySound(Define.SOUND_TIME);
		yield return new WaitForSeconds(1f);

		m_ubCountDown.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		m_ubCountDown.ScaleChange(v2BaseScale, new Vector2(1f, 1f), 1f);
		m_ubCountDown.FadeOut(1f);
		if (m_csSoundManager)		m_csSoundManager.PlaySound(Define.SOUND_TIME);
		yield return new WaitForSeconds(1f);

		m_ubCountDown.SetButtonManualState(TOUCH_STATE.TS_NOUSE);
		m_ubCountDown.SetScale(v2BaseScale);
		m_ubCountDown.SetAlpha(1f);
		if (m_csSoundManager)		m_csSoundManager.PlaySound(Define.SOUND_TIME2);
		yield return new WaitForSeconds(0.3f);

		yield return new WaitForEndOfFrame ();
		m_isCountDown = false;

		// Tutorial and review restore the HUD with ReplayUISet(true) before their start call; any
		// other state starts the normal race.
		if (m_clsGameManager.m_eGameState == GAME_STATE.TUTORIAL)
		{
			ReplayUISet(true);
			m_clsGameManager.TutorialStart ();
		}
		else if (m_clsGameManager.m_eGameState == GAME_STATE.REVIEW)
		{
			ReplayUISet(true);
			m_clsGameManager.ReviewStart ();
		}
		else
		{
			m_clsGameManager.GameStart ();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetUIActive (GAME_STATE eGameState)
	{
		// Each case sets the visibility of every panel group for one game state through
		// SetActiveUI, which also switches the use status of every CUIBase inside. States without
		// a case change nothing.
		switch (eGameState)
		{
		case GAME_STATE.READY:
			SetActiveUI(m_objPlayInit, true, true);
			SetActiveUI(m_objDistance, false, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, false, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, false, true);
			SetActiveUI(m_objFinish, false, true);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objPause, false, true);
			SetActiveUI(m_objGameTip, false, true);
			SetActiveUI(m_objPointDlg, false, true);
			SetActiveUI(m_objCoinInfo, false, true);
			m_ubHandBreak.SetUseStatus (false);
			break;
		case GAME_STATE.COUNT:
			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, true, true);
			SetActiveUI(m_objPlayCount, true, true);
			SetActiveUI(m_objPlayStart, true, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, true, true);
			SetActiveUI(m_objFinish, false, true);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objPause, false, true);
			SetActiveUI(m_objGameTip, false, true);
			SetActiveUI(m_objPointDlg, false, true);
			// The coin counter stays hidden in review and tutorial runs.
			if (m_clsGameManager.m_isReview || m_clsGameManager.m_isTutorial)
			{
				SetActiveUI(m_objCoinInfo, false, true);
			}
			else
			{
				SetActiveUI(m_objCoinInfo, true, true);
			}
			// An empty coin name adds nothing and only refreshes the coin readouts and restart
			// button.
			CoinGain (String.Empty);

			m_ubFootHit.SetButtonState (TOUCH_STATE.TS_NONE);
			m_ubFootHit.SetButtonManualState (TOUCH_STATE.TS_NONE);
			m_ubHandBreak.SetUseStatus (false);

			SetBobsleighAngle(true);
			break;
		case GAME_STATE.START:
			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, true, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, true, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, true, true);
			SetActiveUI(m_objFinish, false, true);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objPointDlg, false, true);
			if (m_clsGameManager.m_isReview || m_clsGameManager.m_isTutorial)
			{
				SetActiveUI(m_objCoinInfo, false, true);
			}
			else
			{
				SetActiveUI(m_objCoinInfo, true, true);
			}

			m_ubFootHit.SetButtonState (TOUCH_STATE.TS_NONE);
			m_ubFootHit.SetButtonManualState (TOUCH_STATE.TS_NONE);

			SetBobsleighAngle(true);
			break;
		case GAME_STATE.PLAY:
			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, true, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, false, true);
			SetActiveUI(m_objPlayControl, true, true);
			SetActiveUI(m_objPlayText, true, true);
			SetActiveUI(m_objFinish, false, true);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objPointDlg, false, true);
			if (m_clsGameManager.m_isReview || m_clsGameManager.m_isTutorial)
			{
				SetActiveUI(m_objCoinInfo, false, true);
			}
			else
			{
				SetActiveUI(m_objCoinInfo, true, true);
			}
			SetAngle(0f, CONTROL_STATE.CONTROL_NONE);

			m_ubHandBreak.SetUseStatus (false);
			// The hand brake stays out of use for the first 2 s of the run, until HandBreakActive
			// is invoked by name.
			Invoke ("HandBreakActive", 2.0f);

			SetBobsleighAngle(true);
			// With a control option of 1 or more, outside review and tutorial, the phone tilt
			// gauge is shown and the arrows drop to alpha 0.25; otherwise the gauge is hidden and
			// the arrows use 0.5.
			if (m_clsGameManager.m_isReview == false && m_clsGameManager.m_isTutorial == false && CXMLManager.m_clsOptionData.m_nControl >= 1)
			{
				m_ubArrowLeft.SetAlpha (0.25f);
				m_ubArrowRight.SetAlpha (0.25f);
				m_objPhoneGyro.SetActive (true);
			}
			else
			{
				m_ubArrowLeft.SetAlpha (0.5f);
				m_ubArrowRight.SetAlpha (0.5f);
				m_objPhoneGyro.SetActive (false);
			}
			break;
		case GAME_STATE.FINISH:
			// The crash flashes are stopped so no overlay keeps blinking over the results; their
			// flags stay set until Clear.
			base.StopCoroutine("CrashTopOn");
			base.StopCoroutine("CrashLeftOn");
			base.StopCoroutine("CrashRightOn");

			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, false, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, false, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, false, true);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objFinish, true, true);
			SetActiveUI(m_objPause, false, true);
			SetActiveUI(m_objGameTip, false, true);
			SetActiveUI(m_objPointDlg, false, true);
			SetActiveUI(m_objCoinInfo, false, true);

			// Texts and ranking rows return to full alpha, undoing the 0.1 dimming of the dialog
			// states.
			for (int i = 0; i < m_stTextList.Length; ++i)
			{
				if (Define.IsActive(m_objTextList[i]))
				{
					m_stTextList[i].SetAlpha(1f);
				}
			}
			foreach (GameObject objRank in m_oaRankData)
			{
				if (Define.IsActive(objRank))
				{
					SpriteText[] stRankList	= objRank.GetComponentsInChildren<SpriteText> (true);
					foreach (SpriteText stRank in stRankList)
					{
						stRank.SetAlpha (1f);
					}
				}
			}

			// The restart button is re-enabled after a 1 s delay, which keeps a tap carried over
			// from the race from restarting at once. PointValue cancels it when the coins are short.
			m_ubRestartBtn.SetUseStatus (false);
			// Invoke calls RestartBtnActive by name; CancelInvoke in PointValue depends on that
			// same string.
			Invoke ("RestartBtnActive", 1.0f);
			break;
		case GAME_STATE.REGDLG:
			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, false, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, false, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, false, true);
			// The finish panel stays visible but its buttons go out of use, since the last
			// argument false skips deactivation; all other texts dim to 0.1 and only the dialog's
			// texts 16 to 19 stay at full alpha.
			SetActiveUI(m_objFinish, false, false);
			SetActiveUI(m_objRegDlg, true, true);
			SetActiveUI(m_objPointDlg, false, true);
			SetActiveUI(m_objCoinInfo, false, true);
			for (int i = 0; i < m_stTextList.Length; ++i)
			{
				if (Define.IsActive(m_objTextList[i]))
				{
					m_stTextList[i].SetAlpha(0.1f);
				}
			}
			foreach (GameObject objRank in m_oaRankData)
			{
				if (Define.IsActive(objRank))
				{
					SpriteText[] stRankList	= objRank.GetComponentsInChildren<SpriteText> (true);
					foreach (SpriteText stRank in stRankList)
					{
						stRank.SetAlpha (0.1f);
					}
				}
			}
			m_stTextList[16].SetAlpha(1f);
			m_stTextList[17].SetAlpha(1f);
			m_stTextList[18].SetAlpha(1f);
			m_stTextList[19].SetAlpha(1f);
			break;
		case GAME_STATE.POINTINFO:
			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, false, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, false, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, false, true);
			// Same layering for the point dialog, where only its text 38 stays at full alpha.
			SetActiveUI(m_objFinish, false, false);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objPointDlg, true, true);
			SetActiveUI(m_objCoinInfo, false, true);
			for (int i = 0; i < m_stTextList.Length; ++i)
			{
				if (Define.IsActive(m_objTextList[i]))
				{
					m_stTextList[i].SetAlpha(0.1f);
				}
			}
			foreach (GameObject objRank in m_oaRankData)
			{
				if (Define.IsActive(objRank))
				{
					SpriteText[] stRankList	= objRank.GetComponentsInChildren<SpriteText> (true);
					foreach (SpriteText stRank in stRankList)
					{
						stRank.SetAlpha (0.1f);
					}
				}
			}
			m_stTextList[38].SetAlpha(1f);
			break;
		case GAME_STATE.REPLAY:		
			base.StopCoroutine("CrashTopOn");
			base.StopCoroutine("CrashLeftOn");
			base.StopCoroutine("CrashRightOn");

			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, true, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, true, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, true, true);
			SetActiveUI(m_objFinish, false, true);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objPointDlg, false, true);
			SetActiveUI(m_objCoinInfo, false, true);
			// ReplayUISet(false) hides the time, speed and angle readouts and the front sled view
			// for the replay.
			ReplayUISet (false);
			break;
		case GAME_STATE.TUTORIAL:
			SetActiveUI(m_objPlayInit, false, true);
			SetActiveUI(m_objDistance, false, true);
			SetActiveUI(m_objPlayCount, false, true);
			SetActiveUI(m_objPlayStart, false, true);
			SetActiveUI(m_objPlayControl, false, true);
			SetActiveUI(m_objPlayText, false, true);
			SetActiveUI(m_objFinish, false, true);
			SetActiveUI(m_objRegDlg, false, true);
			SetActiveUI(m_objPointDlg, false, true);
			SetActiveUI(m_objCoinInfo, false, true);
			break;
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void SetActiveUI(GameObject objActiveUI, bool isActive, bool isActiveRecursive)
	{
		// Inactive children are included, so buttons in a hidden panel also get the new use
		// status. With isActiveRecursive false only the use status changes and objects keep their
		// visibility.
		CUIBase[] ubArr	= objActiveUI.GetComponentsInChildren<CUIBase> (true);
		foreach (CUIBase ub in ubArr)
		{
			ub.SetUseStatus(isActive);
		}
		if (isActiveRecursive)
		{
			Define.SetActiveRecursively (objActiveUI, isActive);
			// Dialog labels are filled each time a dialog panel is shown, matched by the panel's
			// object name.
			if (objActiveUI.name.Contains ("UIRegDlg") && isActive)
			{
				m_stTextList[16].SetText (Define.STRING_CANCLE, Color.black);
				m_stTextList[17].SetText (Define.STRING_OK, Color.black);
				m_stTextList[18].SetText (Define.STRING_RANKEXP1, Color.white);
				m_stTextList[19].SetText (Define.STRING_RANKEXP2, Color.white);
			}
			else if (objActiveUI.name.Contains ("UIPointDlg") && isActive)
			{
				m_stTextList[38].SetText (Define.STRING_OK, Color.black);
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetCourseDistance (int nCourse, float fCourseLen, float fScaleX)
	{
		// m_fCourseLen stores the length already multiplied by the scale, and the position
		// formulas scale the moved distance the same way, so they reduce to moved / length. A
		// course must be set before position updates, since a zero length makes the division
		// infinite or NaN.
		m_fScaleX = fScaleX;
		m_fCourseLen = fCourseLen * m_fScaleX;
		m_nSelCourse = nCourse;
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetPosition(float fMoveLen)
	{
		// Maps distance to an x on the progress bar from 390 at the start to 730 at the finish.
		// Example: 600 of a 1200 course gives 390 + 0.5 × 340 = 560; distances beyond the length
		// go past 730.
		float fPosX = 390f + (fMoveLen * m_fScaleX / m_fCourseLen) * 340f;
		m_ubBobPosition.SetPosition(new Vector2(fPosX, 30f));
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetShadowPosition(float fMoveLen)
	{	
		// A positive distance shows the ghost marker and zero or less hides it. The image is
		// assigned to the marker's nouse slot with its use status off, the same pairing used for
		// flags, devices and bob icons throughout this class.
		if (fMoveLen > 0)
		{
			if (!Define.IsActive(m_objShadowPos)) 
			{
				m_objShadowPos.SetActive(true);
				if (CXMLManager.m_nRacingID >= 0 && CXMLManager.m_nRacingID <= 4)
				{
					m_ubShadowPosition.SetTexture (TEXTURE_STATE.nouse, m_texShadowPos [CXMLManager.m_nRacingID]);
				}
				m_ubShadowPosition.SetUseStatus (false);
			}
		
			float fPosX = 390f + (fMoveLen * m_fScaleX / m_fCourseLen) * 340f;
			m_ubShadowPosition.SetPosition (new Vector2 (fPosX, 30f));
		}
		else
		{
			if(Define.IsActive(m_objShadowPos))
			{
				m_objShadowPos.SetActive (false);
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetFinishStop()
	{
		m_ubCourseFail.SetButtonManualState (TOUCH_STATE.TS_DOWN);
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetButtonNoUse(byte bBtnKind)
	{
		// Only kind 1 is handled: the replay button is usable only when the game manager reports
		// the course finished; other kinds change nothing.
		if (bBtnKind == 1)
		{
			if (m_clsGameManager.IsCourseFinish ())
			{
				m_ubReplayBtn.SetUseStatus (true);
			}
			else
			{
				m_ubReplayBtn.SetUseStatus (false);
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetInitData(bool isActive)
	{
		// With isActive false nothing happens. Three preview layouts exist: review mode shows the
		// preview image on background 2, a world top record above zero selects background 0, and
		// no world record selects background 1.
		if (isActive)
		{
			CCourseRankData clsLocalRank = CXMLManager.GetCourseRankData(m_nSelCourse, 0);
			CServerRank clsWorldRank = m_clsDataManager.GetServerTopData (m_nSelCourse);

			Define.Log ("SetInitData = " + clsWorldRank.ToString ());

			byte bLocalDisplay = 0;
			if (m_clsGameManager.m_isReview)
			{
				bLocalDisplay = 2;
				m_ubInitBack.SetTextureDisplay (TOUCH_STATE.TS_TEX2);
			}
			else if (clsWorldRank.m_dwRecord > 0) 
			{
				m_ubInitBack.SetTextureDisplay (TOUCH_STATE.TS_TEX0);
				bLocalDisplay = 0;
			} 
			else 
			{
				m_ubInitBack.SetTextureDisplay (TOUCH_STATE.TS_TEX1);
				bLocalDisplay = 1;
			}

			if (bLocalDisplay == 2)
			{
				Define.SetActiveRecursively(m_objLocalEmpty, false);
				m_objLocalEmpty.GetComponent<CUIBase> ().SetUseStatus (false);
				Define.SetActiveRecursively (m_objLocal, false);
				m_objInitPreview.SetActive (true);
				Define.SetActiveRecursively (m_objWorld, false);
				Define.SetActiveRecursively (m_objWorldEmpty, false);
			}
			else
			{
				m_objInitPreview.SetActive (false);

				// A local record of zero hides the local row and shows its empty placeholder.
				// Records are in milliseconds, so 65432 is formatted from 65.432 s.
				if (clsLocalRank.m_nRecord > 0)
				{	
					Define.SetActiveRecursively (m_objLocal, true);
					Define.SetActiveRecursively (m_objLocalEmpty, false);
					m_stTextList [0].SetText (clsLocalRank.m_szName, Color.black);
					m_stTextList [1].SetText (Define.ParseTimeToString (clsLocalRank.m_nRecord / 1000f, true), Color.black);

					// Child elements are matched by name substring, and the first matching check
					// wins, so a name containing both "Star" and "Device" gets only the star
					// display.
					CUIBase[] ubLocalArr = m_objLocal.GetComponentsInChildren<CUIBase> (true);
					foreach (CUIBase ubLocal in ubLocalArr)
					{
						if (ubLocal.name.Contains ("Star"))
						{
							SetStarDisplay (ubLocal, clsLocalRank.m_nGainStar);
						}
						else if (ubLocal.name.Contains ("Device"))
						{
							ubLocal.SetUseStatus (false);
							ubLocal.SetTexture (TEXTURE_STATE.nouse, m_texDevice [CXMLManager.m_bMyDevice]);
						}
						else if (ubLocal.name.Contains ("Flag"))
						{
							ubLocal.SetUseStatus (false);
							ubLocal.SetTexture (TEXTURE_STATE.nouse, m_clsDataManager.GetNationFlag (AndroidManager.GetNationCode ()));
						}
						else if (ubLocal.name.Contains ("BobKind"))
						{
							ubLocal.SetUseStatus (false);
							ubLocal.SetTexture (TEXTURE_STATE.nouse, m_texBobImage [clsLocalRank.m_bBobKind]);
						}
					}
				}
				else
				{
					Define.SetActiveRecursively(m_objLocal, false);
					Define.SetActiveRecursively(m_objLocalEmpty, true);
				}

				// Without a world record the course's standard time appears in text 32; with one,
				// text 32 is cleared and the holder's name, time, stars, device, flag and bob are
				// shown.
				if (clsWorldRank.m_dwRecord == 0)
				{
					Define.SetActiveRecursively (m_objWorld, false);
					Define.SetActiveRecursively (m_objWorldEmpty, true);
					string strTimeStandard = Define.ParseTimeToString(Define.Standard_Record[m_nSelCourse] / 1000f, true);
					m_stTextList[32].SetText(strTimeStandard);
				}
				else
				{
					m_stTextList[32].SetText(String.Empty);
					Define.SetActiveRecursively (m_objWorld, true);
					Define.SetActiveRecursively (m_objWorldEmpty, false);
					m_stTextList [4].SetText (clsWorldRank.m_szRegName, Color.black);
					m_stTextList [5].SetText (Define.ParseTimeToString (clsWorldRank.m_dwRecord / 1000f, true), Color.black);

					CUIBase[] ubWorldArr = m_objWorld.GetComponentsInChildren<CUIBase> (true);
					foreach (CUIBase ubWorld in ubWorldArr)
					{
						if (ubWorld.name.Contains ("Star"))
						{
							SetStarDisplay (ubWorld, clsWorldRank.m_dwStarGain);
						}
						else if (ubWorld.name.Contains ("Device"))
						{
							ubWorld.SetUseStatus (false);
							ubWorld.SetTexture (TEXTURE_STATE.nouse, m_texDevice [clsWorldRank.m_bDeviceKind]);
						}
						else if (ubWorld.name.Contains ("Flag"))
						{
							ubWorld.SetUseStatus (false);
							ubWorld.SetTexture (TEXTURE_STATE.nouse, m_clsDataManager.GetNationFlag (clsWorldRank.m_dwNationCode));
						}
						else if (ubWorld.name.Contains ("BobKind"))
						{
							ubWorld.SetUseStatus (false);
							ubWorld.SetTexture (TEXTURE_STATE.nouse, m_texBobImage [clsWorldRank.m_bBobKind]);
						}
					}
				}
			}

			// Length, grade and point info for the course are written in all three layouts.
			m_stTextList [2].SetText (Define.BobInfo_Length [m_nSelCourse]);
			m_stTextList [3].SetText (Define.BobInfo_Grade [m_nSelCourse]);
			m_stTextList [12].SetText (Define.BobInfo_Point [m_nSelCourse]);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void SetStarDisplay(CUIBase ubStarBase, int nGainStar)
	{
		// Stars map to manual states: 0 TS_NORMAL, 1 TS_ON, 2 TS_DOWN, 3 TS_NOUSE; any other
		// count, such as 5 or -1, shows TS_ACTIVE.
		TOUCH_STATE eTouchState = TOUCH_STATE.TS_ACTIVE;
		switch (nGainStar)
		{
		case 0:
			eTouchState = TOUCH_STATE.TS_NORMAL;
			break;
		case 1:
			eTouchState = TOUCH_STATE.TS_ON;
			break;
		case 2:
			eTouchState = TOUCH_STATE.TS_DOWN;
			break;
		case 3:
			eTouchState = TOUCH_STATE.TS_NOUSE;
			break;
		default:
			break;
		}
		ubStarBase.SetButtonManualState (eTouchState);
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetFinishData(bool isSuccess, int nRecord, string strRecord, string strMaxSpeed, int nGainStar)
	{
		// The background index combines outcome and network: success online 0, success offline 1,
		// failure online 2, failure offline 3. PointValue shows the gained points only for index
		// 0.
		m_bBackIndex = 0;

		if (isSuccess)
		{
			if (NetManager._IsNetworkOK ())
			{
				m_ubResultBack.SetTextureDisplay (TOUCH_STATE.TS_TEX0);
				m_bBackIndex = 0;
			}
			else
			{
				m_ubResultBack.SetTextureDisplay (TOUCH_STATE.TS_TEX1);
				m_bBackIndex = 1;
			}
		}
		else
		{
			if (NetManager._IsNetworkOK ())
			{
				m_ubResultBack.SetTextureDisplay (TOUCH_STATE.TS_TEX2);
				m_bBackIndex = 2;
			}
			else
			{
				m_ubResultBack.SetTextureDisplay (TOUCH_STATE.TS_TEX3);
				m_bBackIndex = 3;
			}
		}

		if(isSuccess == false)
		{			
			// A failed run earns no points, and the register button, standard-time text and gain
			// text are cleared.
			m_clsGameManager.m_nGainPoint = 0;

			Define.SetActiveRecursively (m_objResultSuccess, false);
			Define.SetActiveRecursively (m_objResultFail, true);
			m_ubRegButton.SetUseStatus(false);
			m_stTextList [13].SetText (String.Empty);
			m_stTextList [14].SetText (String.Empty);
		}
		else
		{			
			Define.SetActiveRecursively (m_objResultSuccess, true);
			Define.SetActiveRecursively (m_objResultFail, false);
			
			int nRank = CXMLManager.GetRank (m_nSelCourse, nRecord);

			// Registration is offered once per result; RankRegOK sets the flag that keeps the
			// button off.
			if (m_isRankRegOK == false)
			{
				m_ubRegButton.SetUseStatus (true);
			}
			else
			{
				m_ubRegButton.SetUseStatus(false);
			}

			m_stTextList [6].SetText (strRecord, Color.yellow);
			m_stTextList [7].SetText (strMaxSpeed, Color.red);
			m_stTextList [8].SetText (nRank.ToString ());
			if (m_bBackIndex == 0)
			{
				m_stTextList [9].SetText ((m_clsDataManager.m_clsMyRank.m_dwNationRank == 0) ? "----" : m_clsDataManager.m_clsMyRank.m_dwNationRank.ToString ());
				m_stTextList [10].SetText ((m_clsDataManager.m_clsMyRank.m_dwWorldRank == 0) ? "----" : m_clsDataManager.m_clsMyRank.m_dwWorldRank.ToString ());

				// A bonus is added only when the run tops the local list and the server has a
				// world rank: ranks 1 to 10 use their own entry (rank 7 uses index 6), 11 to 20
				// index 10, 21 to 30 index 11, 31 to 40 index 12, and higher ranks index 13. It
				// adds to points already gained.
				if (nRank == 1 && m_clsDataManager.m_clsMyRank.m_dwWorldRank > 0)
				{
					int nWorldRank = (int)m_clsDataManager.m_clsMyRank.m_dwWorldRank;
					if (nWorldRank < 11)
					{
						m_clsGameManager.m_nGainPoint += Define.Rank_Point [nWorldRank - 1];
					}
					else if (nWorldRank >= 11 && nWorldRank < 21)
					{
						m_clsGameManager.m_nGainPoint += Define.Rank_Point [10];
					}
					else if (nWorldRank >= 21 && nWorldRank < 31)
					{
						m_clsGameManager.m_nGainPoint += Define.Rank_Point [11];
					}
					else if (nWorldRank >= 31 && nWorldRank < 41)
					{
						m_clsGameManager.m_nGainPoint += Define.Rank_Point [12];
					}
					else
					{
						m_clsGameManager.m_nGainPoint += Define.Rank_Point [13];
					}
				}

				m_stTextList [13].SetText (String.Empty);
				m_ubLocalRankBtn.SetUseStatus(true);
				m_ubWorldRankBtn.SetUseStatus(true);
			}
			else if (m_bBackIndex == 1)
			{
				string strTimeStandard = Define.ParseTimeToString(Define.Standard_Record[m_nSelCourse] / 1000f, true);
				m_stTextList [13].SetText (strTimeStandard);
				m_ubLocalRankBtn.SetUseStatus(false);
				m_ubWorldRankBtn.SetUseStatus(false);
				m_stTextList [9].SetText (String.Empty);
				m_stTextList [10].SetText (String.Empty);
				m_stTextList [14].SetText (String.Empty);
			}

			CUIBase[] ubResultArr = m_objResultSuccess.GetComponentsInChildren<CUIBase>(true);
			foreach(CUIBase ubResult in ubResultArr)
			{
				if(ubResult.name.Contains("Flag"))
				{
					uint unCode = AndroidManager.GetNationCode ();
					Texture2D texFlag = m_clsDataManager.GetNationFlag(unCode);
					ubResult.SetUseStatus(false);
					ubResult.SetTexture(TEXTURE_STATE.nouse, texFlag);
				}
				else if(ubResult.name.Contains("BobKind"))
				{
					// Bob kind 5 or above falls back to image 0 and device 2 or above to device 0,
					// keeping the texture indexes in range.
					int nBobKind = CXMLManager.m_nBobSelect;
					if(nBobKind >= 5) nBobKind = 0;
					ubResult.SetUseStatus(false);
					ubResult.SetTexture(TEXTURE_STATE.nouse, m_texBobImage[nBobKind]);
				}
				else if(ubResult.name.Contains("Device"))
				{
					byte bMyDevice = CXMLManager.m_bMyDevice;

					if (bMyDevice >= 2)
						bMyDevice = 0;
					
					ubResult.SetUseStatus(false);
					ubResult.SetTexture(TEXTURE_STATE.nouse, m_texDevice[bMyDevice]);
				}
				else if(ubResult.name.Contains("ResultStar"))
				{
					SetStarDisplay(ubResult, nGainStar);
				}
			}
		}

		// The bob filter resets to 5 and the table opens on the local ranking; PointValue then
		// updates coins and the restart button.
		m_bBobSelect = 5;

		LocalRankBtn();
		PointValue ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void DisplayRankData()
	{
		// DisplayRankData is the only place that clears the server wait flag and hides the loading
		// indicator.
		m_isWaitServerData = false;
		m_ubRankLoading.SetUseStatus (false);

		int nArrCount = 0;
		int nIndex = 0;
		ArrayList aRank = null;
		// The local list is fetched once from CXMLManager for the current bob filter; server rows
		// are fetched one index at a time inside the loop.
		if (m_bRankKind == 0)
		{
			aRank = CXMLManager.GetCourseRankGroup (m_nSelCourse, m_bBobSelect);
		}
		// A page holds eight rows: page p covers list indexes 8p to 8p + 7, written into slots 0
		// to 7. Page 2 shows ranks 17 to 24.
		for (int i = (m_nDisplayPage * 8); i < (8 + (m_nDisplayPage * 8)); ++i)
		{			
			string strIndex = String.Empty;
			string strName = String.Empty;
			int nRecord = 0;
			byte bDevice = CXMLManager.m_bMyDevice;
			int nBobKind = 0;
			Texture2D texFlag = null;

			nIndex = i + 1;
			switch (m_bRankKind)
			{
			case 0:
				// Local rows use the player's own device and nation flag; server rows take both
				// from each record.
				if (aRank != null && i < aRank.Count)
				{
					CCourseRankData clsTopRank = (CCourseRankData)aRank[i];

					strIndex = (i + 1).ToString ();
					strName = clsTopRank.m_szName;
					nRecord = clsTopRank.m_nRecord;

					nBobKind = clsTopRank.m_bBobKind;
					bDevice = CXMLManager.m_bMyDevice;
					uint unCode = AndroidManager.GetNationCode();
					texFlag = m_clsDataManager.GetNationFlag(unCode);
				}
				break;
			case 1:
			case 2:
				CServerRank clsWorldRank = m_clsDataManager.GetServerRank (m_bRankKind, m_nSelCourse, i);

				strIndex = (i + 1).ToString ();
				strName = clsWorldRank.m_szRegName;
				nRecord = clsWorldRank.m_dwRecord;

				nBobKind = clsWorldRank.m_bBobKind;
				bDevice = clsWorldRank.m_bDeviceKind;
				texFlag = m_clsDataManager.GetNationFlag (clsWorldRank.m_dwNationCode);
				break;
			}

			GameObject objRank = m_oaRankData [nArrCount++];
			
			// Rows with a record of zero are hidden, so a short list leaves the lower slots empty.
			if(nRecord > 0)
			{
				Define.SetActiveRecursively (objRank, true);
				SpriteText[] stRankList = objRank.GetComponentsInChildren<SpriteText>(true);
				foreach(SpriteText stRank in stRankList)
				{
					if(stRank.name.Contains("Rank"))
					{
						stRank.SetText(strIndex);
					}
					else if(stRank.name.Contains("Name"))
					{
						stRank.SetText(strName);
					}
					else if(stRank.name.Contains("Result"))
					{
						string strResult = Define.ParseTimeToString(nRecord / 1000f, true);
						stRank.SetText(strResult);
					}
				}

				CUIBase[] ubRankList = objRank.GetComponentsInChildren<CUIBase>(true);
				foreach(CUIBase ubRank in ubRankList)
				{
					if(ubRank.name.Contains("Flag"))
					{
						ubRank.SetUseStatus(false);
						ubRank.SetTexture(TEXTURE_STATE.nouse, texFlag);
					}
					else if(ubRank.name.Contains("BobKind") && nBobKind < 5)
					{
						ubRank.SetUseStatus(false);
						ubRank.SetTexture(TEXTURE_STATE.nouse, m_texBobIcon[nBobKind]);
					}
					else if(ubRank.name.Contains("Device") && bDevice < 2)
					{
						ubRank.SetUseStatus(false);
						ubRank.SetTexture(TEXTURE_STATE.nouse, m_texDevice[bDevice]);
					}
				}
			}
			else
			{
				Define.SetActiveRecursively(objRank, false);
			}
		}

		// The up button is out of use on the first page.
		if (m_nDisplayPage == 0)
		{
			m_ubRankUpBtn.SetUseStatus(false);
		}
		else
		{
			m_ubRankUpBtn.SetUseStatus(true);
		}

		// After the loop nIndex is 8p + 8, the first index of the next page. Example: page 0 of a
		// nine-entry local list gives 8 < 9, so the down button is enabled; for server lists the
		// entry at that index is fetched and a record above zero enables it.
		bool isNext = false;
		if (m_bRankKind == 0)
		{
			Define.Log("Local Rank = " + nIndex + " Count = " + aRank.Count);
			if(aRank != null && nIndex < aRank.Count) isNext = true;
		}
		else
		{
			CServerRank clsServerRank = m_clsDataManager.GetServerRank(m_bRankKind, m_nSelCourse, nIndex);
			if(clsServerRank.m_dwRecord > 0)
			{
				isNext = true;
			}
		}

		if(isNext == true)
		{
			m_ubRankDownBtn.SetUseStatus(true);
		}
		else
		{
			m_ubRankDownBtn.SetUseStatus(false);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void LocalRankBtn()
	{
		// Resets the filter to slot 5 and highlights only that slot. Local data is already on the
		// device, so the table is filled right after the loading indicator appears.
		m_bBobSelect = 5;

		for(byte i=0; i<6; ++i)
		{
			if(m_bBobSelect == i)
			{
				m_ubRankKind[i].SetButtonManualState(TOUCH_STATE.TS_DOWN);
			}
			else
			{
				m_ubRankKind[i].SetButtonManualState(TOUCH_STATE.TS_NONE);
			}
		}
		m_bRankKind = 0;
		m_nDisplayPage = 0;
		SetRankBtn();
		m_ubRankLoading.SetUseStatus(true);
		m_ubRankLoading.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		DisplayRankData();
	}

	//////////////////////////////////////////////////////////////////////////
	private void ServerRankBtn()
	{
		// Ignored while a server view is open or a request is pending, so repeated taps send no
		// duplicate request. It always opens the kind 2 list with the filter reset to 5.
		if (m_bRankKind == 1 || m_bRankKind == 2 || m_isWaitServerData) return;

		m_bBobSelect = 5;

		for (byte i = 0; i < 6; ++i) 
		{
			if (m_bBobSelect == i) 
			{
				m_ubRankKind [i].SetButtonManualState (TOUCH_STATE.TS_DOWN);
			} 
			else 
			{
				m_ubRankKind [i].SetButtonManualState (TOUCH_STATE.TS_NONE);
			}
		}

		WorldRank ();
	}

	//////////////////////////////////////////////////////////////////////////
	private void NationRank()
	{
		// The kind 1 request sends the bob filter as its third argument, while WorldRank sends the
		// player's nation code. Both set m_isWaitServerData, which blocks filter and server-tab
		// taps until DisplayRankData runs.
		m_bRankKind = 1;
		m_nDisplayPage = 0;
		SetRankBtn();
		m_ubRankLoading.SetUseStatus(true);
		m_ubRankLoading.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		m_isWaitServerData = true;
		NetManager._RankListReq (1, m_nSelCourse, m_bBobSelect);
	}

	//////////////////////////////////////////////////////////////////////////
	private void WorldRank()
	{
		m_bRankKind = 2;
		m_nDisplayPage = 0;
		SetRankBtn();
		m_ubRankLoading.SetUseStatus(true);
		m_ubRankLoading.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		m_isWaitServerData = true;
		NetManager._RankListReq (2, m_nSelCourse, CXMLManager.GetNationCode());
	}

	//////////////////////////////////////////////////////////////////////////
	private void BobKindSelect(object Value)
	{
		// The kind is the first character of the value's text, so "3" gives 3; a non-digit makes
		// Convert.ToByte throw FormatException. Selecting the current kind, or any kind during a
		// pending request, does nothing.
		byte bSelect = Convert.ToByte (Value.ToString ().Substring (0, 1));
		if(m_bBobSelect == bSelect || m_isWaitServerData) return;
		
		Define.Log ("BobKindSelect Select = " + bSelect + " Old = " + m_bBobSelect);
		m_bBobSelect = bSelect;

		for(byte i=0; i<6; ++i)
		{
			if(m_bBobSelect == i)
			{
				m_ubRankKind[i].SetButtonManualState(TOUCH_STATE.TS_DOWN);
			}
			else
			{
				m_ubRankKind[i].SetButtonManualState(TOUCH_STATE.TS_NONE);
			}
		}

		// In the local view the table is redrawn at once; in a server view filter 5 reloads the
		// kind 2 list and any other filter requests the kind 1 list.
		if(m_bRankKind == 0)
		{
			DisplayRankData();
		}
		else
		{			
			if(m_bBobSelect == 5)
			{
				WorldRank();
			}
			else
			{
				NationRank();
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	private void RankUpBtn()
	{
		// Paging up stops at page 0.
		m_nDisplayPage--;

		if (m_nDisplayPage < 0)
		{
			m_nDisplayPage = 0;
		}

		DisplayRankData();
	}

	//////////////////////////////////////////////////////////////////////////
	private void RankDownBtn()
	{
		// Paging down stops at page 4, so at most five pages, list indexes 0 to 39, can be shown.
		m_nDisplayPage++;
		
		if (m_nDisplayPage > 4)
		{
			m_nDisplayPage = 4;
		}
		
		DisplayRankData();
	}

	//////////////////////////////////////////////////////////////////////////
	private void SetRankBtn()
	{
		// Highlights the local tab for kind 0 and the server tab for kinds 1 and 2; kind 3 leaves
		// both as they are. Offline, both tabs go out of use.
		switch (m_bRankKind)
		{
		case 0:
			m_ubLocalRankBtn.SetButtonManualState(TOUCH_STATE.TS_DOWN);
			m_ubWorldRankBtn.SetButtonManualState(TOUCH_STATE.TS_NONE);
			break;
		case 1:
		case 2:
			m_ubLocalRankBtn.SetButtonManualState(TOUCH_STATE.TS_NONE);
			m_ubWorldRankBtn.SetButtonManualState(TOUCH_STATE.TS_DOWN);
			break;
		}

		if (NetManager._IsNetworkOK () == false)
		{
			m_ubLocalRankBtn.SetUseStatus(false);
			m_ubWorldRankBtn.SetUseStatus(false);
		} 
		else
		{
			m_ubLocalRankBtn.SetUseStatus(true);
			m_ubWorldRankBtn.SetUseStatus(true);
		}

		// The first five row slots are hidden before new data fills the table.
		for (int i = 0; i < 5; ++i) 
		{
			Define.SetActiveRecursively (m_oaRankData [i], false);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void RankRegDialog()
	{
		// Prefills the name field with the last name entered, or "User" when none was stored.
		string strName = CXMLManager.m_clsOptionData.m_szLastInputName;
		if(strName.Length == 0)
		{
			m_szInputName = "User";
		}
		else
		{
			m_szInputName = strName;
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void RankRegOK()
	{
		// The flag is set before PointValue so the gain shows as 0, and the gain is added to the
		// coins before it is zeroed; reversing these steps would lose the points or show them
		// twice.
		m_isRankRegOK = true;
		m_clsGameManager.RankReg (true, m_szInputName);
		SetUIActive (GAME_STATE.FINISH);
		CXMLManager.SetCoin (m_clsGameManager.m_nGainPoint);
		PointValue();
		m_clsGameManager.m_nGainPoint = 0;
		m_ubRegButton.SetUseStatus(false);
		SetButtonNoUse(1);

		// The current view kind is saved and m_bRankKind set to 3, which no view case matches,
		// while the saved view is reopened; each reopen call sets the kind again.
		byte bRankKind = m_bRankKind;
		m_bRankKind = 3;
		if (bRankKind == 0)
		{
			LocalRankBtn();
		}
		else if (bRankKind == 1)
		{
			NationRank();
		}
		else
		{
			WorldRank();
		}

		// SetUIActive(FINISH) does not choose between result panels, so the success panel is shown
		// again explicitly.
		Define.SetActiveRecursively (m_objResultSuccess, true);
		Define.SetActiveRecursively (m_objResultFail, false);
	}

	//////////////////////////////////////////////////////////////////////////
	private void RankRegCancle()
	{
		// Sends a cancelled registration with an empty name, returns to the finish screen and
		// redraws the current table; no points are added.
		m_clsGameManager.RankReg (false, String.Empty);
		SetUIActive (GAME_STATE.FINISH);
		Define.SetActiveRecursively (m_objResultSuccess, true);
		Define.SetActiveRecursively (m_objResultFail, false);
		DisplayRankData();
		SetButtonNoUse(1);
	}

	//////////////////////////////////////////////////////////////////////////
	public void TriggerEnter(string strColliderName)
	{
		// Repeat triggers of the same collider are ignored until a different sign is hit. The part
		// after the first dot, or the whole name, holds two two-digit sign numbers:
		// "RoadSign.0712" gives 7 on the left and 12 on the right. Numbers outside 0 to 19 show
		// sign 0.
		if (m_strSignName != strColliderName)
		{
			if(strColliderName.Contains ("RoadSign"))
			{
				m_strSignName = strColliderName;
				string[] strGetSignName = m_strSignName.Split ('.');
				string strName = String.Empty;
				if(strGetSignName.Length == 1)
				{
					strName = strGetSignName[0];
				}
				else
				{
					strName = strGetSignName[1];
				}

				int nLeft = 0;
				int nRight = 0;
				nLeft = Convert.ToInt32 (strName.Substring (0, 2));
				nRight = Convert.ToInt32 (strName.Substring (2, 2));
				m_ubRoadSign1.SetNormalTexture ((nLeft >= 0 && nLeft < 20) ? m_texRoadSign [nLeft] : m_texRoadSign [0]);
				m_ubRoadSign2.SetNormalTexture ((nRight >= 0 && nRight < 20) ? m_texRoadSign [nRight] : m_texRoadSign [0]);

				Define.SetActiveRecursively(m_objRoadSign1, true);
				Define.SetActiveRecursively(m_objRoadSign2, true);

				base.StopCoroutine("RoadSignDisplay");
				base.StartCoroutine("RoadSignDisplay");
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator RoadSignDisplay()
	{
		// Blinks both signs between TS_NORMAL and TS_DOWN in five 0.3 s steps and hides them about
		// 1.5 s after the trigger; callers stop a running blink before restarting it.
		m_ubRoadSign1.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		m_ubRoadSign2.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds(0.3f);

		m_ubRoadSign1.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		m_ubRoadSign2.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds(0.3f);

		m_ubRoadSign1.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		m_ubRoadSign2.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds(0.3f);

		m_ubRoadSign1.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		m_ubRoadSign2.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds(0.3f);

		m_ubRoadSign1.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		m_ubRoadSign2.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds(0.3f);

		Define.SetActiveRecursively(m_objRoadSign1, false);
		Define.SetActiveRecursively(m_objRoadSign2, false);

		yield return new WaitForEndOfFrame ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void DisplayExitDlg()
	{
		// Shows the exit question with cancel and OK labels in texts 20 to 22.
		Define.SetActiveRecursively(m_objExitDlg, true);
		m_stTextList[20].SetText(Define.STRING_EXITQUESTION, Color.white);
		m_stTextList[21].SetText(Define.STRING_CANCLE, Color.black);
		m_stTextList[22].SetText(Define.STRING_OK, Color.black);
	}

	//////////////////////////////////////////////////////////////////////////
	public void DisplayPreviewExitDlg()
	{
		Define.SetActiveRecursively(m_objExitDlg, true);
		m_stTextList[20].SetText(Define.STRING_EXITQUESTION, Color.white);
		m_stTextList[21].SetText(Define.STRING_CANCLE, Color.black);
		m_stTextList[22].SetText(Define.STRING_OK, Color.black);
	}

	//////////////////////////////////////////////////////////////////////////
	private void ClearExitDlg()
	{
		// Hides the dialog here and, when a MainManager object exists, has it clear its own exit
		// dialog as well.
		Define.SetActiveRecursively(m_objExitDlg, false);
		if (GameObject.Find ("MainManager"))
		{
			GameObject.Find("MainManager").GetComponent<MainManager>().ClearExitDlg ();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void ExitOK ()
	{
		ClearExitDlg();
		Application.Quit();
	}

	//////////////////////////////////////////////////////////////////////////
	public void ChangeCameraMode()
	{
		// Toggles the mode, tells the game manager, and saves option 5 as 0 for real mode and 1
		// otherwise.
		m_isRealMode = !m_isRealMode;
		if (m_clsGameManager)
		{
			m_clsGameManager.ChangeCameraMode (m_isRealMode);
		}
		CXMLManager.SetOptionData (5, (m_isRealMode) ? 0 : 1);
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetDefaultCameraMode(CAMERA_MODE camMode)
	{
		// Only sets the flag; nothing is saved and the game manager is not told.
		m_isRealMode = ((camMode == CAMERA_MODE.CAMERAMODE_REAL) ? true : false);
	}

	//////////////////////////////////////////////////////////////////////////
	public bool IsCameraMode()
	{
		return m_isRealMode;
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetTextInit()
	{
		m_stTextList [23].SetColor (Color.black);	//속도
		m_stTextList [24].SetColor (Color.black);	//순위 기준 시간
		m_stTextList [29].SetColor (Color.black);	//현재 기록 차이
		m_stTextList [36].SetColor (Color.black);	//각도
		m_stTextList [37].SetColor (Color.black);	//각도
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetSpeedText(float fSpeed)
	{
		// Speed below 80 is black, 80 up to below 120 blue, and 120 or more red; 95 shows blue and
		// exactly 120 red.
		Color clColor = Color.black;
		if (fSpeed < 80f)
		{
			clColor = Color.black;
		}
		else if (fSpeed < 120f)
		{
			clColor = Color.blue;
		}
		else
		{
			clColor = Color.red;
		}
		m_stTextList[23].SetText(Define.ParseSpeedToString(fSpeed), clColor);
	}
	
	//////////////////////////////////////////////////////////////////////////
	public void StartSpeed (float fSpeed)
	{
		// The start speed stays for 2 s, then StartSpeedClose clears it by name.
		m_stTextList[33].SetText ("Start Speed", Color.blue);
		m_stTextList[34].SetText (Define.ParseSpeedToString (fSpeed) +" Km", Color.red);
		Invoke ("StartSpeedClose", 2f);
	}

	//////////////////////////////////////////////////////////////////////////
	public void StartSpeedClose ()
	{
		// Besides clearing the texts, the text objects 33 and 34 are deactivated; ReplayGameState
		// also calls this when a replay of a normal race reaches play.
		m_stTextList[33].SetText (String.Empty);
		m_stTextList[34].SetText (String.Empty);
		Define.SetActiveRecursively (m_objTextList [33], false);
		Define.SetActiveRecursively (m_objTextList [34], false);
	}

	//////////////////////////////////////////////////////////////////////////
	public void CheckSpeedDisplay(byte bReduceKind)
	{
		// Kind 0 returns the speed indicator to normal after 1 s. Kinds 1 to 3 (top, left, right)
		// hold it in TS_DOWN and, while the front sled view is shown, flash the matching crash
		// overlay; the per-side flag blocks a second flash of that side, while different sides can
		// flash together.
		if (bReduceKind == 0)
		{
			Invoke("SpeedNormal", 1f);
		} 
		else
		{
			m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_DOWN);
			if (Define.IsActive (m_objBobFront))
			{
				switch (bReduceKind)
				{
				case 1: //Top
					if (m_isTopCrash == false)
					{
						m_isTopCrash = true;
						base.StartCoroutine ("CrashTopOn");
					}
					break;
				case 2: //Left
					if (m_isLeftCrash == false)
					{
						m_isLeftCrash = true;
						base.StartCoroutine ("CrashLeftOn");
					}
					break;
				case 3: //Right
					if (m_isRightCrash == false)
					{
						m_isRightCrash = true;
						base.StartCoroutine ("CrashRightOn");
					}
					break;
				}
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void SpeedNormal()
	{
		m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator SpeedDisplay()
	{
		// Blinks the speed indicator five times at 0.5 s and leaves it normal after about 2.5 s.
		m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplaySpeed.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForEndOfFrame ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void BreakSignal(bool isOn)
	{
		m_ubDisplaySpeed.SetButtonManualState(isOn ? TOUCH_STATE.TS_DOWN : TOUCH_STATE.TS_NORMAL);
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetTimeText(string strText)
	{
		// While a gain blink runs (m_isCheckTime), the running time is not written, so the gain
		// text in slot 24 stays readable.
		if (!m_clsGameManager.m_isCheckTime)
		{
			m_stTextList [24].SetText (strText, Color.black);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetTimeGainText(string strText, byte bTimeKind)
	{
		m_stTextList[24].SetText(strText, Color.yellow);
	}

	//////////////////////////////////////////////////////////////////////////
	public void CheckGainDisplay()
	{
		// m_isCheckTime is set here and cleared by GainTimeDisplay about 2.5 s later, so calls
		// during that time are ignored.
		if (!m_clsGameManager.m_isCheckTime)
		{
			m_clsGameManager.m_isCheckTime = true;
			base.StopCoroutine("GainTimeDisplay");
			base.StartCoroutine("GainTimeDisplay");
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator GainTimeDisplay()
	{
		// Blinks the time box between TS_DOWN and TS_NORMAL, ends on TS_ON and then normal, and
		// only then frees m_isCheckTime.
		m_ubDisplayTime.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplayTime.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplayTime.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplayTime.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplayTime.SetButtonManualState(TOUCH_STATE.TS_ON);
		yield return new WaitForSeconds (0.5f);
		m_ubDisplayTime.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForEndOfFrame ();
		m_clsGameManager.m_isCheckTime = false;
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetBestTime(bool isWorldTime, int nCheckLapTime)
	{
		// Zero shows a placeholder; otherwise milliseconds are formatted. "WB" in red marks a
		// world best and "LB" in blue a local one; both values are kept for GetBestTime.
		string strText = (nCheckLapTime == 0) ? "--:--:---" : Define.ParseTimeToString (nCheckLapTime / 1000f, true);

		m_stTextList [29].SetText (strText, Color.black);
		if(isWorldTime)
		{
			m_stTextList [30].SetText ("WB", Color.red);
		}
		else
		{			
			m_stTextList [30].SetText ("LB", Color.blue);
		}

		m_isWorldTime = isWorldTime;
		m_nCheckLapTime = nCheckLapTime;
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetBestTimeDiffer (string strDifferTime, byte bTimeKind)
	{
		// Kind 2 colours the difference blue and any other kind red; after the 2.5 s blink,
		// BestTimeDisplay asks the game manager to set the best time again if the run is still
		// going.
		Color clColor = (bTimeKind == 2) ? Color.blue : Color.red;
		m_stTextList [29].SetText (strDifferTime, clColor);
		base.StopCoroutine("BestTimeDisplay");
		base.StartCoroutine("BestTimeDisplay");
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetRotAngle(string strAngle, Color clrText)
	{
		// Before the run starts the roll readout is forced to "00.00", whatever angle is passed.
		if (m_clsGameManager.m_eGameState == GAME_STATE.READY || m_clsGameManager.m_eGameState == GAME_STATE.COUNT)
			strAngle = "00.00";

		m_stTextList [36].SetText (strAngle, clrText);
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetHorAngle(string strAngle, Color clrText)
	{
		m_stTextList [37].SetText(strAngle, clrText);
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator BestTimeDisplay()
	{
		m_ubBestRankTime.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds (0.5f);
		m_ubBestRankTime.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds (0.5f);
		m_ubBestRankTime.SetButtonManualState(TOUCH_STATE.TS_DOWN);
		yield return new WaitForSeconds (0.5f);
		m_ubBestRankTime.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForSeconds (0.5f);
		m_ubBestRankTime.SetButtonManualState(TOUCH_STATE.TS_ON);
		yield return new WaitForSeconds (0.5f);
		m_ubBestRankTime.SetButtonManualState(TOUCH_STATE.TS_NORMAL);
		yield return new WaitForEndOfFrame ();
		// The game manager is called back only in PLAY, TUTORIAL or REVIEW, so a blink that ends
		// after the finish leaves the text alone.
		if (m_clsGameManager.m_eGameState == GAME_STATE.PLAY ||
			m_clsGameManager.m_eGameState == GAME_STATE.TUTORIAL ||
			m_clsGameManager.m_eGameState == GAME_STATE.REVIEW)
		{
			m_clsGameManager.SetBestTime ();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public bool GetBestTime(ref int nBestTime)
	{
		// Returns the lap time through the ref parameter and the world flag as the result.
		nBestTime = m_nCheckLapTime;
		return m_isWorldTime;
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetAngle(float fAngle, CONTROL_STATE conUDState)
	{
		// Does nothing while the rider model is hidden.
		if (Define.IsActive (m_objBobFrontChar)) 
		{
			// The target depth is -0.5, or -2 while the control is down.
			float fDefaultPos = -0.5f;
			if (conUDState == CONTROL_STATE.CONTROL_DOWN)
			{
				fDefaultPos = -2f;
			}

			m_fTargetPos = fDefaultPos;

			float fPosZ = m_objBobFrontChar.transform.localPosition.z;
			// The rider moves 0.08 per call and snaps within 0.08: from -0.5 with the control down
			// it reaches -1.94 after 18 calls and -2 on the 19th.
			if (Math.Abs (fPosZ - m_fTargetPos) < 0.08f)
			{
				fPosZ = m_fTargetPos;
			}
			else
			{
				if (fPosZ - m_fTargetPos > 0f)
				{
					fPosZ -= 0.08f;
				}
				else
				{
					fPosZ += 0.08f;	
				}
			}
			m_objBobFrontChar.transform.localPosition = new Vector3 (0f, -10f, fPosZ);
			
			// Yaw is the input times 40, so 0.5 turns the rider 20 degrees; y is pinned at -10.
			fAngle *= 40f;
			m_objBobFrontChar.transform.localRotation = Quaternion.Euler (0f, fAngle, 0f);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void SetBobsleighAngle(bool isDefault)
	{
		// With isDefault the front view resets: material for the current bob kind, base rotation
		// (90, 90, 270), crash overlays hidden and the rider stepped toward rest. Otherwise the
		// view follows the sled, with the math done on the clone so the live transform is not
		// changed.
		if (Define.IsActive (m_objBobFront)) 
		{
			if (isDefault) 
			{
				// The bob kind indexes m_matBobFront directly, so there must be a material for
				// every kind the game manager can hold.
				int nBobKind = m_clsGameManager.m_nBobKind;
				m_objBobFront.renderer.sharedMaterial = m_matBobFront[nBobKind];

				m_objBobFront.transform.localRotation = Quaternion.Euler (90f , 90f, 270f);

				Define.SetActiveRecursively (m_objCrashTop, false);
				Define.SetActiveRecursively (m_objCrashLeft, false);
				Define.SetActiveRecursively (m_objCrashRight, false);

				SetAngle(0f, CONTROL_STATE.CONTROL_NONE);
			} 
			else
			{
				float fResult = 90f;
				if (m_objTrsMoveClone == null) return;
				m_objTrsMoveClone.transform.position = m_trsMove.position;
				m_objTrsMoveClone.transform.rotation = m_trsMove.rotation;

				float fDeg;
				Vector3 v3Tan1;
				// fDeg is 90 minus the angle between the sled's right axis and world up: a level
				// right axis gives 0, one tilted 30 degrees upward gives 30 and one tilted
				// downward gives -30.
				Quaternion.FromToRotation(m_objTrsMoveClone.transform.right, Vector3.up).ToAngleAxis(out fDeg, out v3Tan1);
				fDeg = 90f - fDeg;
							
				Vector3 v3Tan3 = new Vector3(0f, 0f, 0f);
				float fNewDeg = 0f;
				Vector3 v3Temp = new Vector3 (0f, -1f, 0f);
				// World down is turned by that slope about the same axis, and the roll is the
				// angle needed to bring the sled's up onto that vector.
				Vector3 v3NewUp2 = Quaternion.AngleAxis (fDeg, v3Tan1) * v3Temp;
				v3NewUp2.Normalize();
				
				Quaternion.FromToRotation(m_objTrsMoveClone.transform.up, v3NewUp2).ToAngleAxis(out fNewDeg, out v3Tan3);				
				
				Vector3 v3NewRight = m_trsMove.right.normalized * -1f;
				v3Tan3 = v3Tan3.normalized;
				fResult = fNewDeg;

				// The rotation axis is compared with the sled's left (negated right); more than 90
				// degrees apart means the turn runs the other way, so the result becomes 360 minus
				// it.
				float fAngle = Vector3.Angle (v3Tan3, v3NewRight);
				if (fAngle > 90f) fResult = 360f - fResult;
				m_fFrontAngle = fResult;

				// Replays mirror the roll about 90: 120 becomes 60, and 30 becomes 150.
				if (m_clsGameManager.m_eGameState == GAME_STATE.REPLAY)
				{
					if (fResult > 90f && fResult < 270f) fResult = 90f - Math.Abs(90f - fResult);
					else fResult = 90f + Math.Abs(90f - fResult);
				}

				m_objBobFront.transform.localRotation = Quaternion.Euler (fResult , 90f, 270f);

				// The roll readout is the distance from 90: 100 gives 10, while 300, in the 270 to
				// 360 band, gives 90 + 60 = 150. Values above 80 are shown in red.
				float fRotAngle = 0f;
				if (fResult >= 270f && fResult <= 360f)
				{
					fRotAngle = Math.Abs(90f + (360f - fResult));
				}
				else
				{
					fRotAngle = Math.Abs(90f - fResult);
				}
				string strAngle = Define.ParseAngleToString (fRotAngle);
				Color clColor = (fRotAngle > 80f) ? Color.red : Color.black;
				SetRotAngle (strAngle, clColor);

				//Hor Angle
				strAngle = Define.ParseAngleToString(fDeg);
				m_fSlopeAngle = fDeg;
				clColor = (fDeg > 15f) ? Color.red : Color.black;
				SetHorAngle(strAngle, clColor);
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator CrashTopOn()
	{
		// Three on-off flashes of 0.25 s each, 1.5 s in all, then the flag is cleared so
		// CheckSpeedDisplay can start this side again.
		Define.SetActiveRecursively (m_objCrashTop, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashTop, false);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashTop, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashTop, false);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashTop, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashTop, false);
		yield return new WaitForSeconds(0.25f);
		m_isTopCrash = false;
		yield return new WaitForEndOfFrame ();
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator CrashLeftOn()
	{
		// Same 1.5 s flash pattern for the left overlay, clearing the left flag at the end.
		Define.SetActiveRecursively (m_objCrashLeft, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashLeft, false);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashLeft, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashLeft, false);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashLeft, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashLeft, false);
		yield return new WaitForSeconds(0.25f);
		m_isLeftCrash = false;
		yield return new WaitForEndOfFrame ();
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator CrashRightOn()
	{
		// Same 1.5 s flash pattern for the right overlay, clearing the right flag at the end.
		Define.SetActiveRecursively (m_objCrashRight, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashRight, false);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashRight, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashRight, false);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashRight, true);
		yield return new WaitForSeconds(0.25f);
		Define.SetActiveRecursively (m_objCrashRight, false);
		yield return new WaitForSeconds(0.25f);
		m_isRightCrash = false;
		yield return new WaitForEndOfFrame ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetCheckContinue()
	{		
		// Uses image 20, outside the 0 to 19 range TriggerEnter draws from, on both signs, blinks
		// them and resets the front view.
		m_ubRoadSign1.SetNormalTexture (m_texRoadSign [20]);
		m_ubRoadSign2.SetNormalTexture (m_texRoadSign [20]);

		Define.SetActiveRecursively(m_objRoadSign1, true);
		Define.SetActiveRecursively(m_objRoadSign2, true);
		
		base.StopCoroutine("RoadSignDisplay");
		base.StartCoroutine("RoadSignDisplay");
		
		SetBobsleighAngle (true);
	}

	//////////////////////////////////////////////////////////////////////////
	private void GameRecordStart()
	{
		// Invoked by name 3 s after the countdown begins; does nothing without a replay manager.
		if (m_clsGameManager.GetReplayManager ())
		{
			m_clsGameManager.GetReplayManager ().GameRecordStart();
		}
	}
		
	//////////////////////////////////////////////////////////////////////////
	public void ChangeScreenView(bool isStart)
	{
		// The transition runs 4 s: ChangeScreenEffect fades in for 2 s and out for 2 s. The replay
		// is positioned at the 2 s mark, between the fades, and started or ended at 4 s. Ending
		// hides the replay marker and exit button at once and stops their blinking.
		if (isStart)
		{
			Invoke ("ReplayStartPosition", 2f);
			Invoke ("ReplayStart", 4f);
		}
		else
		{
			m_isOnOff = false;

			Define.SetActiveRecursively(m_objReplayDisplay, false);
			Define.SetActiveRecursively(m_objExitMode, false);

			Invoke ("ReplayEndPosition", 2f);
			Invoke ("ReplayEnd", 4f);
		}
		
		base.StopCoroutine ("ChangeScreenEffect");
		base.StartCoroutine ("ChangeScreenEffect");
	}

	//////////////////////////////////////////////////////////////////////////
	private void ReplayStartPosition()
	{
		// The HUD is restored before the replay manager positions the replay.
		ReplayUISet (true);
		if (m_clsGameManager.GetReplayManager ())
		{
			m_clsGameManager.GetReplayManager ().ReplayStartPosition ();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void ReplayEndPosition()
	{
		m_clsGameManager.ReplayEndPosition();
	}

	//////////////////////////////////////////////////////////////////////////
	private IEnumerator ChangeScreenEffect()
	{
		// Fades the cover in for 2 s and out for 2 s, then takes it out of use and hides it.
		Define.SetActiveRecursively (m_objChangeScreen, true);
		m_ubChangeScreen.FadeIn (2f);
		yield return new WaitForSeconds (2f);
		m_ubChangeScreen.FadeOut (2f);
		yield return new WaitForSeconds (2f);

		m_ubChangeScreen.SetUseStatus(false);
		Define.SetActiveRecursively (m_objChangeScreen, false);
		yield return new WaitForEndOfFrame ();
	}

	//////////////////////////////////////////////////////////////////////////
	private void ReplayStart()
	{
		// Shows the replay marker and exit button and sets m_isOnOff, which makes FixedUpdate
		// blink the marker.
		if (m_clsGameManager.GetReplayManager ())
		{
			m_clsGameManager.GetReplayManager ().ReplayStart ();
		}

		Define.SetActiveRecursively(m_objReplayDisplay, true);
		Define.SetActiveRecursively(m_objExitMode, true);
		m_objReplayDisplay.GetComponent<CUIBase> ().SetUseStatus (true);
		m_ubExitMode.SetUseStatus(true);
		m_isOnOff = true;

		CheckAdMob();
	}

	//////////////////////////////////////////////////////////////////////////
	private void ReplayEnd()
	{
		Define.SetActiveRecursively(m_objReplayDisplay, false);
		Define.SetActiveRecursively(m_objExitMode, false);
	}

	//////////////////////////////////////////////////////////////////////////
	public void ReplayUISet(bool isActive)
	{
		// false hides the readouts by alpha 0 rather than deactivation and hides the front view.
		// true restores alpha and then branches: tutorial shows only the exit button, review also
		// shows the marker with its use status off, and any other state clears the best-time and
		// angle texts.
		if (!isActive)
		{
			m_stTextList[23].SetAlpha(0f);
			m_stTextList[24].SetAlpha(0f);
			m_stTextList[25].SetAlpha(0f);
			m_stTextList[29].SetAlpha(0f);
			m_stTextList[30].SetAlpha(0f);
			m_stTextList[36].SetAlpha(0f);
			m_stTextList[37].SetAlpha(0f);
			m_ubRankTime.SetUseStatus(false);
			m_ubRotDisplay.SetUseStatus (false);

			Define.SetActiveRecursively(m_objReplayDisplay, false);
			Define.SetActiveRecursively (m_objExitMode, false);
			Define.SetActiveRecursively(m_objBobFront, false);
		}
		else
		{
			m_stTextList[23].SetAlpha(1f);
			m_stTextList[24].SetAlpha(1f);
			m_stTextList[25].SetAlpha(1f);
			m_stTextList[29].SetAlpha(1f);
			m_stTextList[30].SetAlpha(1f);
			m_stTextList[36].SetAlpha(1f);
			m_stTextList[37].SetAlpha(1f);

			if (m_clsGameManager.m_eGameState == GAME_STATE.TUTORIAL)
			{
				Define.SetActiveRecursively (m_objReplayDisplay, false);
				Define.SetActiveRecursively (m_objExitMode, true);
				m_ubExitMode.SetUseStatus (true);
			}
			else if (m_clsGameManager.m_eGameState == GAME_STATE.REVIEW)
			{
				m_isOnOff = true;
				Define.SetActiveRecursively (m_objReplayDisplay, true);
				m_objReplayDisplay.GetComponent<CUIBase> ().SetUseStatus (false);
				Define.SetActiveRecursively (m_objExitMode, true);
				m_ubExitMode.SetUseStatus (true);
			}
			else
			{
				m_stTextList[29].SetText(String.Empty);
				m_stTextList[30].SetText(String.Empty);
				m_stTextList[36].SetText(String.Empty);
				m_stTextList[37].SetText(String.Empty);	
			}

			m_ubRankTime.SetUseStatus(true);
			m_ubRotDisplay.SetUseStatus (true);
			Define.SetActiveRecursively(m_objBobFront, true);
			// The front view is activated first because SetBobsleighAngle only acts on an active
			// view.
			SetBobsleighAngle (true);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void ReplayGameState(GAME_STATE eGameState)
	{
		// Only reacts to a change of the replayed state; InitReplayGameState and Clear reset the
		// memory to READY.
		if (m_eOldRepGameState == eGameState)
		{
			return;
		}

		if (eGameState == GAME_STATE.START)
		{
			SetBobsleighAngle (true);
		}

		// When the replay reaches play, the start panel is swapped for the control panel. A replay
		// of a normal race follows its control option and takes pause and camera buttons out of
		// use; in tutorial or review they stay usable and the tilt gauge stays hidden.
		if (eGameState == GAME_STATE.PLAY)
		{
			SetActiveUI(m_objPlayStart, false, true);
			SetActiveUI(m_objPlayControl, true, true);
			SetAngle(0f, CONTROL_STATE.CONTROL_NONE);
			SetBobsleighAngle(true);
			if (m_clsGameManager.m_eGameState != GAME_STATE.TUTORIAL && m_clsGameManager.m_eGameState != GAME_STATE.REVIEW)
			{
				if(CXMLManager.m_clsOptionData.m_nControl >= 1)
				{
					m_objPhoneGyro.SetActive(true);
					m_ubArrowLeft.SetAlpha(0.25f);
					m_ubArrowRight.SetAlpha(0.25f);
				}
				else
				{
					m_objPhoneGyro.SetActive(false);
					m_ubArrowLeft.SetAlpha(0.5f);
					m_ubArrowRight.SetAlpha(0.5f);
				}
				m_ubPauseBtn.SetUseStatus(false);
				m_ubCameraMode.SetUseStatus(false);
				StartSpeedClose();
			}
			else
			{
				m_ubPauseBtn.SetUseStatus(true);
				m_ubCameraMode.SetUseStatus(true);
				m_objPhoneGyro.SetActive (false);
				m_ubArrowLeft.SetAlpha (0.5f);
				m_ubArrowRight.SetAlpha (0.5f);
			}
			
			Define.SetActiveRecursively(m_objCrashTop, false);
			Define.SetActiveRecursively(m_objCrashLeft, false);
			Define.SetActiveRecursively(m_objCrashRight, false);
		}

		m_eOldRepGameState = eGameState;

		CheckAdMob ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void InitReplayGameState()
	{
		m_eOldRepGameState = GAME_STATE.READY;
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetExitMode(bool isExitMode)
	{
		// Only false acts, hiding the exit button and clearing its states; true changes nothing.
		if (isExitMode == false)
		{
			Define.SetActiveRecursively(m_objExitMode, false);
			m_ubExitMode.SetButtonManualState (TOUCH_STATE.TS_NONE);
			m_ubExitMode.SetButtonState (TOUCH_STATE.TS_NONE);
			m_ubExitMode.SetUseStatus (false);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void HandBreakActive()
	{
		// Invoked by name 2 s after play starts; also tells the game manager that the hand brake
		// is now available.
		m_ubHandBreak.SetUseStatus (true);
		if (m_clsGameManager)
		{
			m_clsGameManager.SetHandBrakeActive ();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetPauseUI(bool isPauseUI)
	{
		// Both branches clear the continue and stop button states so FixedUpdate's polling does
		// not read an old press; the pause background stays out of use either way.
		if (isPauseUI)
		{
			SetActiveUI(m_objPause, true, true);
			m_ubPauseBack.SetUseStatus(false);
			m_ubPauseContinue.SetUseStatus(true);
			m_ubPauseContinue.SetButtonManualState(TOUCH_STATE.TS_NONE);
			m_ubPauseContinue.SetButtonState(TOUCH_STATE.TS_NONE);
			m_ubPauseStop.SetUseStatus(true);
			m_ubPauseStop.SetButtonManualState(TOUCH_STATE.TS_NONE);
			m_ubPauseStop.SetButtonState(TOUCH_STATE.TS_NONE);
		}
		else
		{
			SetActiveUI(m_objPause, false, true);
			m_ubPauseBack.SetUseStatus(false);
			m_ubPauseContinue.SetButtonManualState(TOUCH_STATE.TS_NONE);
			m_ubPauseContinue.SetButtonState(TOUCH_STATE.TS_NONE);
			m_ubPauseContinue.SetUseStatus(false);
			m_ubPauseStop.SetButtonManualState(TOUCH_STATE.TS_NONE);
			m_ubPauseStop.SetButtonState(TOUCH_STATE.TS_NONE);
			m_ubPauseStop.SetUseStatus(false);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetGameTipUI(bool isTipUI, int nTipUI)
	{
		// While a tip is shown, the front view and both angle readouts are hidden and the tip text
		// gets a size of 20; closing the tip brings them back and clears the text.
		if (isTipUI)
		{
			Define.SetActiveRecursively(m_objBobFront, false);
			SetActiveUI(m_objGameTip, true, true);
			m_ubRotDisplay.SetUseStatus(false);
			Define.SetActiveRecursively(m_objTextList[36], false);
			Define.SetActiveRecursively(m_objTextList[37], false);
			m_stTextList[35].SetCharacterSize(20f);
			m_stTextList[35].characterSpacing = 0.95f;
		}
		else
		{
			Define.SetActiveRecursively(m_objBobFront, true);
			SetBobsleighAngle (true);
			m_ubRotDisplay.SetUseStatus(true);
			Define.SetActiveRecursively(m_objTextList[36], true);
			Define.SetActiveRecursively(m_objTextList[37], true);
			SetActiveUI(m_objGameTip, false, true);
			m_stTextList[35].SetText(String.Empty);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void SetGameTipText(int nTipProcess, int nTipTextNo)
	{
		// Step 2 chooses among three texts by number; unknown steps or numbers leave the tip text
		// empty.
		string strText = String.Empty;
		switch(nTipProcess)
		{
		case 1:
			strText = Define.TIPDATA01_01;
			break;
		case 2:
			switch(nTipTextNo)
			{
			case 1:
				strText = Define.TIPDATA02_01;
				break;
			case 2:
				strText = Define.TIPDATA02_02;
				break;
			case 3:
				strText = Define.TIPDATA02_03;
				break;
			}
			break;
		case 3:
			strText = Define.TIPDATA03_01;
			break;
		case 4:
			strText = Define.TIPDATA04_01;
			break;
		}
		m_stTextList[35].SetText(strText);
	}

	//////////////////////////////////////////////////////////////////////////
	private void PointInfo()
	{
		if (m_csSoundManager) 
			m_csSoundManager.PlaySound (Define.SOUND_BUTTON);

		// The game state is set directly on the game manager before the UI switches to the point
		// dialog.
		m_clsGameManager.m_eGameState = GAME_STATE.POINTINFO;
		SetUIActive (m_clsGameManager.m_eGameState);
	}

	//////////////////////////////////////////////////////////////////////////
	private void DlgUpgradeExit() 
	{
		if (m_csSoundManager) 
			m_csSoundManager.PlaySound (Define.SOUND_BUTTON);
		// Leaving the point dialog: an unfinished course redraws the result as a failure; a
		// finished one shows the success panel again. The saved ranking view is then reopened as
		// in RankRegOK.
		if (m_clsGameManager.IsCourseFinish() == false)
		{
			m_clsGameManager.m_eGameState = GAME_STATE.FINISH;
			SetUIActive (m_clsGameManager.m_eGameState);
			SetFinishData(false, 0, String.Empty, String.Empty, 0);
		}
		else
		{
			m_clsGameManager.m_eGameState = GAME_STATE.FINISH;
			SetUIActive (m_clsGameManager.m_eGameState);
			Define.SetActiveRecursively(m_objResultSuccess, true);
			Define.SetActiveRecursively(m_objResultFail, false);
		}

		byte bRankKind = m_bRankKind;
		m_bRankKind = 3;
		if (bRankKind == 0)
		{
			LocalRankBtn();
		}
		else if (bRankKind == 1)
		{
			NationRank();
		}
		else
		{
			WorldRank();
		}

		PointValue ();
	}

	//////////////////////////////////////////////////////////////////////////
	private void PointValue()
	{
		// Always shows the point info and restart button objects, then decides whether the restart
		// button is usable.
		Define.Log ("Point Value Call");
		Define.SetActiveRecursively (m_objPointInfo, true);
		Define.SetActiveRecursively (m_objRestartBtn, true);
		
		int nTotalPoint = CXMLManager.GetCoin ();

		bool isRestart = true;
		// Courses 0 to 4 are always restartable. From course 5 a restart needs 50, 250 or 500
		// coins for racing IDs 2, 3 and 4, and 100 otherwise; course 6 with racing ID 3 and 200
		// coins is blocked.
		if (m_nSelCourse > 4)
		{
			int nNeedPoint = 100;
			switch (CXMLManager.m_nRacingID)
			{
			case 2:
				nNeedPoint = 50;
				break;
			case 3:
				nNeedPoint = 250;
				break;
			case 4:
				nNeedPoint = 500;
				break;
			}

			if(nNeedPoint > nTotalPoint)
			{
				isRestart = false;
			}
		}

		// The restart button is only changed on the finish screen; when blocked, the pending
		// RestartBtnActive is cancelled so it cannot re-enable the button later.
		if (m_clsGameManager.m_eGameState == GAME_STATE.FINISH)
		{
			if (isRestart)
			{
				m_ubRestartBtn.SetUseStatus(true);
			}
			else
			{
				m_ubRestartBtn.SetUseStatus(false);
				CancelInvoke("RestartBtnActive");
			}
		}

		// Text 15 always shows the coin total; text 14 shows the gain only for background index 0,
		// as 0 once the result is registered.
		if (m_isRankRegOK)
		{
			m_stTextList[15].SetText(nTotalPoint.ToString(), Color.black);
			if(m_bBackIndex == 0)
			{
				m_stTextList[14].SetText("0", Color.black);
			}
			else
			{
				m_stTextList[14].SetText(String.Empty);
			}
		}
		else
		{
			int nGainPoint = m_clsGameManager.m_nGainPoint;
			m_stTextList[15].SetText(nTotalPoint.ToString(), Color.black);
			if(m_bBackIndex == 0)
			{
				m_stTextList[14].SetText(nGainPoint.ToString(), Color.blue);
			}
			else
			{
				m_stTextList[14].SetText(String.Empty);
			}
		}	
	}

	//////////////////////////////////////////////////////////////////////////
	private void TipNext()
	{
		// Hands the tip step to the game manager.
		m_clsGameManager.TipNext();
	}

	//////////////////////////////////////////////////////////////////////////
	private void ExitMode()
	{
		if (m_csSoundManager) 
			m_csSoundManager.PlaySound (Define.SOUND_BUTTON);
		
		m_clsGameManager.ExitMode ();
	}

	//////////////////////////////////////////////////////////////////////////
	public void DisplayPhoneGyro(float fGyro)
	{
		if (Define.IsActive (m_objPhoneGyro))
		{
			// Maps tilt input to a pitch: 0 gives 90 degrees, 10 gives 180 and -10 gives 0, with
			// the other two angles of the front view's base rotation.
			float fPhoneGyro = 90f + 90f * (fGyro / 10f);
			m_objPhoneGyro.transform.localRotation = Quaternion.Euler (fPhoneGyro , 90f, 270f);
		}
	}
		
	//////////////////////////////////////////////////////////////////////////
	private void SceneExit()
	{
		if (m_csSoundManager) 
			m_csSoundManager.PlaySound (Define.SOUND_BUTTON);
		
		// Button handlers from here on play the click sound, if a sound manager exists, and pass
		// the action to the game manager.
		m_clsGameManager.SceneExit();
	}
	
	//////////////////////////////////////////////////////////////////////////
	private void Restart()
	{
		if (m_csSoundManager) 
			m_csSoundManager.PlaySound (Define.SOUND_BUTTON);
		
		m_clsGameManager.ReStart();
	}

	//////////////////////////////////////////////////////////////////////////
	private void Replay()
	{
		if (m_csSoundManager) 
			m_csSoundManager.PlaySound (Define.SOUND_BUTTON);
		
		m_clsGameManager.ReplayProcess ();
	}

	//////////////////////////////////////////////////////////////////////////
	private void RegRecord()
	{
		if (m_csSoundManager) 
			m_csSoundManager.PlaySound (Define.SOUND_BUTTON);
		
		if (m_clsGameManager)
		{
			m_clsGameManager.RegRecord ();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void CoinGain(string strCoinName)
	{ 
		// The first matching substring decides the amount: empty 0, "GainStar" 10, "Finish" the
		// course's finish points, "Coin" 1, "GhostWin" the table value for the racing ID, and
		// "GhostLoss" from course 5 -50, -250 or -500 for racing IDs 2, 3 and 4, otherwise 0.
		Define.Log ("Coin Name = " + strCoinName);
		int nCount = 0;
		if (strCoinName == String.Empty) 
		{
			nCount = 0;
		} 
		else if (strCoinName.Contains ("GainStar"))
		{
			nCount = 10;
		} 
		else if (strCoinName.Contains ("Finish")) 
		{
			nCount = Define.Finish_Point [m_nSelCourse];
		} 
		else if (strCoinName.Contains ("Coin")) 
		{
			nCount = 1;
		} 
		else if (strCoinName.Contains ("GhostWin"))
		{
			nCount = Define.GHOSTWIN_COIN[CXMLManager.m_nRacingID];
			
			// A ghost win also shows a message with the amount in text 28 for 3 s.
			string strTemp = Define.STRING_RACINGWIN + nCount.ToString () + Define.STRING_COINS;
			Define.Log (strTemp);
			m_stTextList[28].SetText(strTemp);
			Invoke ("CloseRacingText", 3f);
		} 
		else if (strCoinName.Contains ("GhostLoss"))
		{
			if (m_nSelCourse > 4)
			{
				switch (CXMLManager.m_nRacingID)
				{
				case 2:
					nCount = -50;
					break;
				case 3:
					nCount = -250;
					break;
				case 4:
					nCount = -500;
					break;
				}
			}
		}
		// The amount goes to CXMLManager.SetCoin and the total is read back; the counter text is
		// written only while the coin panel is visible.
		CXMLManager.SetCoin (nCount);
		int nCoin = CXMLManager.GetCoin ();
		
		PointValue();
		if (Define.IsActive (m_objCoinInfo))
		{
			m_stTextList [27].SetText (nCoin.ToString());
		}
	}

	//////////////////////////////////////////////////////////////////////////
	private void CloseRacingText()
	{
		// Invoked by name 3 s after a ghost win to clear the message.
		m_stTextList [28].SetText (String.Empty);
	}
	
	//////////////////////////////////////////////////////////////////////////
	public void CheckAdMob()
	{
	}

	//////////////////////////////////////////////////////////////////////////
	private void RestartBtnActive()
	{
		// Invoked by name 1 s after the finish screen opens, unless PointValue cancelled it for
		// lack of coins.
		m_ubRestartBtn.SetUseStatus (true);
	}
}
