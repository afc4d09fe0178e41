using UnityEngine;

/// <summary>
/// Plays one named clip at a time on its object (the rider, the stars, moving course pieces).
/// The clips themselves are blank, so a clip is its name, its length and how far it has played.
/// A clip that does not loop ends after its length (scaled by the speed); then the next clip
/// plays if one was given, else the idle clip (looping) if asked for, else nothing plays.
/// Starting the clip that is already playing does not rewind it, as Unity's Play does not.
/// </summary>
public class ObjAnimation : MonoBehaviour
{
	public float	m_fDefaultAniSpeed	= 1.0f;
	public bool		m_isDefalutLoop		= true;
	
	/// <summary>Length in seconds of every clip.</summary>
	public float	m_fDefaultAniLength	= 1.0f;
	
	/// <summary>The clip started last (kept after it ends or is stopped).</summary>
	public string	m_szCurAniName		= string.Empty;
	
	private string	m_szNextAniName		= string.Empty;
	private string	m_szIdleAniName		= string.Empty;
	private bool	m_isLoop			= false;
	private bool	m_isIdle			= false;
	private bool	m_isPlaying			= false;
	private bool	m_isPause			= false;
	private float	m_fAniSpeed			= 1.0f;
	private float	m_fAniTime			= 0.0f;
	
	public void Start(string strAniName)
	{
		Start(strAniName, string.Empty, m_isDefalutLoop, string.Empty, false);
	}
	
	public void Start(string strAniName, string strNextAniName, bool isLoop)
	{
		Start(strAniName, strNextAniName, isLoop, string.Empty, false);
	}
	
	/// <summary>
	/// Plays strAniName (looping or once). When a clip played once ends, strNextAniName plays
	/// once if given, and then strIdleAniName loops if isIdle.
	/// </summary>
	public void Start(string strAniName, string strNextAniName, bool isLoop, string strIdleAniName, bool isIdle)
	{
		if( !IsPlaying(strAniName) )
		{
			m_szCurAniName = strAniName;
			m_fAniTime = 0.0f;
			m_fAniSpeed = m_fDefaultAniSpeed;
			m_isPlaying = true;
		}
		
		m_szNextAniName = strNextAniName;
		m_isLoop = isLoop;
		m_szIdleAniName = strIdleAniName;
		m_isIdle = isIdle;
	}
	
	public bool IsPlaying(string strAniName)
	{
		return m_isPlaying && !string.IsNullOrEmpty(strAniName) && m_szCurAniName == strAniName;
	}
	
	public void Stop()
	{
		m_isPlaying = false;
		m_fAniTime = 0.0f;
	}
	
	/// <summary>
	/// Holds the clip where it is (it still counts as playing) until Pause(false).
	/// </summary>
	public void Pause(bool isPause)
	{
		m_isPause = isPause;
	}
	
	/// <summary>
	/// Speed of the playing clip: 1 is its own pace, 0 holds it. A newly started clip plays at
	/// m_fDefaultAniSpeed.
	/// </summary>
	public void SetAniSpeed(float fSpeed)
	{
		m_fAniSpeed = fSpeed;
	}
	
	void Update()
	{
		if( !m_isPlaying || m_isPause )
		{
			return;
		}
		
		m_fAniTime += Time.deltaTime * m_fAniSpeed;
		
		float fLength = m_fDefaultAniLength;
		if( m_fAniTime < fLength )
		{
			return;
		}
		
		if( m_isLoop )
		{
			m_fAniTime = (fLength > 0.0f) ? (m_fAniTime % fLength) : 0.0f;
			return;
		}
		
		// 끝난 애니 다음 처리
		string strIdleAniName = m_szIdleAniName;
		bool isIdle = m_isIdle;
		
		m_isPlaying = false;
		m_fAniTime = fLength;
		
		if( !string.IsNullOrEmpty(m_szNextAniName) )
		{
			Start(m_szNextAniName, string.Empty, false, strIdleAniName, isIdle);
		}
		else if( isIdle && !string.IsNullOrEmpty(strIdleAniName) )
		{
			Start(strIdleAniName, string.Empty, true, string.Empty, false);
		}
	}
}
