using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player sled's effects ("EffectControl" object). It learns from the physics engine's
/// contact messages which part of the sled touches something: the two skates (on the track) and
/// the top, left and right of the body (a crash). The host delivers OnCollisionEnter and
/// OnCollisionExit to this object as Unity does to a rigidbody's object, with
/// contacts[n].thisCollider being one of the part colliders below and collision.collider (and
/// gameObject) the touched course piece. From that and from GameManager's calls it decides the
/// effect bits (see EffectRender), which CrashProcess returns each physics step and replays record.
/// </summary>
public class EffectControl : EffectRender
{
	private const int PART_SKATE_LEFT	= 0;
	private const int PART_SKATE_RIGHT	= 1;
	private const int PART_CRASH_TOP	= 2;
	private const int PART_CRASH_LEFT	= 3;
	private const int PART_CRASH_RIGHT	= 4;
	private const int PART_COUNT		= 5;
	
	// 썰매 부위 충돌체
	public Collider		m_colSkateLeft		= null;
	public Collider		m_colSkateRight		= null;
	public Collider		m_colCrashTop		= null;
	public Collider		m_colCrashLeft		= null;
	public Collider		m_colCrashRight		= null;
	
	public GameObject[]	m_objEffectStar		= null;
	
	public float		m_fSuddenTime		= 1.0f;
	public float		m_fMountainTime		= 2.0f;
	public float		m_fStarTime			= 1.0f;
	/// <summary>The run sound plays while a skate is on the track above this speed.</summary>
	public float		m_fRunSoundSpeed	= 5.0f;
	/// <summary>In a replay seen from a fixed camera the run sound is heard within this distance.</summary>
	public float		m_fHearDistance		= 60.0f;
	
	private GameManager		m_clsGameManager	= null;
	private CSoundManager	m_csSoundManager	= null;
	
	private List<HashSet<Object>> m_listContact = new List<HashSet<Object>>();
	private string		m_strCourseName		= string.Empty;
	
	private bool		m_isTopCrash		= false;
	private bool		m_isLeftCrash		= false;
	private bool		m_isRightCrash		= false;
	private bool		m_isCrashing		= false;
	private bool		m_isLand			= false;
	private bool		m_isBreak			= false;
	private bool		m_isBreakSignal		= false;
	private bool		m_isFinish			= false;
	private float		m_fSuddenRemain		= 0.0f;
	private float		m_fMountainRemain	= 0.0f;
	private float[]		m_fStarRemain		= new float[0];
	
	void Awake()
	{
		for( int ii=0; ii<PART_COUNT; ++ii )
		{
			m_listContact.Add(new HashSet<Object>());
		}
		
		for( int ii=0; ii<m_objEffectStar.Length; ++ii )
		{
			SetEffect(m_objEffectStar[ii], false);
		}
		
		if( GameObject.Find("SoundManager") )
		{
			m_csSoundManager = GameObject.Find("SoundManager").GetComponent<CSoundManager>();
		}
	}
	
	/// <summary>
	/// Binds to the course's GameManager ("GameManager" + course), which hears of landings,
	/// crashes and braking, and clears the effects of the last run.
	/// </summary>
	public void Init(int nCourse)
	{
		GameObject objGameManager = GameObject.Find("GameManager" + nCourse.ToString());
		if( objGameManager )
		{
			m_clsGameManager = objGameManager.GetComponent<GameManager>();
		}
		
		m_isTopCrash = false;
		m_isLeftCrash = false;
		m_isRightCrash = false;
		m_isCrashing = false;
		m_isLand = IsLandSkate();
		m_isBreakSignal = false;
		
		EffectAllStop();
	}
	
	//-------------------------------------------------------------------------------------
	// 물리 접촉
	
	void OnCollisionEnter(Collision collision)
	{
		Object objOther = GetOther(collision);
		
		foreach( ContactPoint cpContact in collision.contacts )
		{
			int nPart = GetPart(cpContact.thisCollider);
			if( nPart < 0 )
			{
				continue;
			}
			
			m_listContact[nPart].Add(objOther);
			
			// 스케이트가 닿은 코스 조각
			if( (nPart == PART_SKATE_LEFT || nPart == PART_SKATE_RIGHT) && 
				null != collision.gameObject && m_strCourseName != collision.gameObject.name )
			{
				m_strCourseName = collision.gameObject.name;
				
				if( m_clsGameManager )
				{
					m_clsGameManager.SetCourseActive(m_strCourseName);
				}
			}
		}
	}
	
	/// <summary>
	/// Ends the contact of the part named in the contacts, or (Unity gives none on exit) of
	/// every part touching that object.
	/// </summary>
	void OnCollisionExit(Collision collision)
	{
		Object objOther = GetOther(collision);
		
		bool isPart = false;
		foreach( ContactPoint cpContact in collision.contacts )
		{
			int nPart = GetPart(cpContact.thisCollider);
			if( nPart >= 0 )
			{
				m_listContact[nPart].Remove(objOther);
				isPart = true;
			}
		}
		
		if( !isPart )
		{
			foreach( HashSet<Object> setContact in m_listContact )
			{
				setContact.Remove(objOther);
			}
		}
	}
	
	private Object GetOther(Collision collision)
	{
		if( null != collision.collider )
		{
			return collision.collider;
		}
		
		return collision.gameObject;
	}
	
	private int GetPart(Collider colPart)
	{
		if( null == colPart )
		{
			return -1;
		}
		
		if( colPart == m_colSkateLeft )		return PART_SKATE_LEFT;
		if( colPart == m_colSkateRight )	return PART_SKATE_RIGHT;
		if( colPart == m_colCrashTop )		return PART_CRASH_TOP;
		if( colPart == m_colCrashLeft )		return PART_CRASH_LEFT;
		if( colPart == m_colCrashRight )	return PART_CRASH_RIGHT;
		
		return -1;
	}
	
	private bool IsContact(int nPart)
	{
		return m_listContact.Count > nPart && m_listContact[nPart].Count > 0;
	}
	
	//-------------------------------------------------------------------------------------
	// 상태
	
	/// <summary>A skate touches the track.</summary>
	public bool IsLandSkate()
	{
		return IsContact(PART_SKATE_LEFT) || IsContact(PART_SKATE_RIGHT);
	}
	
	/// <summary>Both skates are off the track (the sled is in the air).</summary>
	public bool IsAllLandSkate()
	{
		return !IsLandSkate();
	}
	
	/// <summary>The body (top, left or right) touches something.</summary>
	public bool IsCrash()
	{
		return IsContact(PART_CRASH_TOP) || IsContact(PART_CRASH_LEFT) || IsContact(PART_CRASH_RIGHT);
	}
	
	/// <summary>The top of the sled touches something: it lies upside down.</summary>
	public bool IsTopCrash()
	{
		return IsContact(PART_CRASH_TOP);
	}
	
	/// <summary>
	/// The effect bits of the moment: skates on the track, crashes, braking on the track, and
	/// the sudden-stop, mountain and finish effects while they last.
	/// </summary>
	public uint GetEffectInfo()
	{
		uint dwEffectOn = 0;
		
		if( IsContact(PART_CRASH_TOP) )		dwEffectOn |= EFFECT_CRASH_TOP;
		if( IsContact(PART_CRASH_LEFT) )	dwEffectOn |= EFFECT_CRASH_LEFT;
		if( IsContact(PART_CRASH_RIGHT) )	dwEffectOn |= EFFECT_CRASH_RIGHT;
		if( IsContact(PART_SKATE_LEFT) )	dwEffectOn |= EFFECT_SKATE_LEFT;
		if( IsContact(PART_SKATE_RIGHT) )	dwEffectOn |= EFFECT_SKATE_RIGHT;
		if( m_isBreak && IsLandSkate() )	dwEffectOn |= EFFECT_BREAK;
		if( m_fSuddenRemain > 0.0f )		dwEffectOn |= EFFECT_SUDDEN;
		if( m_fMountainRemain > 0.0f )		dwEffectOn |= EFFECT_MOUNTAIN;
		if( m_isFinish )					dwEffectOn |= EFFECT_FINISH;
		
		return dwEffectOn;
	}
	
	/// <summary>
	/// One physics step of a live run: turns contact changes into GameManager's crash, upside
	/// down, gravity and brake-signal calls and the speed display's crash kinds, plays the run
	/// sound, shows the effects and returns their bits. Nothing changes while the race is paused.
	/// </summary>
	public uint CrashProcess(float fDeltaTime)
	{
		if( m_clsGameManager && m_clsGameManager.m_eGameState == GAME_STATE.PAUSE )
		{
			return GetEffectInfo();
		}
		
		m_fSuddenRemain -= fDeltaTime;
		m_fMountainRemain -= fDeltaTime;
		
		bool isTopCrash = IsContact(PART_CRASH_TOP);
		bool isLeftCrash = IsContact(PART_CRASH_LEFT);
		bool isRightCrash = IsContact(PART_CRASH_RIGHT);
		bool isCrash = IsCrash();
		bool isLand = IsLandSkate();
		
		if( m_clsGameManager )
		{
			// 충돌 시작: 속도 표시에 부위 알림 (1.위 2.왼쪽 3.오른쪽)
			if( isTopCrash && !m_isTopCrash )
			{
				m_clsGameManager.ReduceSpeed(1);
				m_clsGameManager.SetUpsideDown(true);
			}
			if( isLeftCrash && !m_isLeftCrash )
			{
				m_clsGameManager.ReduceSpeed(2);
			}
			if( isRightCrash && !m_isRightCrash )
			{
				m_clsGameManager.ReduceSpeed(3);
			}
			
			if( isCrash != m_isCrashing )
			{
				m_clsGameManager.SetCrashAction(isCrash);
				if( !isCrash )
				{
					m_clsGameManager.ReduceSpeed(0);
				}
			}
			
			// 착지와 이륙: 충돌로 뜬 썰매는 점프 중력
			if( isLand && !m_isLand )
			{
				m_clsGameManager.SetUpsideDown(false);
				m_clsGameManager.SetGravity(false);
			}
			else if( !isLand && m_isLand && isCrash )
			{
				m_clsGameManager.SetGravity(true);
			}
			
			if( m_isBreak != m_isBreakSignal )
			{
				m_isBreakSignal = m_isBreak;
				m_clsGameManager.BreakSignal(m_isBreak);
			}
		}
		
		m_isTopCrash = isTopCrash;
		m_isLeftCrash = isLeftCrash;
		m_isRightCrash = isRightCrash;
		m_isCrashing = isCrash;
		m_isLand = isLand;
		
		if( m_csSoundManager && m_clsGameManager )
		{
			GAME_STATE eGameState = m_clsGameManager.m_eGameState;
			float fSpeed = m_clsGameManager.m_trsMove.rigidbody.velocity.magnitude;
			SetRunSound(isLand && fSpeed > m_fRunSoundSpeed && 
				(eGameState == GAME_STATE.START || eGameState == GAME_STATE.PLAY));
		}
		
		uint dwEffectOn = GetEffectInfo();
		ShowEffect(dwEffectOn, false);
		
		return dwEffectOn;
	}
	
	//-------------------------------------------------------------------------------------
	// GameManager 요청 효과
	
	/// <summary>Braking (ControlVisual sets it every step); its spray shows while a skate is on the track.</summary>
	public void BreakEffect(bool isOn)
	{
		m_isBreak = isOn;
	}
	
	/// <summary>The sparkle of the star gained (0..2) for m_fStarTime seconds.</summary>
	public void StarEffect(int nIndex)
	{
		if( nIndex < 0 || nIndex >= m_objEffectStar.Length )
		{
			return;
		}
		
		if( m_fStarRemain.Length != m_objEffectStar.Length )
		{
			m_fStarRemain = new float[m_objEffectStar.Length];
		}
		
		m_fStarRemain[nIndex] = m_fStarTime;
		SetEffect(m_objEffectStar[nIndex], true);
	}
	
	public void SuddenEffect()
	{
		m_fSuddenRemain = m_fSuddenTime;
	}
	
	public void MountainCrashEffect()
	{
		m_fMountainRemain = m_fMountainTime;
	}
	
	/// <summary>The finish effect of a successful run, until FinishOff.</summary>
	public void FinishOn(bool isSuccess)
	{
		m_isFinish = isSuccess;
	}
	
	public void FinishOff()
	{
		m_isFinish = false;
	}
	
	/// <summary>
	/// Every effect off (the contacts stay as the physics engine reported them) and the run
	/// sound stopped.
	/// </summary>
	public void EffectAllStop()
	{
		m_isBreak = false;
		m_isFinish = false;
		m_fSuddenRemain = 0.0f;
		m_fMountainRemain = 0.0f;
		
		for( int ii=0; ii<m_objEffectStar.Length; ++ii )
		{
			SetEffect(m_objEffectStar[ii], false);
		}
		m_fStarRemain = new float[m_objEffectStar.Length];
		
		ShowEffect(0, false);
		
		SetRunSound(false);
	}
	
	//-------------------------------------------------------------------------------------
	// 재생 사운드
	
	/// <summary>
	/// The run sound of a played-back frame: on while the shown bits have a skate on the track
	/// and the sled moves. dwOldEffectInfo is the caller's previous bits (GameManager passes 0).
	/// </summary>
	public void SoundManualEffect(float fSpeed, uint dwOldEffectInfo)
	{
		SetRunSound((m_dwShowEffect & EFFECT_SKATE_ALL) != 0 && fSpeed > m_fRunSoundSpeed);
	}
	
	/// <summary>
	/// As SoundManualEffect, for a replay: heard only while the camera is within m_fHearDistance.
	/// </summary>
	public void ReplaySoundEffect(float fSpeed, float fDistance, uint dwOldEffectInfo)
	{
		SetRunSound((m_dwShowEffect & EFFECT_SKATE_ALL) != 0 && fSpeed > m_fRunSoundSpeed && 
					fDistance < m_fHearDistance);
	}
	
	private void SetRunSound(bool isOn)
	{
		if( null == m_csSoundManager )
		{
			return;
		}
		
		if( isOn )
		{
			m_csSoundManager.PlayLoopSound(Define.SOUND_BOBRUN);
		}
		else
		{
			m_csSoundManager.StopLoopSound(Define.SOUND_BOBRUN);
		}
	}
	
	void Update()
	{
		for( int ii=0; ii<m_fStarRemain.Length && ii<m_objEffectStar.Length; ++ii )
		{
			if( m_fStarRemain[ii] > 0.0f )
			{
				m_fStarRemain[ii] -= Time.deltaTime;
				if( m_fStarRemain[ii] <= 0.0f )
				{
					SetEffect(m_objEffectStar[ii], false);
				}
			}
		}
	}
}
