/*
 * Plays back a recorded tutorial run, one record per physics step, and stops at marked steps to
 * show help pages. RunTutorial starts a fade, and one second later TutorialLoad reads the replay
 * and help lists and asks GameManager to prepare; StartTutorial then picks the starting record.
 * While m_isReplaying is set, FixedUpdate feeds records to GameManager and pauses the game when a
 * help entry matches the current step, until GameManagerNextStep resumes it. EndTutorial resets
 * the state and returns control to MainManager after a one-second delay.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour 
{
	public bool m_isReplaying = false; //리플레이 중인지 알림
	public bool m_isPause = false; //튜토리얼 멈춤
	public GameObject m_objUITutorial = null; //튜토리얼 UI
	public TUTO_STATE m_eTutoState = TUTO_STATE.INIT_VIEW; //게임 상태
	
	/// <summary>
	/// Index of the next replay record to play; help entries are matched against it.
	/// </summary>
	private int m_nZoneStep = 0; //데이터 저장 존구간
	private int m_nHelpIndex = 0; //도움말 인덱스
	/// <summary>
	/// Nonzero while a tutorial is loading or running; RunTutorial ignores calls until EndTutorial
	/// or an empty load sets it back to 0.
	/// </summary>
	private uint m_dwLoadKind = 0; //튜토리얼 코스
	
	private GameManager m_clsGameManager = null; //게임 메니저
	private UITutorial m_clsUITut = null; 

	private ArrayList m_alTutorialData = new ArrayList(); //데이터 리스트
	private ArrayList m_alTutorialHelp = new ArrayList(); //헬프 데이터 리스트
	
	private CSoundManager m_csSoundManager = null;
	
	private MainManager m_clsMainManager = null;	
	
	void Start() {
		if(GameObject.Find("SoundManager")) {
			m_csSoundManager = GameObject.Find("SoundManager").GetComponent<CSoundManager>();
		}
	}
	
	public void MainManagerInit(MainManager clsMainManager)
	{
		m_clsMainManager = clsMainManager;
	}
	
	//------------------------------------------------------------------------------------
	/// 튜토리얼 메니저 초기화
	//------------------------------------------------------------------------------------
	public void Init(GameManager clsGameManager) {
		m_clsGameManager = clsGameManager; //게임메니져 초기화
		
		m_alTutorialData.Clear(); //리스트 초기화
		m_alTutorialHelp.Clear();
		
		m_nHelpIndex = 0; //도움말 인덱스 초기화

		m_isReplaying = false; //리플레이 정지됨
		m_isPause = false; //공용 포우즈 상태
		
		m_eTutoState = TUTO_STATE.INIT_VIEW; //도움말 화면 초기화
		
		m_dwLoadKind = 0; //초기화
		
		m_objUITutorial.SetActive(true);
		m_clsUITut = m_objUITutorial.GetComponent<UITutorial>(); 
		m_clsUITut.InitManager(this); //매니저와 연결시켜줌

		m_objUITutorial.SetActive(false);
	}
	
	//------------------------------------------------------------------------------------
	/// FixedUpdate
	//------------------------------------------------------------------------------------
	void FixedUpdate () {
		
		if(m_isReplaying) {
			
			if(!m_isPause) {
				if(m_alTutorialHelp.Count > m_nHelpIndex) {
					TutorialHelpData csHelpData = (TutorialHelpData)m_alTutorialHelp[m_nHelpIndex];
					
					// Help is matched only on equality, and m_nHelpIndex advances only on a match,
					// so help entries must be ordered by zone step; an entry whose step has
					// already passed blocks every later entry.
					if(m_nZoneStep == csHelpData.m_nZoneStep) {
						
						m_isPause = true;
						
						m_clsUITut.SetHelpData(
							csHelpData.m_nTextIndex,
							csHelpData.m_strHelpImage1,
							csHelpData.m_strHelpImage2,
							csHelpData.m_isAfterActive);
						
						m_clsGameManager.TutorialPause(true);
						
						m_nHelpIndex++;
					}
				}
			}

			if(!m_isPause) {
				// With 100 records, steps 0 to 99 are replayed one per FixedUpdate, and the next
				// call finds none left and ends the tutorial.
				if(m_alTutorialData.Count > m_nZoneStep) {
					ReplayData csReplayData = (ReplayData)m_alTutorialData[m_nZoneStep];
					
					m_clsGameManager.ReplayGameData(csReplayData, (int)REPLAYMODE.XML);
					
					m_nZoneStep++;
					
				} else {
					m_isReplaying = false;
					EndTutorial();
				}
			}
		}
	}
	
	//------------------------------------------------------------------------------------
	/// 튜토리얼 시작을 알림
	//------------------------------------------------------------------------------------
	public void RunTutorial( uint dwLoadKind ) {
		if( m_dwLoadKind != 0 ) {
			return;
		}
		
		if(m_csSoundManager) {
			m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
		}

		m_dwLoadKind = dwLoadKind;
		
		Define.Log("RunTutorial = " + m_dwLoadKind + " " + m_objUITutorial + " " + m_clsUITut);
		
		m_objUITutorial.SetActive(true);
		
		m_clsUITut.ScreenFade(0);
		
		// The load waits one second, so the fade can start before the data is read.
		Invoke("TutorialLoad", 1.0f);
	}
	
	void TutorialLoad() {
		m_alTutorialData.Clear();
		m_alTutorialHelp.Clear();

		m_alTutorialData = XMLPlayData.LoadFileData(m_dwLoadKind); //데이터를 불러온다.
		m_alTutorialHelp = XMLPlayData.GetTutorialHelpData();
		
		if(m_alTutorialData.Count > 0) {
			m_eTutoState = TUTO_STATE.PART_VIEW; //도움말 화면 전환
			m_clsUITut.SetUIActive(m_eTutoState);
			
			m_clsGameManager.TutorialPrepare(m_dwLoadKind == 1 ? true : false); //갱신 준비
		}
		else
		{
			// Empty data returns to the initial view and, after the fade, to the menu, which allows another RunTutorial.
			m_dwLoadKind = 0;
			m_eTutoState = TUTO_STATE.INIT_VIEW; //도움말 화면 전환
			m_clsUITut.SetUIActive(m_eTutoState);
			m_clsUITut.ScreenFade(1);
			Invoke("MainManagerCall", 1.0f);
		}
	}
	
	public void StartTutorial() {
		
		m_clsUITut.ScreenFade(1);
		
		m_nZoneStep = 0;
		
		// Kind 1 starts replay at the first record in the START state. Other kinds show record 0
		// and set the camera for it without advancing, so FixedUpdate replays record 0 again.
		if(m_dwLoadKind == 1) {
			while(true) {
				ReplayData csReplayData = (ReplayData)m_alTutorialData[m_nZoneStep];
				if(csReplayData.m_eGameState == GAME_STATE.START) {
					break;
				}
				m_nZoneStep++;
			}
		} else {
			ReplayData csReplayData = (ReplayData)m_alTutorialData[m_nZoneStep];
			m_clsGameManager.ReplayGameData(csReplayData, (int)REPLAYMODE.XML);
			m_clsGameManager.XMLReplayCamera(csReplayData.m_eGameState, 0 ); //카메라 갱신
		}
	}
	
	public void SetPlaying(bool isPlaying) {
		m_isReplaying = isPlaying;
	}
	
	public void EndTutorial() {
		m_clsUITut.ScreenFade(0);
		
		m_dwLoadKind = 0; //리플레이 상태 초기화
		
		m_clsGameManager.TutorialEnd();
		
		m_alTutorialData.Clear(); //리스트 초기화
		m_alTutorialHelp.Clear();
		
		m_nHelpIndex = 0; //도움말 인덱스 초기화

		m_eTutoState = TUTO_STATE.INIT_VIEW; //도움말 화면 초기화
		m_clsUITut.SetUIActive(m_eTutoState);
		m_clsUITut.ScreenFade(1);

		if(m_csSoundManager) {
			m_csSoundManager.PlayBGM(Define.BGM_LOBY);
			m_csSoundManager.StopAllSound();			
		}

		// MainManagerCall runs after the one-second fade, hides the tutorial UI and tells
		// MainManager the tutorial is over.
		Invoke("MainManagerCall", 1.0f);
	}
	
	void MainManagerCall() {
		m_objUITutorial.SetActive(false);
		m_clsMainManager.EndTutorial();
	}

	public void GameManagerNextStep() {
		
		Define.Log("NextStep = " + m_clsGameManager);
		
		m_clsGameManager.TutorialPause(false);
		m_isPause = false;
	}
	
	public void TutorialEnd() {
		// Replay is stopped before EndTutorial so FixedUpdate cannot feed another record while the
		// fade runs.
		m_isReplaying = false; //리플레이 상태 초기화
		m_clsUITut.NextStep();
		
		EndTutorial();
	}
}
