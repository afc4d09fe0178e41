using UnityEngine;
using System;

/// <summary>
/// Places the main (normal) camera of a course. Each camera index has a place in the scene
/// (m_trsCamPos: 0 count-down, 1 start, 3 finish, 6 data-play start, ...); index 2 is the ride
/// view, which follows the sled from behind and above its travel direction at the offset of the
/// chosen CAMERA_FOLLOW mode. At a fixed place the camera keeps the place's rotation, or turns
/// to the sled while m_isFixedLook. Nothing moves while m_isCameraMove is off, while m_isNoTouch
/// (the scene is being left) or while the race is paused.
/// </summary>
public class CameraControl : MonoBehaviour
{
	public const int CAMERA_INDEX_FOLLOW = 2;
	
	public Transform	m_trsMainCam		= null;
	/// <summary>The sled followed. Init takes GameManager's m_trsMove.</summary>
	public Transform	m_trsTarget			= null;
	public Transform[]	m_trsCamPos			= null;
	
	public bool			m_isCameraMove		= false;
	public bool			m_isFixedLook		= false;
	public bool			m_isNoTouch			= false;
	
	/// <summary>Offsets of the ride view per CAMERA_FOLLOW: x to the side, y up, z along the travel (negative is behind).</summary>
	public Vector3		m_v3OffsetNormal	= new Vector3(0.0f, 3.0f, -10.0f);
	public Vector3		m_v3OffsetZoom		= new Vector3(0.0f, 2.0f, -6.0f);
	public Vector3		m_v3OffsetHigh		= new Vector3(0.0f, 12.0f, -16.0f);
	public Vector3		m_v3OffsetEye		= new Vector3(0.0f, 1.2f, -1.0f);
	/// <summary>Share of the way to the ride place covered per second.</summary>
	public float		m_fFollowRate		= 10.0f;
	
	private GameManager		m_clsGameManager	= null;
	private int				m_nCamIndex			= 0;
	private CAMERA_FOLLOW	m_eCameraMode		= CAMERA_FOLLOW.CAMERA_NORMAL;
	private Vector3			m_v3Offset			= new Vector3(0.0f, 3.0f, -10.0f);
	private Vector3			m_v3FromOffset		= new Vector3(0.0f, 3.0f, -10.0f);
	private float			m_fModeTime			= 0.0f;
	private float			m_fModeDuration		= 0.0f;
	private byte			m_bCourseKind		= 0;
	private bool			m_isFail			= false;
	
	/// <summary>
	/// Binds the camera to the course's GameManager ("GameManager" + course) and its sled, and
	/// resets it to the normal ride mode at index 0.
	/// </summary>
	public void Init(int nCourse, bool isCameraMove)
	{
		GameObject objGameManager = GameObject.Find("GameManager" + nCourse.ToString());
		if( objGameManager )
		{
			m_clsGameManager = objGameManager.GetComponent<GameManager>();
			if( m_clsGameManager )
			{
				m_trsTarget = m_clsGameManager.m_trsMove;
			}
		}
		
		m_isCameraMove = isCameraMove;
		m_isFixedLook = false;
		m_isNoTouch = false;
		m_isFail = false;
		m_nCamIndex = 0;
		m_bCourseKind = 0;
		
		m_eCameraMode = CAMERA_FOLLOW.CAMERA_NORMAL;
		m_v3Offset = m_v3OffsetNormal;
		m_v3FromOffset = m_v3OffsetNormal;
		m_fModeTime = 0.0f;
		m_fModeDuration = 0.0f;
	}
	
	/// <summary>
	/// Puts the camera at the place of that index at once (for the ride view: behind the sled).
	/// </summary>
	public void SetCameraPos(int nIndex)
	{
		m_nCamIndex = nIndex;
		m_isFail = false;
		
		if( null == m_trsMainCam )
		{
			return;
		}
		
		if( nIndex == CAMERA_INDEX_FOLLOW )
		{
			if( m_trsTarget )
			{
				m_trsMainCam.position = GetFollowPos();
				LookAtTarget();
			}
		}
		else if( nIndex < m_trsCamPos.Length && m_trsCamPos[nIndex] )
		{
			m_trsMainCam.position = m_trsCamPos[nIndex].position;
			m_trsMainCam.rotation = m_trsCamPos[nIndex].rotation;
		}
	}
	
	/// <summary>
	/// Puts the camera at a world point looking at the sled; the index (and its following) stays.
	/// </summary>
	public void SetCameraPos(Vector3 v3Position)
	{
		m_isFail = false;
		
		if( null == m_trsMainCam )
		{
			return;
		}
		
		m_trsMainCam.position = v3Position;
		LookAtTarget();
	}
	
	/// <summary>
	/// Changes the ride view's mode, blending its offset over fTime seconds, and lets GameManager
	/// switch between the normal and the real camera for it.
	/// </summary>
	public void SetCameraMode(CAMERA_FOLLOW eCameraMode, float fTime)
	{
		if( m_eCameraMode == eCameraMode )
		{
			return;
		}
		
		m_eCameraMode = eCameraMode;
		m_v3FromOffset = m_v3Offset;
		m_fModeTime = 0.0f;
		m_fModeDuration = fTime;
		
		if( m_clsGameManager )
		{
			m_clsGameManager.CheckCameraChange(eCameraMode);
		}
	}
	
	/// <summary>
	/// The course piece under the sled; in a loop (Rot360) the ride view turns with the sled.
	/// </summary>
	public void SetCourseKind(byte bCourseKind)
	{
		m_bCourseKind = bCourseKind;
	}
	
	/// <summary>
	/// A failed run: the camera stays where it is and watches the sled.
	/// </summary>
	public void SetCameraFail()
	{
		m_isFail = true;
	}
	
	void LateUpdate()
	{
		if( m_isNoTouch || !m_isCameraMove || null == m_trsMainCam || null == m_trsTarget )
		{
			return;
		}
		
		if( m_clsGameManager && m_clsGameManager.m_eGameState == GAME_STATE.PAUSE )
		{
			return;
		}
		
		float fDeltaTime = Time.deltaTime;
		
		// 모드 전환 보간
		m_fModeTime += fDeltaTime;
		Vector3 v3ModeOffset = GetModeOffset(m_eCameraMode);
		if( m_fModeTime >= m_fModeDuration )
		{
			m_v3Offset = v3ModeOffset;
		}
		else
		{
			m_v3Offset = m_v3FromOffset + (v3ModeOffset - m_v3FromOffset) * (m_fModeTime / m_fModeDuration);
		}
		
		if( m_isFail )
		{
			LookAtTarget();
		}
		else if( m_nCamIndex == CAMERA_INDEX_FOLLOW )
		{
			float fRate = Math.Min(1.0f, fDeltaTime * m_fFollowRate);
			Vector3 v3Pos = m_trsMainCam.position;
			m_trsMainCam.position = v3Pos + (GetFollowPos() - v3Pos) * fRate;
			LookAtTarget();
		}
		else if( m_isFixedLook )
		{
			LookAtTarget();
		}
	}
	
	private Vector3 GetModeOffset(CAMERA_FOLLOW eCameraMode)
	{
		switch( eCameraMode )
		{
			case CAMERA_FOLLOW.CAMERA_ZOOM:		return m_v3OffsetZoom;
			case CAMERA_FOLLOW.CAMERA_HIGH:		return m_v3OffsetHigh;
			case CAMERA_FOLLOW.CAMERA_EYEMODE:	return m_v3OffsetEye;
		}
		
		return m_v3OffsetNormal;
	}
	
	private Vector3 GetUp()
	{
		return (m_bCourseKind == Define.COURSEKIND_ROT360) ? m_trsTarget.up : Vector3.up;
	}
	
	/// <summary>
	/// The ride place: the offset taken along the sled's travel (its velocity, or -right, the way
	/// it starts off), the up direction and the side.
	/// </summary>
	private Vector3 GetFollowPos()
	{
		Vector3 v3Dir = (-1.0f) * m_trsTarget.right;
		Rigidbody rbTarget = m_trsTarget.rigidbody;
		if( null != rbTarget && rbTarget.velocity.magnitude > 1.0f )
		{
			v3Dir = rbTarget.velocity.normalized;
		}
		
		Vector3 v3Up = GetUp();
		Vector3 v3Side = Vector3.Cross(v3Up, v3Dir).normalized;
		
		return m_trsTarget.position + v3Side * m_v3Offset.x + v3Up * m_v3Offset.y + v3Dir * m_v3Offset.z;
	}
	
	private void LookAtTarget()
	{
		if( null == m_trsTarget || null == m_trsMainCam )
		{
			return;
		}
		
		Vector3 v3Look = m_trsTarget.position - m_trsMainCam.position;
		if( v3Look.magnitude > 0.0001f )
		{
			m_trsMainCam.rotation = Quaternion.LookRotation(v3Look, GetUp());
		}
	}
}
