using UnityEngine;

/// <summary>
/// One UI element drawn by the sprite camera. Its transform is in screen pixels (position = centre,
/// localScale x/y = size, y up). The game's own calls (GetPosition, SetPosition, Move, SetScale,
/// ScaleChange) use pixels of an 800x480 reference screen from the top left, y down:
/// x = px * 800 / Screen.width, y = (Screen.height - py) * 480 / Screen.height.
/// On a click CInputManager sends m_strFunction to m_objTarget with this object's name.
/// </summary>
public class CUIBase : MonoBehaviour
{
	public GameObject	m_objTarget		= null;			// receives the click message
	public string		m_strFunction	= string.Empty;	// name of the handler method
	public Texture[]	m_texState		= null;			// index = TEXTURE_STATE, then TS_TEXn = n
	public bool			m_isNoUse		= false;		// takes no touch and shows the nouse texture
	public bool			m_isStatic		= false;		// a picture: takes no touch

	private TOUCH_STATE	m_eButtonState	= TOUCH_STATE.TS_NONE;	// live touch state (CInputManager)
	private TOUCH_STATE	m_eManualState	= TOUCH_STATE.TS_NONE;	// state shown by the game; TS_NONE follows touch

	// What the element shows (nothing is drawn here; the host and tests read these).
	internal Texture	m_texShow		= null;
	internal float		m_fAlpha		= 1.0f;

	// The elements are laid out on the same 800x480 reference screen as UIControl's IMGUI (the
	// course bar runs x 390..730, the course list clips at y 390).
	private const float	GUI_WIDTH		= 800.0f;
	private const float	GUI_HEIGHT		= 480.0f;

	private bool		m_isBaseSet		= false;
	private Vector2		m_v2BasePos;
	private Vector2		m_v2BaseScale;

	private bool		m_isFade		= false;
	private float		m_fFadeFrom;
	private float		m_fFadeTo;
	private float		m_fFadeTime;
	private float		m_fFadeElapsed;

	private bool		m_isMove		= false;
	private Vector2		m_v2MoveFrom;
	private Vector2		m_v2MoveTo;
	private float		m_fMoveTime;
	private float		m_fMoveElapsed;

	private bool		m_isScale		= false;
	private Vector2		m_v2ScaleFrom;
	private Vector2		m_v2ScaleTo;
	private float		m_fScaleTime;
	private float		m_fScaleElapsed;

	void Awake()
	{
		SetBase();
		Refresh();
	}

	void Update()
	{
		float fDelta = Time.deltaTime;

		if(m_isFade)
		{
			m_fFadeElapsed += fDelta;
			float fRate = (m_fFadeTime > 0.0f) ? Mathf.Clamp01(m_fFadeElapsed / m_fFadeTime) : 1.0f;
			m_fAlpha = m_fFadeFrom + (m_fFadeTo - m_fFadeFrom) * fRate;
			m_isFade = fRate < 1.0f;
		}

		if(m_isMove)
		{
			m_fMoveElapsed += fDelta;
			float fRate = (m_fMoveTime > 0.0f) ? Mathf.Clamp01(m_fMoveElapsed / m_fMoveTime) : 1.0f;
			SetPositionNow(m_v2MoveFrom + (m_v2MoveTo - m_v2MoveFrom) * fRate);
			m_isMove = fRate < 1.0f;
		}

		if(m_isScale)
		{
			m_fScaleElapsed += fDelta;
			float fRate = (m_fScaleTime > 0.0f) ? Mathf.Clamp01(m_fScaleElapsed / m_fScaleTime) : 1.0f;
			SetScaleNow(m_v2ScaleFrom + (m_v2ScaleTo - m_v2ScaleFrom) * fRate);
			m_isScale = fRate < 1.0f;
		}
	}

	//------------------------------------------------------------------------------------
	// Textures and display
	//------------------------------------------------------------------------------------
	public void SetTexture(TEXTURE_STATE eState, Texture tex)
	{
		int nIndex = (int)eState;
		if(m_texState == null || m_texState.Length <= nIndex)
		{
			System.Array.Resize(ref m_texState, nIndex + 1);
		}
		m_texState[nIndex] = tex;
		Refresh();
	}

	public void SetNormalTexture(Texture tex)
	{
		SetTexture(TEXTURE_STATE.normal, tex);
	}

	/// <summary>
	/// Shows the texture of a state (TS_TEXn is texture n) and holds it, as SetButtonManualState.
	/// </summary>
	public void SetTextureDisplay(TOUCH_STATE eState)
	{
		SetButtonManualState(eState);
	}

	/// <summary>
	/// Holds the shown texture at that state's (TS_NORMAL normal, TS_ON hover, TS_DOWN armed,
	/// TS_NOUSE nouse, TS_TEXn texture n); TS_NONE lets the touch and use state choose again.
	/// </summary>
	public void SetButtonManualState(TOUCH_STATE eState)
	{
		m_eManualState = eState;
		Refresh();
	}

	public TOUCH_STATE GetButtonManualState()
	{
		return m_eManualState;
	}

	public void SetButtonState(TOUCH_STATE eState)
	{
		m_eButtonState = eState;
		Refresh();
	}

	public TOUCH_STATE GetButtonState()
	{
		return m_eButtonState;
	}

	/// <summary>
	/// An unusable element takes no touch, drops its touch state and shows its nouse texture.
	/// </summary>
	public void SetUseStatus(bool isUse)
	{
		m_isNoUse = !isUse;
		if(m_isNoUse)
		{
			m_eButtonState = TOUCH_STATE.TS_NONE;
		}
		Refresh();
	}

	public void SetStatic(bool isStatic)
	{
		m_isStatic = isStatic;
	}

	/// <summary>
	/// Index into m_texState of the texture that the state shows.
	/// </summary>
	private static int GetTextureIndex(TOUCH_STATE eState)
	{
		switch(eState)
		{
		case TOUCH_STATE.TS_ON:
			return (int)TEXTURE_STATE.hover;
		case TOUCH_STATE.TS_DOWN:
		case TOUCH_STATE.TS_DOWNED:
			return (int)TEXTURE_STATE.armed;
		case TOUCH_STATE.TS_NOUSE:
		case TOUCH_STATE.TS_INACTIVE:
			return (int)TEXTURE_STATE.nouse;
		default:
			if(eState >= TOUCH_STATE.TS_TEX0)
			{
				return eState - TOUCH_STATE.TS_TEX0;
			}
			return (int)TEXTURE_STATE.normal;
		}
	}

	private void Refresh()
	{
		int nIndex;
		if(m_eManualState != TOUCH_STATE.TS_NONE)
		{
			nIndex = GetTextureIndex(m_eManualState);
		}
		else if(m_isNoUse)
		{
			nIndex = (int)TEXTURE_STATE.nouse;
		}
		else
		{
			nIndex = GetTextureIndex(m_eButtonState);
		}

		m_texShow = (m_texState != null && nIndex < m_texState.Length) ? m_texState[nIndex] : null;
	}

	//------------------------------------------------------------------------------------
	// Alpha and fades
	//------------------------------------------------------------------------------------
	public void SetAlpha(float fAlpha)
	{
		m_isFade = false;
		m_fAlpha = fAlpha;
	}

	/// <summary>
	/// Alpha from 0 to 1 over fTime seconds.
	/// </summary>
	public void FadeIn(float fTime)
	{
		StartFade(0.0f, 1.0f, fTime);
	}

	/// <summary>
	/// Alpha from 1 to 0 over fTime seconds.
	/// </summary>
	public void FadeOut(float fTime)
	{
		StartFade(1.0f, 0.0f, fTime);
	}

	private void StartFade(float fFrom, float fTo, float fTime)
	{
		m_fFadeFrom = fFrom;
		m_fFadeTo = fTo;
		m_fFadeTime = fTime;
		m_fFadeElapsed = 0.0f;
		m_fAlpha = fFrom;
		m_isFade = true;
	}

	//------------------------------------------------------------------------------------
	// Position and scale (design pixels, y down)
	//------------------------------------------------------------------------------------
	private static float ScaleX()
	{
		return Screen.width / GUI_WIDTH;
	}

	private static float ScaleY()
	{
		return Screen.height / GUI_HEIGHT;
	}

	/// <summary>
	/// Keeps the position and size the element started from.
	/// </summary>
	private void SetBase()
	{
		if(m_isBaseSet)
		{
			return;
		}
		m_isBaseSet = true;
		m_v2BasePos = GetPosition();
		m_v2BaseScale = GetScale();
	}

	public Vector2 GetPosition()
	{
		Vector3 v3Pos = transform.position;
		return new Vector2(v3Pos.x / ScaleX(), (Screen.height - v3Pos.y) / ScaleY());
	}

	private Vector2 GetScale()
	{
		Vector3 v3Scale = transform.localScale;
		return new Vector2(v3Scale.x / ScaleX(), v3Scale.y / ScaleY());
	}

	public Vector2 GetBasePosition()
	{
		SetBase();
		return m_v2BasePos;
	}

	public Vector2 GetBaseScale()
	{
		SetBase();
		return m_v2BaseScale;
	}

	/// <summary>
	/// Places the element at once, ending a move under way.
	/// </summary>
	public void SetPosition(Vector2 v2Pos)
	{
		SetBase();
		m_isMove = false;
		SetPositionNow(v2Pos);
	}

	public void SetScale(Vector2 v2Scale)
	{
		SetBase();
		m_isScale = false;
		SetScaleNow(v2Scale);
	}

	/// <summary>
	/// Moves by v2Move over fTime seconds. A move that starts while one is under way adds to its
	/// end point.
	/// </summary>
	public void Move(Vector2 v2Move, float fTime)
	{
		SetBase();
		Vector2 v2Pos = GetPosition();
		m_v2MoveTo = (m_isMove ? m_v2MoveTo : v2Pos) + v2Move;
		m_v2MoveFrom = v2Pos;
		m_fMoveTime = fTime;
		m_fMoveElapsed = 0.0f;
		m_isMove = true;
	}

	/// <summary>
	/// Sizes the element from v2From to v2To over fTime seconds.
	/// </summary>
	public void ScaleChange(Vector2 v2From, Vector2 v2To, float fTime)
	{
		SetBase();
		m_v2ScaleFrom = v2From;
		m_v2ScaleTo = v2To;
		m_fScaleTime = fTime;
		m_fScaleElapsed = 0.0f;
		m_isScale = true;
		SetScaleNow(v2From);
	}

	private void SetPositionNow(Vector2 v2Pos)
	{
		Vector3 v3Pos = transform.position;
		v3Pos.x = v2Pos.x * ScaleX();
		v3Pos.y = Screen.height - v2Pos.y * ScaleY();
		transform.position = v3Pos;
	}

	private void SetScaleNow(Vector2 v2Scale)
	{
		Vector3 v3Scale = transform.localScale;
		v3Scale.x = v2Scale.x * ScaleX();
		v3Scale.y = v2Scale.y * ScaleY();
		transform.localScale = v3Scale;
	}
}
