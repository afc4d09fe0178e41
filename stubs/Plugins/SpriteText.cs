// Stand-in for the third-party text sprite (a text drawn as a mesh in the sprite camera's space).
// Nothing is drawn: it keeps its text, colour, alpha, character size and position.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public float characterSpacing = 1.0f;

	private string m_strText = string.Empty;
	private Color m_clrColor = Color.white;
	private float m_fCharacterSize = 1.0f;

	private bool m_isMove = false;
	private Vector3 m_v3MoveBy;		// the move under way, relative to where it began
	private Vector3 m_v3MoveDone;	// the part of it made so far
	private float m_fMoveTime;
	private float m_fMoveElapsed;

	/// <summary>The text shown.</summary>
	public string Text
	{
		get { return m_strText; }
	}

	/// <summary>The colour, alpha included.</summary>
	public Color Color
	{
		get { return m_clrColor; }
	}

	public float CharacterSize
	{
		get { return m_fCharacterSize; }
	}

	/// <summary>
	/// Asks the sprite camera, by message, to scale this text to the screen, as MeshUI does.
	/// </summary>
	void Start()
	{
		GameObject objSpriteCam = GameObject.Find("SpriteCamera");
		if (objSpriteCam)
		{
			objSpriteCam.SendMessage("SetTransformSpriteText", this);
		}
	}

	/// <summary>
	/// Moves linearly toward the end point of a Move.
	/// </summary>
	void Update()
	{
		if (!m_isMove)
		{
			return;
		}
		m_fMoveElapsed += Time.deltaTime;
		float fRate = (m_fMoveTime <= 0.0f) ? 1.0f : Mathf.Clamp01(m_fMoveElapsed / m_fMoveTime);
		Vector3 v3Step = m_v3MoveBy * fRate;
		transform.position += v3Step - m_v3MoveDone;	// relative: a position set meanwhile (the camera's scaling) is kept
		m_v3MoveDone = v3Step;
		if (fRate >= 1.0f)
		{
			m_isMove = false;
		}
	}

	public void SetText(string strText)
	{
		m_strText = strText;
	}

	public void SetText(string strText, Color clrColor)
	{
		m_strText = strText;
		m_clrColor = clrColor;
	}

	public void SetColor(Color clrColor)
	{
		m_clrColor = clrColor;
	}

	public void SetAlpha(float fAlpha)
	{
		m_clrColor.a = fAlpha;
	}

	public void SetCharacterSize(float fSize)
	{
		m_fCharacterSize = fSize;
	}

	/// <summary>The world position (sprite camera pixels, y up).</summary>
	public Vector3 GetPosition()
	{
		return transform.position;
	}

	/// <summary>
	/// Moves by v2Move over fTime seconds. A move that starts while one is under way adds to its
	/// end point.
	/// </summary>
	public void Move(Vector2 v2Move, float fTime)
	{
		m_v3MoveBy = (m_isMove ? m_v3MoveBy - m_v3MoveDone : Vector3.zero) + new Vector3(v2Move.x, v2Move.y, 0.0f);
		m_v3MoveDone = Vector3.zero;
		m_fMoveTime = fTime;
		m_fMoveElapsed = 0.0f;
		m_isMove = true;
	}
}
