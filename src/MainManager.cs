/*
 * Runs the main menu, which has four tabs (title, tutorial, preview, option) chosen by
 * m_bSelectStatus. Each tab's panel is shown and registered with the input manager only while it
 * is selected. Start registers each panel's UI list, restores the saved tab and coin count,
 * prepares the event replay, requests top records and shows the banner. Click handlers parse the
 * text before the first '.' of their value as a byte and do nothing while m_isDlg is set or a
 * scene load is pending. The title tab replays an event by putting GameManager into
 * GAME_STATE.EVENT until EndEvent restores the saved state.
 */
using UnityEngine;
using System;

public class MainManager : MonoBehaviour
{
	public GameObject		m_objMainChar		= null;
	public GameObject		m_objMainButton		= null;
	public GameObject		m_objTitle			= null;
	public GameObject		m_objTutorial		= null;
	public GameObject		m_objPreview		= null;
	public GameObject		m_objOption			= null;
	
	public CUIBase[]		m_uiMainButton		= null;
	
	public TutorialManager	m_csTutorialManager	= null;
	public OptionManager	m_csOptionManager	= null;
	public ReviewManager	m_csReviewManager	= null;
	public EventManager		m_csEventManager	= null;
	
	public GameObject		m_objCourseTutorial	= null;
	public GameObject		m_objCourseEvent	= null;
	public SpriteText 		m_sptCoinInfo		= null;
	
	/// <summary>
	/// Set while a tutorial or the exit dialog is open; every click handler and GameExit return
	/// early while it is true.
	/// </summary>
	private bool			m_isDlg				= false;
	/// <summary>
	/// Selected tab, also used as the index into m_uiMainButton.
	/// </summary>
	private byte			m_bSelectStatus		= 0;
	private CSoundManager 	m_csSoundManager	= null;
	private CInputManager	m_csInputManager	= null;
	
	private GameManager		m_csGameManager		= null;
	/// <summary>
	/// Game state saved by RunEvent and restored by EndEvent.
	/// </summary>
	private GAME_STATE		m_eOldGameState;
	
	void Start ()
	{
		if(m_objMainChar != null)
		{
			m_objMainChar.GetComponent<ObjAnimation>().Start("Idle", string.Empty, true, string.Empty, false);
		}
		
		// Stays null if no object named GameManager0 is active.
		GameObject GameManagerObj = GameObject.Find("GameManager0");
		if(GameManagerObj)
		{
			m_csGameManager		= GameManagerObj.GetComponent<GameManager>();	
		}
		
		if(GameObject.Find("SoundManager"))
		{
			m_csSoundManager	= GameObject.Find("SoundManager").GetComponent<CSoundManager>();
			m_csSoundManager.PlayBGM(Define.BGM_LOBY);
			m_csSoundManager.StopAllSound();
		}
		
		if(GameObject.Find("InputManager"))
		{
			m_csInputManager	= GameObject.Find("InputManager").GetComponent<CInputManager>();
			m_csInputManager.SetUIList();
			m_csInputManager.SetUIList("MainButton");
			
			// Each panel is switched on just long enough to be handed to the input manager as
			// disabled and to register its UI list name, then switched off; SetStatus later shows
			// the selected one.
			m_objTitle.SetActive(true);
			m_csInputManager.SetStatus(m_objTitle, false);
			m_csInputManager.SetUIList("TitleBack");
			m_objTitle.SetActive(false);
			
			m_objTutorial.SetActive(true);
			m_csInputManager.SetStatus(m_objTutorial, false);
			m_csInputManager.SetUIList("TutorialBack");
			m_objTutorial.SetActive(false);
			
			m_objPreview.SetActive(true);
			m_csInputManager.SetStatus(m_objPreview, false);
			m_csInputManager.SetUIList("PreviewlBack");
			m_objPreview.SetActive(false);
			
			m_objOption.SetActive(true);
			// OptionManager finds its labels through GameObject.Find("OptionBack"), which only
			// returns active objects, so this runs while the option panel is on.
			OptionInit();
			m_csInputManager.SetStatus(m_objOption, false);
			m_csInputManager.SetUIList("OptionBack");
			m_objOption.SetActive(false);
		}
	
		// Restores the tab saved by CXMLManager before SetStatus applies it.
		m_bSelectStatus		= CXMLManager.m_bMainStatus;
		m_sptCoinInfo.SetText( CXMLManager.GetCoin().ToString() );
		
		ReadyEvent();
		SetStatus();
		TopRecordCall();
		ShowBanner();
	}
	
	void AppQuit()
	{
		Application.Quit();
	}
	
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape) )
		{
			GameExit();
		}
	}
	
	void MainClick(System.Object value)
	{
		if(m_isDlg || LoadingManager.m_LodingProcess != null)
			return;
		
		SoundButton();
		
		// Only the part before the first '.' counts, e.g. "2.0" selects tab 2; Convert.ToByte
		// throws on text that is not a number from 0 to 255.
		string[] strValue = value.ToString().Split('.');
		byte bValue = Convert.ToByte(strValue[0]);
		// Re-clicking the current tab does nothing, so its panel is not re-initialised and the
		// event replay is not restarted.
		if(m_bSelectStatus == bValue)
		{
			return;
		}
		
		m_bSelectStatus = bValue;
		
		SetStatus();
	}
	
	void SetStatus()
	{
		// The selected tab's button is pinned to TS_TEX2 and every other one to TS_TEX0.
		for(int i=0; i<m_uiMainButton.Length; i++)
		{
			CUIBase cuiBase = m_uiMainButton[i];
			if(i == m_bSelectStatus)
			{
				cuiBase.SetButtonManualState(TOUCH_STATE.TS_TEX2);
			}
			else
			{
				cuiBase.SetButtonManualState(TOUCH_STATE.TS_TEX0);
			}
		}
		
		// Tab 0 shows the title and starts the event replay, tabs 1–3 show their panel and stop
		// it, and any other value only stops the replay and leaves the panels as they were.
		switch(m_bSelectStatus)
		{
		case 0:
			SetBackImageActive(m_objTitle,		true);
			SetBackImageActive(m_objTutorial,	false);
			SetBackImageActive(m_objPreview,	false);
			SetBackImageActive(m_objOption,		false);
			
			
			RunEvent();
			break;
		case 1:
			SetBackImageActive(m_objTitle,		false);
			SetBackImageActive(m_objTutorial,	true);
			SetBackImageActive(m_objPreview,	false);
			SetBackImageActive(m_objOption,		false);
			
			// Tutorial managers are wired to this menu and to GameManager each time the tab opens.
			TutorialInit();
			StopEvent();
			break;
		case 2:
			SetBackImageActive(m_objTitle,		false);
			SetBackImageActive(m_objTutorial,	false);
			SetBackImageActive(m_objPreview,	true);
			SetBackImageActive(m_objOption,		false);
			
			StopEvent();
			break;
		case 3:
			SetBackImageActive(m_objTitle,		false);
			SetBackImageActive(m_objTutorial,	false);
			SetBackImageActive(m_objPreview,	false);
			SetBackImageActive(m_objOption,		true);
			
			OptionInit();
			StopEvent();
			break;
		default:
			StopEvent();
			break;
		}
		
		SoundButton();
	}
	
	void SetBackImageActive(GameObject objBack, bool isActive)
	{
		Define.SetActiveRecursively(objBack, isActive);
		m_csInputManager.SetStatus(objBack, isActive);
	}
	
	void ReadyEvent()
	{
		m_csEventManager.Init(m_csGameManager, this);
	}
	
	void RunEvent()
	{
		m_objCourseEvent.SetActive(true);
		m_objCourseTutorial.SetActive(false);
		
		// The current state is saved before it is switched to EVENT, so EndEvent can put it back.
		m_eOldGameState = m_csGameManager.m_eGameState;
		m_csGameManager.m_eGameState = GAME_STATE.EVENT;
		m_csEventManager.ReplayStart();
	}
	
	/// <summary>
	/// Stops all sounds around StopEvent, then restarts the lobby music and silences effects again.
	/// </summary>
	void StopEvent()
	{
		if(m_csSoundManager)
		{
			m_csSoundManager.StopAllSound();
		}
		
		m_csEventManager.StopEvent();
		
		if(m_csSoundManager)
		{
			m_csSoundManager.PlayBGM(Define.BGM_LOBY);
			m_csSoundManager.StopAllSound();
		}
	}
	
	/// <summary>
	/// Reverses RunEvent: swaps the course objects back, restores the saved game state and resets
	/// positions.
	/// </summary>
	public void EndEvent()
	{
		m_objCourseEvent.SetActive(false);
		m_objCourseTutorial.SetActive(true);
		m_csGameManager.m_eGameState = m_eOldGameState;
		m_csGameManager.InitPosition();
		
		if(m_csSoundManager)
		{
			m_csSoundManager.StopAllSound();
		}
	}
	
	void TutorialInit()
	{
		m_csTutorialManager.MainManagerInit(this);
		m_csGameManager.TutorialInit(m_csTutorialManager);
	}
	
	void RunTutorial(System.Object Value)
	{
		if(m_isDlg || LoadingManager.m_LodingProcess != null)
			return;
		
		// Coin text is hidden by alpha rather than deactivated.
		m_sptCoinInfo.SetAlpha(0.0f);
		
		CXMLManager.HideBanner();
		
		TutorialInit();
		
		Define.SetActiveRecursively(m_objMainButton,	false);
		m_csInputManager.SetStatus(m_objMainButton, false);
		
		Define.SetActiveRecursively(m_objTutorial,		false);
		m_csInputManager.SetStatus(m_objTutorial, false);
		
		// Tutorial number from the same "n.x" value format as MainClick.
		string[] strValue = Value.ToString().Split('.');
		byte bValue = Convert.ToByte(strValue[0]);
		
		m_csTutorialManager.RunTutorial(bValue);
		
		// Set last, after the menu has been hidden; EndTutorial leads to it being cleared.
		m_isDlg = true;
	}
	
	public void EndTutorial()
	{
		CXMLManager.ShowBanner();
		
		m_sptCoinInfo.SetAlpha(1.0f);
		
		Define.SetActiveRecursively(m_objMainButton,	true);
		m_csInputManager.SetStatus(m_objMainButton, true);
		
		Define.SetActiveRecursively(m_objTutorial,		true);
		m_csInputManager.SetStatus(m_objTutorial, true);
		
		// m_isDlg is cleared one second later, so taps during that second are still ignored.
		Invoke("EndTutorialSet", 1.0f);
		
		if(m_objMainChar != null)
		{
			m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
		}
	}
	
	void EndTutorialSet()
	{
		m_isDlg = false;
	}
	
	void RunPreview(System.Object value)
	{
		if(m_isDlg || LoadingManager.m_LodingProcess != null)
			return;
		
		CXMLManager.HideBanner();
		
		SoundButton();
		
		string[] strValue = value.ToString().Split('.');
		byte bValue = Convert.ToByte(strValue[0]);
		
		// Preview indices are zero-based, e.g. "1.0" opens preview 0; a value of 0 wraps to 255
		// through the byte cast.
		m_csReviewManager.Preview((byte)(bValue - 1));
	}
	
	void OptionInit()
	{
		m_csOptionManager.OptionInit();
	}
	
	void OptionClick(System.Object value)
	{
		if(m_isDlg || LoadingManager.m_LodingProcess != null)
			return;
		
		SoundButton();
		
		string[] strValue = value.ToString().Split('.');
		byte bValue = Convert.ToByte(strValue[0]);
		// Option buttons are numbered 1–5; any other number only plays the click sound.
		switch(bValue)
		{
		case 1:
			m_csOptionManager.ControlButton();
			break;
		case 2:
			m_csOptionManager.CameraButton();
			break;
		case 3:
			m_csOptionManager.SoundButton();
			break;
		case 4:
			m_csOptionManager.BGMButton();
			break;
		case 5:
			m_csOptionManager.CrashButton();
			break;
		}
	}
	
	void StartGame()
	{
		if(m_isDlg || LoadingManager.m_LodingProcess != null)
			return;
		
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		if(m_csSoundManager)
		{
			m_csSoundManager.StopAllSound();
		}
		
		SoundButton();
	
		string strSecneName = "3_CourseScene";
		// The level load starts immediately, and LoadingManager shows the overlay and blocks input
		// until it finishes.
		LoadingManager.LodingProcess(Application.LoadLevelAsync(strSecneName), strSecneName );
	}
	
	void GameExit()
	{
		Define.Log("GameExit = " + m_isDlg);
		
		// Escape is ignored while a dialog or a load is active.
		if(m_isDlg || LoadingManager.m_LodingProcess != null)
			return;
		
		SoundButton();
		
		m_csOptionManager.AlphaText(true);
		
		GameObject objUIGame = GameObject.Find("UIGame");
		// With a UIGame object present, shows the exit dialog, gives it input and dims the option
		// labels; without one, the app quits at once.
		if(objUIGame)
		{
			UIControl uiControl = objUIGame.GetComponent<UIControl>();
		
			uiControl.DisplayExitDlg();
			GameObject.Find("InputManager").GetComponent<CInputManager>().SetUIList("UIExitDlg");
		
			m_isDlg = true;
		}
		else
		{
			AppQuit();	
		}
	}
	
	/// <summary>
	/// Undoes GameExit's dimming and reopens the menu to clicks.
	/// </summary>
	public void ClearExitDlg()
	{
		m_csOptionManager.AlphaText(false);
		m_isDlg = false;
	}
	
	public void SoundButton()
	{
		if(m_csSoundManager)
		{
			m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
		}
	}
	
	void TopRecordCall()
	{
		NetManager._TopRecordReq();
	}
	
	void ShowBanner()
	{
		CXMLManager.ShowBanner();
	}
}
