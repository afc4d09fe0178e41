using UnityEngine;

/// <summary>
/// Follows GameManager's state each fixed step and turns changes into a racing start, pause or end.
/// Replay frames drive the racer directly through ReplayGameData.
/// </summary>
public class RacingManager : MonoBehaviour {
	
	public GameObject m_objRacer = null; //레이서
	public Transform m_trsMove = null; //레이서
	public GameObject m_objMainChar = null; //레이서
	public EffectRender m_clsEffect = null; //레이서
	public RacingControl m_clsRacingControl = null; //레이싱 레이서 컨트롤
	public bool m_isSaveDevelop = false; //전체 세이브 관련
	public bool m_isSaveUser = false;
	
	private GameManager m_clsGameManager = null; //게임 메니저
	
	private GAME_STATE m_eMainGameState = GAME_STATE.READY; //레이싱 상태
	private GAME_STATE m_eOldMainGameState = GAME_STATE.READY; //레이싱 상태
	private GAME_STATE m_eRacingGameState = GAME_STATE.READY; //레이싱 상태
	private bool m_isInit = false; //메니져 갱신
	private Vector3 m_v3BobPos = new Vector3(0.0f, 0.0f, 0.0f);

	public Material[] m_matBobsleigh; // * 봅슬레이 머티리얼들

	private int m_nSelCourseID = 0; //선택 코스 ID
	private bool m_isFootHit = false;
	private float m_fCountFootHit = 0.0f;
	private int m_nRacingKind = 0;
	
	public GameObject m_objChar;
	
	// Use this for initialization
	public void Init(GameManager clsGameManager, int nSelCourseID) {
		Define.Log("Racing Init");
		m_nRacingKind = CXMLManager.m_nRacingID;
		
		m_clsGameManager = clsGameManager; //게임 메니저와 연계
		
		m_nSelCourseID = nSelCourseID; //코스 등록

		m_clsRacingControl.Init(this, m_clsGameManager, m_nSelCourseID);
		
		m_isInit = true; //메니져 활성화
		
		SetMatrial();

		Define.SetActiveRecursively(m_objRacer, false);
	}
	
	// Update is called once per frame
	void Update () {
		float fElapsedTime = Time.deltaTime;
		Interpolate.EaseType type = Interpolate.EaseType.EaseOutCubic;
		Interpolate.Function ease = Interpolate.Ease(type);
		
		// v3Distance is the remaining offset from the current position to m_v3BobPos, not the
		// target point, so each frame moves part of the way and replay positions arrive smoothed
		// instead of snapped.
		Vector3 v3Distance = m_v3BobPos - m_trsMove.position;
		m_trsMove.position = Interpolate.Ease(ease, m_trsMove.position, v3Distance, fElapsedTime, 0.2f);
	}
		
	void FixedUpdate () {
		
		// Each handler fires only on the step where the state changes, because the old state is
		// compared. While m_isSaveDevelop is set, no transition is handled and the old state is
		// not updated.
		if(m_isInit && m_clsGameManager && !m_isSaveDevelop) {
			m_eMainGameState = m_clsGameManager.m_eGameState; //상태체크
			
			// A racer that has already finished stays finished: a pause, or a continue after it,
			// does not start it again.
			if(m_eOldMainGameState != m_eMainGameState && m_eMainGameState == GAME_STATE.PLAY && m_eRacingGameState != GAME_STATE.FINISH) {
				RacingStart();
			}
			
			if(m_eOldMainGameState != m_eMainGameState && m_eMainGameState == GAME_STATE.PAUSE && m_eRacingGameState != GAME_STATE.FINISH) {
				RacingPause();
			}
			
			if(m_eOldMainGameState != m_eMainGameState && m_eMainGameState == GAME_STATE.FINISH) {
				Define.SetActiveRecursively(m_objRacer, false);
				// A replay FINISH frame may already have called RacingEnd, so this guard keeps a
				// win or loss from being reported twice.
				if(m_eRacingGameState != GAME_STATE.FINISH) {
					RacingEnd(m_clsGameManager.m_isCourseSuccess ? true : false);
				}
			}
			
			// Must stay last, or every transition would fire again on each following step.
			m_eOldMainGameState = m_eMainGameState;
		}
	}
	
	void RacingStart() {
		
		Define.Log("RacingStart");
		
		Define.SetActiveRecursively(m_objRacer, true); //레이서 출력
		
		m_eRacingGameState = GAME_STATE.PLAY; //레이서의 게임 상태
		
		m_clsRacingControl.RacingStart(); //시작시 현재을 측정
	}
	
	//======================================================================================
	void RacingEnd(bool isUserWin) {
		
		Define.Log("RacingEnd");
		
		m_eRacingGameState = GAME_STATE.FINISH; //레이서의 게임 상태
		
		m_clsRacingControl.RacingEnd();
		m_clsGameManager.SetShadowPos(-1.0f);
		
		if(isUserWin) {
			m_clsGameManager.RacingWin(); //게임 메니져에 승리 알림
		} else {
			m_clsGameManager.RacingLoss(); //게임 메니져에 패배 알림
		}
	}
	
	void RacingPause() {
		
		Define.Log("RacingStart");
		
		m_eRacingGameState = GAME_STATE.PAUSE; //일시정지 상태로 전환
				
		// Pause stops the control the same way an end does, but reports no result and leaves the
		// state at PAUSE.
		m_clsRacingControl.RacingEnd();
	}
	
	public void ReplayGameData(ReplayData csReplayData) {
		
		m_eRacingGameState = csReplayData.m_eGameState; //레이서의 게임 상태
		
		// A FINISH frame always ends the run as a loss and skips the pose update.
		if(m_eRacingGameState == GAME_STATE.FINISH) {
			RacingEnd(false);
			return;
		}
		
		m_v3BobPos = csReplayData.m_v3ReplayPosition;
		m_trsMove.rotation = csReplayData.m_rotReplayRotation;
		
		m_clsGameManager.SetShadowPos(csReplayData.m_fDistance);
		
		string strAni = csReplayData.m_strReplayAniName;
		
		if(csReplayData.m_eGameState == GAME_STATE.START) { //카운트 다운
			m_objMainChar.GetComponent<ObjAnimation>().Start("StartRun", string.Empty, true, string.Empty, false);
			// Bit 0x10 of the recorded key input is read as a foot hit.
			bool isHit = (csReplayData.m_dwKeyInput & 0x00000010) == 0x00000010 ? true : false;
			if(isHit) {
				// Speeds up only on the first frame of a hit. m_isFootHit is re-armed on frames
				// without the bit. Each counted hit adds 0.5 and each non-idle frame adds 0.05,
				// and speed is 0.5 + count/10, so a count of 1.0 gives 0.6.
				if(m_isFootHit) {
					m_isFootHit = false;
					if(strAni != "StartIdle") {
						m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.5f + (m_fCountFootHit/10.0f));
						m_fCountFootHit+=0.5f;
					}
				}
			} else {
				m_isFootHit = true;
			}
			if(strAni != "StartIdle") {
				m_fCountFootHit+=0.05f;
			}
		} else if(csReplayData.m_eGameState == GAME_STATE.PLAY) {
			
			// A clip is restarted only when it changes, and it is held at speed 0 so the recorded
			// frames set the pose. StartIdle and RideBob play once, others loop.
			if(!m_objMainChar.GetComponent<ObjAnimation>().IsPlaying(csReplayData.m_strReplayAniName)) {
				bool isLoop = true;
				if(strAni.Contains("StartIdle") ||
					strAni.Contains("RideBob")) {
					isLoop = false;
				}
				m_objMainChar.GetComponent<ObjAnimation>().Start(csReplayData.m_strReplayAniName, string.Empty, isLoop, string.Empty, false);
				m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
			}

		} else {
			m_objMainChar.GetComponent<ObjAnimation>().Start(csReplayData.m_strReplayAniName, string.Empty, true, string.Empty, false);
			m_objMainChar.GetComponent<ObjAnimation>().SetAniSpeed(0.0f);
		}
		
		m_clsEffect.ManualEffect(csReplayData.m_dwEffecOn, false);
	}
	
	void SetMatrial()
	{
		// The index must fit the array and stay below 5. All five material slots get the same
		// bobsleigh material.
		if (m_objRacer != null && m_matBobsleigh.Length > m_nRacingKind && m_nRacingKind < 5)
		{
            Material[] matMats = new Material[5];
			for (int i = 0; i < 5; ++i)
			{
                matMats[i] = m_matBobsleigh[m_nRacingKind];
			}
			m_objRacer.GetComponent<Renderer>().sharedMaterials = matMats;
		}    
		if (m_objChar != null && m_matBobsleigh.Length > m_nRacingKind && m_nRacingKind < 5)
		{
            Material[] matMats = new Material[5];
			for (int i = 0; i < 5; ++i)
			{
                matMats[i] = m_matBobsleigh[m_nRacingKind];
			}
			m_objChar.GetComponent<Renderer>().sharedMaterials = matMats;
		}
	}
	
	public void CheckPoint(bool isCheckPoint) {
		if(m_isInit && m_clsRacingControl) {
			m_clsRacingControl.CheckPoint(isCheckPoint);
		}
	}
}
