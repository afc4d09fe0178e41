using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "SoundManager" object kept across scenes. It decides which music and which sound effects
/// play, by Define's SOUND_* and BGM_* ids, honouring the BGM and effect switches of the options.
/// The clips are blank, so what plays is kept as plain state: the requested BGM, and the effect
/// sounds that are playing (one-shots until their length has passed, loops until stopped).
/// </summary>
public class CSoundManager : MonoBehaviour
{
	public bool		m_isBGM_On			= true;
	public bool		m_isSound_On		= true;
	
	/// <summary>Seconds a one-shot sound plays before it ends by itself.</summary>
	public float	m_fSoundLength		= 1.0f;
	
	/// <summary>The music last asked for (-1 none). It is heard while the BGM switch is on.</summary>
	public int		m_nBGM				= -1;
	
	private class CPlaySound
	{
		public int		m_nSoundID;
		public bool		m_isLoop;
		public float	m_fRemainTime;
		public bool		m_isPause;
	}
	
	private List<CPlaySound> m_listSound = new List<CPlaySound>();
	
	void Update()
	{
		float fDeltaTime = Time.deltaTime;
		
		for( int ii=m_listSound.Count - 1; ii>=0; --ii )
		{
			CPlaySound csSound = m_listSound[ii];
			if( csSound.m_isLoop || csSound.m_isPause )
			{
				continue;
			}
			
			csSound.m_fRemainTime -= fDeltaTime;
			if( csSound.m_fRemainTime <= 0.0f )
			{
				m_listSound.RemoveAt(ii);
			}
		}
	}
	
	public void PlayBGM(int nBGM)
	{
		if( m_nBGM != nBGM )
		{
			Define.Log("PlayBGM = " + nBGM + " On = " + m_isBGM_On);
		}
		
		m_nBGM = nBGM;
	}
	
	public void StopBGM()
	{
		m_nBGM = -1;
	}
	
	/// <summary>
	/// The BGM switch on: the music asked for last (if any) is heard again.
	/// </summary>
	public void BGM_On()
	{
		m_isBGM_On = true;
	}
	
	public void BGM_Off()
	{
		m_isBGM_On = false;
	}
	
	/// <summary>
	/// The effect switch off silences every effect sound; while off none starts.
	/// </summary>
	public void Sound_On()
	{
		m_isSound_On = true;
	}
	
	public void Sound_Off()
	{
		m_isSound_On = false;
		
		StopAllSound();
	}
	
	/// <summary>
	/// Plays a one-shot effect sound. The same sound asked again starts over.
	/// </summary>
	public void PlaySound(int nSoundID)
	{
		if( !m_isSound_On )
		{
			return;
		}
		
		StartSound(nSoundID, false).m_fRemainTime = m_fSoundLength;
	}
	
	public void StopSound(int nSoundID)
	{
		m_listSound.RemoveAll(csSound => csSound.m_nSoundID == nSoundID && !csSound.m_isLoop);
	}
	
	/// <summary>
	/// Starts a looping effect sound unless it already plays; it plays until StopLoopSound.
	/// </summary>
	public void PlayLoopSound(int nSoundID)
	{
		if( !m_isSound_On )
		{
			return;
		}
		
		StartSound(nSoundID, true);
	}
	
	public void StopLoopSound(int nSoundID)
	{
		m_listSound.RemoveAll(csSound => csSound.m_nSoundID == nSoundID && csSound.m_isLoop);
	}
	
	/// <summary>
	/// Stops every effect sound, one-shots and loops. The music is left as it is.
	/// </summary>
	public void StopAllSound()
	{
		m_listSound.Clear();
	}
	
	/// <summary>
	/// Pauses (or resumes) every effect sound playing now. Sounds started while paused play as usual.
	/// </summary>
	public void PauseAllSound(bool isPause)
	{
		foreach( CPlaySound csSound in m_listSound )
		{
			csSound.m_isPause = isPause;
		}
	}
	
	/// <summary>
	/// The playing sound of that id and kind, added if there is none, and not paused.
	/// </summary>
	private CPlaySound StartSound(int nSoundID, bool isLoop)
	{
		CPlaySound csSound = FindSound(nSoundID, isLoop);
		if( null == csSound )
		{
			csSound = new CPlaySound();
			csSound.m_nSoundID = nSoundID;
			csSound.m_isLoop = isLoop;
			m_listSound.Add(csSound);
		}
		
		csSound.m_isPause = false;
		return csSound;
	}
	
	private CPlaySound FindSound(int nSoundID, bool isLoop)
	{
		return m_listSound.Find(csSound => csSound.m_nSoundID == nSoundID && csSound.m_isLoop == isLoop);
	}
}
