using UnityEngine;

/// <summary>
/// Shows a sled's effects from effect bits: the ghost racer's from its recorded frames, and (as
/// the base of EffectControl) the player's. The bits are the ones replays record in
/// ReplayData.m_dwEffecOn; each bit shows one effect object.
/// </summary>
public class EffectRender : MonoBehaviour
{
	public const uint EFFECT_CRASH_TOP		= 1u;	// 윗면 충돌 (뒤집힘)
	public const uint EFFECT_CRASH_LEFT		= 2u;	// 왼쪽 벽 충돌
	public const uint EFFECT_CRASH_RIGHT	= 4u;	// 오른쪽 벽 충돌
	public const uint EFFECT_SKATE_LEFT		= 8u;	// 왼쪽 스케이트 얼음 접지
	public const uint EFFECT_SKATE_RIGHT	= 16u;	// 오른쪽 스케이트 얼음 접지
	public const uint EFFECT_BREAK			= 32u;	// 브레이크
	public const uint EFFECT_SUDDEN			= 64u;	// 급정지 (터짐)
	public const uint EFFECT_MOUNTAIN		= 128u;	// 산 충돌
	public const uint EFFECT_FINISH			= 256u;	// 골인 성공
	
	public const uint EFFECT_CRASH_ALL		= EFFECT_CRASH_TOP | EFFECT_CRASH_LEFT | EFFECT_CRASH_RIGHT;
	public const uint EFFECT_SKATE_ALL		= EFFECT_SKATE_LEFT | EFFECT_SKATE_RIGHT;
	
	public GameObject	m_objEffectCrashTop		= null;
	public GameObject	m_objEffectCrashLeft	= null;
	public GameObject	m_objEffectCrashRight	= null;
	public GameObject	m_objEffectSkateLeft	= null;
	public GameObject	m_objEffectSkateRight	= null;
	public GameObject	m_objEffectBreak		= null;
	public GameObject	m_objEffectSudden		= null;
	public GameObject	m_objEffectMountain		= null;
	public GameObject	m_objEffectFinish		= null;
	/// <summary>Sparks thrown at the lens: shown on a crash only when the camera rides with the sled.</summary>
	public GameObject	m_objEffectScreenCrash	= null;
	
	/// <summary>The bits shown last.</summary>
	protected uint		m_dwShowEffect			= 0;
	
	void Start()
	{
		ShowEffect(0, false);
	}
	
	/// <summary>
	/// Shows the effects of the bits (a recorded frame's m_dwEffecOn). isFollowCam: the camera
	/// rides with the sled (REPLAYMODE 0).
	/// </summary>
	public void ManualEffect(uint dwEffectOn, bool isFollowCam)
	{
		ShowEffect(dwEffectOn, isFollowCam);
	}
	
	protected void ShowEffect(uint dwEffectOn, bool isFollowCam)
	{
		m_dwShowEffect = dwEffectOn;
		
		SetEffect(m_objEffectCrashTop,		(dwEffectOn & EFFECT_CRASH_TOP) != 0);
		SetEffect(m_objEffectCrashLeft,		(dwEffectOn & EFFECT_CRASH_LEFT) != 0);
		SetEffect(m_objEffectCrashRight,	(dwEffectOn & EFFECT_CRASH_RIGHT) != 0);
		SetEffect(m_objEffectSkateLeft,		(dwEffectOn & EFFECT_SKATE_LEFT) != 0);
		SetEffect(m_objEffectSkateRight,	(dwEffectOn & EFFECT_SKATE_RIGHT) != 0);
		SetEffect(m_objEffectBreak,			(dwEffectOn & EFFECT_BREAK) != 0);
		SetEffect(m_objEffectSudden,		(dwEffectOn & EFFECT_SUDDEN) != 0);
		SetEffect(m_objEffectMountain,		(dwEffectOn & EFFECT_MOUNTAIN) != 0);
		SetEffect(m_objEffectFinish,		(dwEffectOn & EFFECT_FINISH) != 0);
		SetEffect(m_objEffectScreenCrash,	isFollowCam && (dwEffectOn & EFFECT_CRASH_ALL) != 0);
	}
	
	protected void SetEffect(GameObject objEffect, bool isOn)
	{
		if( objEffect && objEffect.activeSelf != isOn )
		{
			objEffect.SetActive(isOn);
		}
	}
}
