using UnityEngine;

/// <summary>
/// One recorded frame of a run, as GameManager.GetPlayData fills it and the play-data files hold
/// it (EventPlayData, XMLPlayData, XMLRacingData).
/// </summary>
public class ReplayData
{
	public int			m_nRecordTime;				// run time in ms
	public Vector3		m_v3ReplayPosition;
	public Quaternion	m_rotReplayRotation;
	public float		m_fSpeed;
	public string		m_strReplayAniName = string.Empty;
	public int			m_nReplayAniFrame;
	public uint			m_dwKeyInput;				// 4 left, 8 right, 16 foot push, 32 brake
	public uint			m_dwEffecOn;				// effect bits of EffectControl
	public float		m_fCharAngle;
	public float		m_fDistance;
	public GAME_STATE	m_eGameState = GAME_STATE.READY;
	public float		m_fAccelation;
	public float		m_fGyroValue;
	public bool			m_isWorldTime;				// the best time shown is the server's
	public int			m_nBestTime;				// best time shown, in ms
}
