/*
 * Runs a staged server connect-and-login flow and shows its progress in a notice panel.
 * ServerConnect starts a socket connect through NetManager. ResultConnecting and ServerReceive
 * take results as ArrayLists and move m_nConnectStep from 2 (connecting) to 6 (welcome), 3
 * (login), 4 (basic data) and 0 on success, or to 5 or 10 on failure. SetConnectStatus turns the
 * current step into notice text and reschedules itself every half second while a step is pending,
 * which also enforces a 10-second timeout. EndConnect hides the panels one second after a final
 * step.
 */
using UnityEngine;
using System.Collections;
using System;

public class ConnectManager : MonoBehaviour 
{
	public GameObject m_objServerMsg;
	public GameObject m_objServerNotice;
	public SpriteText m_sptNotice;

	public bool m_isConnecting = false;

	public int m_nConnectStep = 1;

	public CUIBase m_ubServerMsg;
	public CUIBase m_ubServerNotice;
	public bool m_isDirectConnect = false;

	private bool m_isAutoConnect = true;
	private bool m_isProtectUser = false;

	private bool m_isSocketConnect = false;
	/// <summary>
	/// While true, SetConnectStatus measures the time since m_dateStartTime and ends steps 6, 3 and
	/// 4 once more than 10 seconds have passed.
	/// </summary>
	bool m_isWatingPacket = false;
	private bool m_isDisplayStatus = false;

	System.DateTime m_dateStartTime = DateTime.Now;
	System.DateTime m_dateEndTime = DateTime.Now;

	// Use this for initialization
	void Start () 
	{
		m_isAutoConnect = true;
		m_isSocketConnect = false;
		m_isProtectUser = false;

		if (m_isDirectConnect)
		{
			ServerConnect();
		}
	}

	public void ProtectUser()
	{
		m_isProtectUser = true;
	}

	public void AutoConnect()
	{
		// Reconnects only when no attempt is running, the last slow failure has not turned auto
		// connect off, ProtectUser was not called, and the network is down.
		if ( (m_isConnecting == false) &&
			 (m_isAutoConnect == true) &&
			 (m_isProtectUser == false) &&
			 (NetManager._IsNetworkOK() == false) )
		{
			Define.Log("AutoConnect SeverConnect OOOOOOOOOOOOOO");
			ServerConnect();
		}
		else
		{
			Define.Log("AutoConnect SeverConnect XXXXXXXXXXXXXX");
		}
	}

	public void ServerConnect()
	{
		// When already connected, the step goes straight to 0 without calling SetConnectStatus, so
		// no notice is shown and no EndConnect is scheduled.
		if (NetManager._IsNetworkOK())
		{
			m_isConnecting = false;
			m_isSocketConnect = true;
			m_nConnectStep = 0;
		}
		else
		{
			m_isConnecting = true;
			m_nConnectStep = 2;
			SetConnectStatus();
			Connecting();
		}
	}

	void Connecting()
	{		
		m_dateStartTime = DateTime.Now;
		NetManager._ServerConnect();
	}

	void ResultConnecting(ArrayList arrData)
	{
		// Connect 패킷이면		
		m_isSocketConnect = (bool)arrData[0];

		m_dateEndTime = DateTime.Now;
		System.TimeSpan spanTime = m_dateEndTime - m_dateStartTime;
		// The elapsed time is cut to whole seconds, so 10.9 s becomes 10, which is not over 10 and
		// counts as a quick failure.
		uint timeCheck = (uint)spanTime.TotalSeconds;

		Define.Log("ResultConnecting = " + m_isSocketConnect + " Time = " + timeCheck);

		if (m_isSocketConnect == false)
		{
			// A slow failure goes to step 5, which disconnects, shows the message panel and turns
			// AutoConnect off. A quick failure goes to step 10 and leaves auto connect on.
			if (timeCheck > 10)
			{
				m_isAutoConnect = false;
				m_nConnectStep = 5;
				SetConnectStatus();
				m_isConnecting = false;				
			}
			else
			{
				m_isAutoConnect = true;
				m_nConnectStep = 10;
				SetConnectStatus();
				m_isConnecting = false;
			}
		}
		else
		{
			m_isAutoConnect = true;
			m_nConnectStep = 6;
			// m_dateStartTime is not reset here, so the step 6 timeout counts from the connect
			// request.
			m_isWatingPacket = true;
			SetConnectStatus();
		}
	}

	void Login()
	{
		m_nConnectStep = 3;

		m_isWatingPacket = true;
		m_dateStartTime = DateTime.Now;
		NetManager._ConnectReq(1, CXMLManager.GetIdentity(), CXMLManager.GetPhoneIdentity(), CXMLManager.GetNationCode());
	}

	void LoadBasicData()
	{
		m_nConnectStep = 4;

		m_isWatingPacket = true;
		m_dateStartTime = DateTime.Now;
		NetManager._TopRecordReq();
	}

	void ServerReceive(ArrayList arrData)
	{
		string Op = (string)arrData[0];

		Define.Log("ServerReceive = " + Op);

		// WelcomeAck
		if (Op.Contains("WELCOME_ACK") && m_nConnectStep == 6)
		{
			Login();
		} else 
		// Login Ack
		if (Op.Contains("LOGIN_ACK") && m_nConnectStep == 3)
		{
			string strReuslt = (string)arrData[1];

			// Sets step 10 directly. The SetConnectStatus call already scheduled picks it up and
			// disconnects.
			if (strReuslt.Contains("FALSE"))
			{
				m_isWatingPacket = false;
				m_nConnectStep = 10;
			}
			else
			{
				LoadBasicData();
			}
		} else 
		// TopRecord Ack
		if (Op.Contains("TOPRECORD_ACK") && m_nConnectStep == 4)
		{
			m_isWatingPacket = false;

			m_dateStartTime = DateTime.Now;

			m_nConnectStep = 0;
		}
	}

	void SetConnectStatus()
	{
		if (m_nOldConnectStep != m_nConnectStep)
		{
			Define.Log("SetConnectStatus Change = " + m_nOldConnectStep + " -> " + m_nConnectStep);
		}

		bool isStatusRepeat = false;
		if (m_isWatingPacket)
		{
			m_dateEndTime = DateTime.Now;
			System.TimeSpan spanTime = m_dateEndTime - m_dateStartTime;
			uint timeCheck = (uint)spanTime.TotalSeconds;

			Define.Log("isWatingPacket = " + m_nConnectStep + " SpanSecond = " + timeCheck);

			if ( m_nConnectStep == 6)
			{
				if (timeCheck > 10)
				{
					m_isWatingPacket = false;
					m_nConnectStep = 10;
				}
			}			
			else if ( m_nConnectStep == 3)
			{
				if (timeCheck > 10)
				{
					m_isWatingPacket = false;
					m_nConnectStep = 10;
				}
			}
			else if ( m_nConnectStep == 4)
			{
				// A basic-data timeout ends in step 0, the success path, not in failure.
				if (timeCheck > 10)
				{
					m_isWatingPacket = false;
					m_nConnectStep = 0;
				}
			}

			isStatusRepeat = true;
		}

		m_isDisplayStatus = true;

		switch (m_nConnectStep)
		{
			case 1:
				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(false);
				}
				isStatusRepeat = true;
				break;

			case 2:
				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(true);
					m_sptNotice.SetText(Define.STRING_SERVERCONNECT);
				}
				isStatusRepeat = true;
				break;
			case 6:
				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(true);
					m_sptNotice.SetText(Define.STRING_SERVERRESPONSE);
				}
				isStatusRepeat = true;
				break;

			case 5:
				NetManager._ServerDisconnect();

				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(false);
					m_objServerMsg.SetActive(true);
				}
				isStatusRepeat = false;
				break;

			case 0:
				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(true);
					m_sptNotice.SetText(Define.STRING_SERVERCONNECTOK);
				}
				isStatusRepeat = false;
				// The one-second delay keeps the result text visible before the panels close.
				Invoke("EndConnect", 1.0f);
				break;

			case 10:
				NetManager._ServerDisconnect();

				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(true);
					m_sptNotice.SetText(Define.STRING_SERVERCONNECTFAIL);
				}
				isStatusRepeat = false;
				Invoke("EndConnect", 1.0f);
				break;

			case 3:
				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(true);
					m_sptNotice.SetText(Define.STRING_SERVERLOGIN);
				}
				isStatusRepeat = true;
				break;
				
			case 4:
				if (m_isDisplayStatus)
				{
					m_objServerNotice.SetActive(true);
					m_sptNotice.SetText(Define.STRING_SERVERBASICDATA);
				}
				isStatusRepeat = true;
				break;
		}

		// Steps 1, 2, 3, 4 and 6 keep polling. Steps 0, 5 and 10 end the loop.
		if (isStatusRepeat == true)
		{
			Invoke("SetConnectStatus", 0.5f);
		}

		// m_nOldConnectStep is used only to log step changes.
		m_nOldConnectStep = m_nConnectStep;
	}

	private int m_nOldConnectStep = 1;

	void EndConnect()
	{
		m_ubServerMsg.SetUseStatus(false);
		m_ubServerNotice.SetUseStatus(false);

		m_objServerNotice.SetActive(false);
		m_objServerMsg.SetActive(false);

		// Clearing this lets AutoConnect start a new attempt.
		m_isConnecting = false;
	}

	/// <summary>
	/// Reports NetManager's network state, not m_isSocketConnect.
	/// </summary>
	public bool IsServerConnect()
	{
		return NetManager._IsNetworkOK();
	}
}
