using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the pointer into button states of the listed CUIBase elements. An element under the
/// pointer gets TS_DOWN on the frame it is first pressed, TS_DOWNED while held, TS_UP on the frame
/// the pointer is released or leaves it, then TS_NONE. A press that begins on an element and is
/// released on it sends the element's m_strFunction to its m_objTarget with the element's name.
/// Only listed, usable, non-static elements that are active in the hierarchy take touches.
/// </summary>
public class CInputManager : MonoBehaviour
{
	private List<CUIBase>	m_listUI		= new List<CUIBase>();	// touchable elements
	private List<CUIBase>	m_listPressed	= new List<CUIBase>();	// elements the current press began on
	private bool			m_isTouch		= false;				// a press began since the last ClearFrame

	void Update()
	{
		bool isDown		= Input.GetMouseButtonDown(0);
		bool isHeld		= Input.GetMouseButton(0);
		bool isUp		= Input.GetMouseButtonUp(0);
		Vector3 v3Pos	= Input.mousePosition;

		if(isDown)
		{
			m_isTouch = true;
			m_listPressed.Clear();
		}

		List<CUIBase> listClick = new List<CUIBase>();

		m_listUI.RemoveAll(ub => !ub);
		foreach(CUIBase ub in m_listUI.ToArray())
		{
			TOUCH_STATE eOld = ub.GetButtonState();
			bool isPressed = (eOld == TOUCH_STATE.TS_DOWN || eOld == TOUCH_STATE.TS_DOWNED);

			if(!IsTouchable(ub))
			{
				if(eOld != TOUCH_STATE.TS_NONE)
				{
					ub.SetButtonState(TOUCH_STATE.TS_NONE);
				}
				continue;
			}

			bool isOver = m_isTouch && IsHit(ub, v3Pos);
			if(isOver && isDown)
			{
				m_listPressed.Add(ub);
			}

			TOUCH_STATE eNew;
			if(isOver && isUp)
			{
				eNew = TOUCH_STATE.TS_UP;
				if(m_listPressed.Contains(ub))
				{
					listClick.Add(ub);
				}
			}
			else if(isOver && isHeld)
			{
				eNew = isPressed ? TOUCH_STATE.TS_DOWNED : TOUCH_STATE.TS_DOWN;
			}
			else
			{
				eNew = isPressed ? TOUCH_STATE.TS_UP : TOUCH_STATE.TS_NONE;
			}

			if(eNew != eOld)
			{
				ub.SetButtonState(eNew);
			}
		}

		if(isUp)
		{
			m_isTouch = false;
			m_listPressed.Clear();
		}

		// Handlers run after every state is set, since they may change the list.
		foreach(CUIBase ub in listClick)
		{
			if(ub.m_objTarget && !string.IsNullOrEmpty(ub.m_strFunction))
			{
				ub.m_objTarget.SendMessage(ub.m_strFunction, ub.gameObject.name);
			}
		}
	}

	private static bool IsTouchable(CUIBase ub)
	{
		return !ub.m_isNoUse && !ub.m_isStatic && ub.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// The pointer is within the element's centre +- half its size (screen pixels).
	/// </summary>
	private static bool IsHit(CUIBase ub, Vector3 v3Pos)
	{
		Vector3 v3Center	= ub.transform.position;
		Vector3 v3Size		= ub.transform.localScale;
		return Mathf.Abs(v3Pos.x - v3Center.x) <= Mathf.Abs(v3Size.x) / 2.0f &&
				Mathf.Abs(v3Pos.y - v3Center.y) <= Mathf.Abs(v3Size.y) / 2.0f;
	}

	/// <summary>
	/// Empties the list of touchable elements.
	/// </summary>
	public void SetUIList()
	{
		m_listUI.Clear();
		m_listPressed.Clear();
	}

	/// <summary>
	/// Adds the CUIBase elements under the active object of that name, inactive children included.
	/// </summary>
	public void SetUIList(string strObjName)
	{
		GameObject obj = GameObject.Find(strObjName);
		if(obj == null)
		{
			Define.LogWarning("SetUIList: no active object " + strObjName);
			return;
		}

		foreach(CUIBase ub in obj.GetComponentsInChildren<CUIBase>(true))
		{
			if(!m_listUI.Contains(ub))
			{
				m_listUI.Add(ub);
			}
		}
	}

	/// <summary>
	/// Turns touch on or off (use status) for every element under the object.
	/// </summary>
	public void SetStatus(GameObject obj, bool isUse)
	{
		foreach(CUIBase ub in obj.GetComponentsInChildren<CUIBase>(true))
		{
			ub.SetUseStatus(isUse);
		}
	}

	/// <summary>
	/// Drops the current press: listed elements go back to TS_NONE and a pointer still held counts
	/// for nothing until the next press.
	/// </summary>
	public void ClearFrame()
	{
		m_isTouch = false;
		m_listPressed.Clear();
		foreach(CUIBase ub in m_listUI)
		{
			if(ub)
			{
				ub.SetButtonState(TOUCH_STATE.TS_NONE);
			}
		}
	}

	/// <summary>
	/// Tilt for steering, -10 (left) to 10 (right): 10 per g along the device's y axis, which lies
	/// across the screen when the phone is held in landscape (its top to the left).
	/// </summary>
	public float GetGyroValue()
	{
		float fValue = -Input.acceleration.y * 10.0f;
		return Mathf.Clamp(fValue, -10.0f, 10.0f);
	}
}
