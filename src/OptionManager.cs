/*
 * Handles the option panel. Each button changes one field of CXMLManager's option data, rewrites
 * every SpriteText under "OptionBack" whose name contains the matching keyword, and applies any
 * side effect such as sound on or off, vibration or the gyro hint. SetOptionData is called with
 * slot 1 for BGM, 2 for effects, 3 for control, 5 for camera and 6 for vibration. FixedUpdate
 * tilts a phone model from the gyro while a tilt control mode is selected. Every button method
 * returns early while a scene load is pending.
 */
using UnityEngine;

public class OptionManager : MonoBehaviour
{
	public GameObject	m_objGyroObject		= null;
	public SpriteText	m_sptGyroExplain	= null;
	
	public GameObject	m_objPhoneStatus	= null;
	
	private CSoundManager 	m_csSoundManager	= null;
	private CInputManager	m_csInputManager	= null;
	
	void Start ()
	{
		if(GameObject.Find("SoundManager"))
		{
			m_csSoundManager	= GameObject.Find("SoundManager").GetComponent<CSoundManager>();	
		}
		
		if(GameObject.Find("InputManager"))
		{
			m_csInputManager	= GameObject.Find("InputManager").GetComponent<CInputManager>();	
		}
	}
	
	void FixedUpdate()
	{
		// Option data is read on every physics step; control mode 0 (buttons) skips the gyro
		// display.
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		if(cCOptionData.m_nControl != 0)
		{
			DisplayPhoneGyro();
		}
	}
	
	public void BGMButton()
	{
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		// Flips between 0 and 1: any positive value becomes 0, and zero or below becomes 1.
		CXMLManager.SetOptionData(1, cCOptionData.m_nBGM > 0 ? 0 : 1);
		
		// Labels are matched by name substring, so every text under OptionBack whose name contains
		// "BGM" is rewritten.
		SpriteText[] sptTexts = GameObject.Find("OptionBack").GetComponentsInChildren<SpriteText>(true);
		foreach(SpriteText text in sptTexts)
		{
			if(text.name.Contains("BGM") == true)
			{
				text.SetText(cCOptionData.m_nBGM > 0 ? Define.STRING_ON : Define.STRING_OFF);	
			}
		}
		
		if(m_csSoundManager)
		{
			if(cCOptionData.m_nBGM > 0)
			{
				m_csSoundManager.BGM_On();
			}
			else
			{
				m_csSoundManager.BGM_Off();	
			}
		}
	}
	
	public void SoundButton()
	{
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		// Same flip as BGM, stored in slot 2.
		CXMLManager.SetOptionData(2, cCOptionData.m_nEffect > 0 ? 0 : 1);
		
		SpriteText[] sptTexts = GameObject.Find("OptionBack").GetComponentsInChildren<SpriteText>(true);
		foreach(SpriteText text in sptTexts)
		{
			if(text.name.Contains("Effect") == true)
			{
				text.SetText(cCOptionData.m_nEffect > 0 ? Define.STRING_ON : Define.STRING_OFF);	
			}
		}
		
		if(m_csSoundManager)
		{
			if(cCOptionData.m_nEffect > 0)
			{
				m_csSoundManager.Sound_On();
			}
			else
			{
				m_csSoundManager.Sound_Off();	
			}
		}
	}
	
	public void ControlButton()
	{
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		// Cycles through the four control modes, e.g. 3 becomes 4, which wraps to 0.
		cCOptionData.m_nControl++;
		if(cCOptionData.m_nControl > 3)
		{
			cCOptionData.m_nControl = 0;	
		}
		
		CXMLManager.SetOptionData(3, cCOptionData.m_nControl);
		
		SpriteText[] sptTexts = GameObject.Find("OptionBack").GetComponentsInChildren<SpriteText>(true);
		foreach(SpriteText text in sptTexts)
		{
			if(text.name.Contains("Control") == true)
			{
				string strText	= Define.STRING_BUTTON;
				// Mode 0 is button control and modes 1–3 are the three angle settings; other
				// values keep the button label.
				switch(cCOptionData.m_nControl)
				{
				case 0:
					strText		= Define.STRING_BUTTON;
					break;
				case 1:
					strText		= Define.STRING_ANGLE1;
					break;
				case 2:
					strText		= Define.STRING_ANGLE2;
					break;
				case 3:
					strText		= Define.STRING_ANGLE3;
					break;
				}
				text.SetText(strText);	
			}
		}
		
		// Shows or hides the gyro hint for the new mode.
		PhoneCheck();
	}
	
	public void CameraButton()
	{
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		CXMLManager.SetOptionData(5, cCOptionData.m_nCameraMode > 0 ? 0 : 1);
		
		SpriteText[] sptTexts = GameObject.Find("OptionBack").GetComponentsInChildren<SpriteText>(true);
		foreach(SpriteText text in sptTexts)
		{
			if(text.name.Contains("Camera") == true)
			{
				// Zero means the real camera label, anything else the follow label.
				text.SetText(cCOptionData.m_nCameraMode == 0 ? Define.STRING_CAMERAREAL : Define.STRING_CAMERAFOLLOW);	
			}
		}
	}
	
	public void CrashButton()
	{
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		CXMLManager.SetOptionData(6, cCOptionData.m_nVibrateMode > 0 ? 0 : 1);
		
		// Vibration is only attempted outside the editor, and only when the mode read here is 0.
		if(!Application.isEditor)
		{
			if(cCOptionData.m_nVibrateMode == 0)
			{
				Handheld.Vibrate();
			}
		}
		
		SpriteText[] sptTexts = GameObject.Find("OptionBack").GetComponentsInChildren<SpriteText>(true);
		foreach(SpriteText text in sptTexts)
		{
			if(text.name.Contains("Crash") == true)
			{
				text.SetText(cCOptionData.m_nVibrateMode == 0 ? Define.STRING_VIBRATION : Define.STRING_NONEVIBRATION);	
			}
		}
	}
	
	/// <summary>
	/// Hides the gyro object in button mode; any tilt mode shows it with the explanation text.
	/// </summary>
	void PhoneCheck()
	{
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		if(cCOptionData.m_nControl == 0)
		{
			m_objGyroObject.SetActive(false);
		}
		else
		{
			Define.SetActiveRecursively(m_objGyroObject, true);
		
			m_sptGyroExplain.SetText(Define.STRING_GYROEXPLAIN);
		}
	}
	
	void DisplayPhoneGyro()
	{
		// Only rotates the phone model while it is active.
		if(Define.IsActive(m_objPhoneStatus) == true)
		{
			float fGyroValue = m_csInputManager.GetGyroValue();
			
			// Maps a gyro value to an X angle of 90 + 9 × value, e.g. 10 gives 180, 0 gives 90 and
			// -10 gives 0; the Y and Z angles stay fixed.
			float fGyroAngleY1 = 90.0f + (90.0f * (fGyroValue / 10.0f));
			m_objPhoneStatus.transform.localRotation	= Quaternion.Euler(fGyroAngleY1, 90.0f, 270.0f);
		}
	}
	
	/// <summary>
	/// Refreshes all five labels in one pass. Keywords are checked in the order BGM, Effect,
	/// Control, Camera, Crash, so a name containing several keywords is updated only for the first
	/// one.
	/// </summary>
	public void OptionInit()
	{
		COptionData cCOptionData = CXMLManager.GetOptionData();
		
		SpriteText[] sptTexts = GameObject.Find("OptionBack").GetComponentsInChildren<SpriteText>(true);
		foreach(SpriteText text in sptTexts)
		{
			if(text.name.Contains("BGM") == true)
			{
				text.SetText(cCOptionData.m_nBGM > 0 ? Define.STRING_ON : Define.STRING_OFF);	
			}
			else if(text.name.Contains("Effect") == true)
			{
				text.SetText(cCOptionData.m_nEffect > 0 ? Define.STRING_ON : Define.STRING_OFF);	
			}
			else if(text.name.Contains("Control") == true)
			{
				string strText	= Define.STRING_BUTTON;
				switch(cCOptionData.m_nControl)
				{
				case 0:
					strText		= Define.STRING_BUTTON;
					break;
				case 1:
					strText		= Define.STRING_ANGLE1;
					break;
				case 2:
					strText		= Define.STRING_ANGLE2;
					break;
				case 3:
					strText		= Define.STRING_ANGLE3;
					break;
				}
				text.SetText(strText);	
			}
			else if(text.name.Contains("Camera") == true)
			{
				text.SetText(cCOptionData.m_nCameraMode == 0 ? Define.STRING_CAMERAREAL : Define.STRING_CAMERAFOLLOW);	
			}
			else if(text.name.Contains("Crash") == true)
			{
				text.SetText(cCOptionData.m_nVibrateMode == 0 ? Define.STRING_VIBRATION : Define.STRING_NONEVIBRATION);	
			}
		}
		
		PhoneCheck();
	}
	
	/// <summary>
	/// Dims every option label to 0.1 alpha or restores it to 1; if OptionBack is not active,
	/// GameObject.Find misses it and nothing changes.
	/// </summary>
	public void AlphaText(bool isHide)
	{
		if(GameObject.Find("OptionBack"))
		{
			SpriteText[] sptTexts = GameObject.Find("OptionBack").GetComponentsInChildren<SpriteText>(true);
			foreach(SpriteText text in sptTexts)
			{
				text.SetAlpha(isHide ? 0.1f : 1.0f);
			}
		}	
	}
}
