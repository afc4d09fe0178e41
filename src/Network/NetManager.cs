using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Network;

/// <summary>
/// The game's client of its server: TCP, messages of Network.Protocol (see PacketWriter for the
/// header and body layout). The server's address and port are set by the scene; empty or 0 means
/// offline, and a connect then fails at once. Connecting and reading run on a background thread;
/// what arrives is queued and handed to the scripts in Update, on the game's frame:
/// ConnectManager.ResultConnecting / ServerReceive (op name first), DataManager's server data,
/// UIControl.DisplayRankData, LoadingManager.RewardData / InitData / ProtectUser.
/// </summary>
public class NetManager : MonoBehaviour
{
	public string	m_strServerIP = "";
	public int		m_nServerPort = 0;

	private const int EVENT_CONNECT = 0;	// connect result
	private const int EVENT_PACKET = 1;		// a whole message arrived
	private const int EVENT_CLOSED = 2;		// the connection ended

	private class NetEvent
	{
		public TcpClient	m_tcpClient;
		public int			m_nKind;
		public bool			m_isResult;
		public PacketReader	m_clsPacket;
	}

	private static NetManager		m_clsThis = null;
	private static TcpClient		m_tcpClient = null;		// the current connection, or the one being made
	private static bool				m_isConnected = false;
	private static Queue<NetEvent>	m_queEvent = new Queue<NetEvent>();

	void Awake()
	{
		// The fields are static, so a new NetManager starts offline with an empty queue.
		m_clsThis = this;
		_ServerDisconnect();
		lock (m_queEvent)
		{
			m_queEvent.Clear();
		}
	}

	void Update()
	{
		while (true)
		{
			NetEvent clsEvent;
			lock (m_queEvent)
			{
				if (m_queEvent.Count == 0)
					break;
				clsEvent = m_queEvent.Dequeue();
			}

			// Events of a connection that was dropped since are ignored.
			if (clsEvent.m_tcpClient != m_tcpClient)
				continue;

			switch (clsEvent.m_nKind)
			{
				case EVENT_CONNECT:
					m_isConnected = clsEvent.m_isResult;
					if (m_isConnected == false)
					{
						CloseClient();
					}
					Define.Log("NetManager Connect = " + m_isConnected);
					SendToObject("ConnectManager", "ResultConnecting", new ArrayList() { m_isConnected });
					break;

				case EVENT_CLOSED:
					Define.Log("NetManager connection closed");
					m_isConnected = false;
					CloseClient();
					break;

				case EVENT_PACKET:
					ReceivePacket(clsEvent.m_clsPacket);
					break;
			}
		}
	}

	#region Requests

	public static bool _IsNetworkOK()
	{
		return m_isConnected;
	}

	/// <summary>
	/// Starts connecting to the scene's server address; ConnectManager.ResultConnecting gets the
	/// result on a later frame. The server's WELCOME_ACK follows a successful connect.
	/// </summary>
	public static void _ServerConnect()
	{
		_ServerDisconnect();

		TcpClient tcpClient = new TcpClient();
		m_tcpClient = tcpClient;

		string strIP = (m_clsThis != null) ? m_clsThis.m_strServerIP : string.Empty;
		int nPort = (m_clsThis != null) ? m_clsThis.m_nServerPort : 0;
		if (string.IsNullOrEmpty(strIP) || nPort <= 0)
		{
			PostEvent(tcpClient, EVENT_CONNECT, false, null);
			return;
		}

		Thread thread = new Thread(() => ConnectThread(tcpClient, strIP, nPort));
		thread.IsBackground = true;
		thread.Start();
	}

	public static void _ServerDisconnect()
	{
		m_isConnected = false;
		CloseClient();
	}

	public static void _ConnectReq(byte bKind, string strIdentity, string strPhoneIdentity, uint dwNationCode)
	{
		PacketWriter clsPacket = new PacketWriter(Protocol.CS_BS_CONNECT_REQ);
		clsPacket.WriteByte(bKind);
		clsPacket.WriteString(strIdentity);
		clsPacket.WriteString(strPhoneIdentity);
		clsPacket.WriteUInt(dwNationCode);
		Send(clsPacket);
	}

	public static void _TopRecordReq()
	{
		Send(new PacketWriter(Protocol.CS_BS_TOPRECORD_REQ));
	}

	/// <summary>
	/// Kind 1: the course's list of one sled kind (dwValue; 5 = all sleds); kind 2: the world list
	/// (dwValue = the player's nation code).
	/// </summary>
	public static void _RankListReq(byte bKind, int nCourse, uint dwValue)
	{
		PacketWriter clsPacket = new PacketWriter(Protocol.CS_BS_RANKLIST_REQ);
		clsPacket.WriteByte(bKind);
		clsPacket.WriteInt(nCourse);
		clsPacket.WriteUInt(dwValue);
		Send(clsPacket);
	}

	public static void _MyRankInfo(byte bKind, string strIdentity, int nCourse, uint dwRecord, uint dwSpeed, uint dwStarGain, uint dwBobKind)
	{
		PacketWriter clsPacket = new PacketWriter(Protocol.CS_BS_MYRANKINFO_REQ);
		clsPacket.WriteByte(bKind);
		clsPacket.WriteString(strIdentity);
		clsPacket.WriteInt(nCourse);
		clsPacket.WriteUInt(dwRecord);
		clsPacket.WriteUInt(dwSpeed);
		clsPacket.WriteUInt(dwStarGain);
		clsPacket.WriteUInt(dwBobKind);
		Send(clsPacket);
	}

	public static void _RecordReg(string strName, int nCourse, uint dwRecord, uint dwSpeed, uint dwStarGain,
								  uint dwChkTime1, uint dwChkTime2, uint dwChkTime3, uint dwNationCode, byte bBobKind)
	{
		PacketWriter clsPacket = new PacketWriter(Protocol.CS_BS_RECORDREG_REQ);
		clsPacket.WriteString(strName);
		clsPacket.WriteInt(nCourse);
		clsPacket.WriteUInt(dwRecord);
		clsPacket.WriteUInt(dwSpeed);
		clsPacket.WriteUInt(dwStarGain);
		clsPacket.WriteUInt(dwChkTime1);
		clsPacket.WriteUInt(dwChkTime2);
		clsPacket.WriteUInt(dwChkTime3);
		clsPacket.WriteUInt(dwNationCode);
		clsPacket.WriteByte(bBobKind);
		Send(clsPacket);
	}

	/// <summary>
	/// Logs a payment event on the server (kind: store, plus 100/200/300/500 for coin spending;
	/// result: 0 done, 1 cancelled, 2 failed). Nothing is sent while offline.
	/// </summary>
	public static void _PaidInfo(int nKind, int nResult, int nValue, string strText)
	{
		PacketWriter clsPacket = new PacketWriter(Protocol.CS_BS_PAID_REQ);
		clsPacket.WriteInt(nKind);
		clsPacket.WriteInt(nResult);
		clsPacket.WriteInt(nValue);
		clsPacket.WriteString(strText);
		Send(clsPacket);
	}

	#endregion

	#region Answers (on the game's frame)

	private static void ReceivePacket(PacketReader clsPacket)
	{
		DataManager clsDataManager = GetDataManager();

		switch (clsPacket.MessageID)
		{
			case Protocol.CS_BS_WELCOME_ACK:
				ServerReceive("WELCOME_ACK");
				break;

			case Protocol.CS_BS_CONNECT_ACK:
			{
				bool isLogin = (clsPacket.ReadByte() == 1);
				string strIdentity = clsPacket.ReadString();
				// The login answer hands the player's identity on (a new one for a new player).
				if (isLogin && strIdentity.Length > 0 && strIdentity != CXMLManager.GetIdentity())
				{
					CXMLManager.SetIdentity(strIdentity);
				}
				ServerReceive("LOGIN_ACK", isLogin ? "TRUE" : "FALSE");
				break;
			}

			case Protocol.CS_BS_TOPRECORD_ACK:
			{
				int nCount = clsPacket.ReadInt();
				if (clsDataManager != null)
					clsDataManager.ClearServerTopData();
				for (int i = 0; i < nCount; i++)
				{
					int nCourse = clsPacket.ReadInt();
					CServerRank clsRank = ReadRankEntry(clsPacket);
					if (clsDataManager != null)
						clsDataManager.SetServerTopData(nCourse, clsRank);
				}
				ServerReceive("TOPRECORD_ACK");
				break;
			}

			case Protocol.CS_BS_RANKLIST_ACK:
			{
				byte bKind = clsPacket.ReadByte();
				int nCourse = clsPacket.ReadInt();
				uint dwValue = clsPacket.ReadUInt();
				int nCount = clsPacket.ReadInt();
				List<CServerRank> listRank = new List<CServerRank>();
				for (int i = 0; i < nCount; i++)
				{
					listRank.Add(ReadRankEntry(clsPacket));
				}
				if (clsDataManager != null)
					clsDataManager.SetServerRank(bKind, nCourse, listRank);
				ServerReceive("RANKLIST_ACK");
				// The ranking page waits for this list (UIControl.m_isWaitServerData).
				SendToObject("UIGame", "DisplayRankData", null);
				break;
			}

			case Protocol.CS_BS_MYRANKINFO_ACK:
			{
				int nCourse = clsPacket.ReadInt();
				uint dwNationRank = clsPacket.ReadUInt();
				uint dwWorldRank = clsPacket.ReadUInt();
				if (clsDataManager != null)
				{
					clsDataManager.m_clsMyRank.m_dwNationRank = dwNationRank;
					clsDataManager.m_clsMyRank.m_dwWorldRank = dwWorldRank;
				}
				ServerReceive("MYRANKINFO_ACK");
				break;
			}

			case Protocol.CS_BS_RECORDREG_ACK:
				ServerReceive("RECORDREG_ACK", (clsPacket.ReadByte() == 1) ? "TRUE" : "FALSE");
				break;

			case Protocol.CS_BS_PAID_ACK:
				ServerReceive("PAID_ACK");
				break;

			case Protocol.CS_BS_REWARD_REQ:
			{
				// Sent by the server on its own: 0 reward, 1 data reset, 2 protected user.
				byte bKind = clsPacket.ReadByte();
				ArrayList arrData = new ArrayList();
				if (bKind == 0)
				{
					arrData.Add(clsPacket.ReadUInt());		// coins
					arrData.Add(clsPacket.ReadUInt());		// tickets
					arrData.Add(clsPacket.ReadString());	// sled slots, or "AutoStart"
					arrData.Add(clsPacket.ReadString());	// membership, or "AdMob"
				}
				arrData.Add(clsPacket.ReadString());		// server message

				PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_REWARD_ACK);
				clsAnswer.WriteByte(bKind);
				Send(clsAnswer);

				string[] arrMethod = { "RewardData", "InitData", "ProtectUser" };
				if (bKind < arrMethod.Length)
				{
					SendToObject("LoadingManager", arrMethod[bKind], arrData);
				}
				break;
			}

			default:
				Define.Log("NetManager unknown message " + clsPacket.MessageID);
				break;
		}
	}

	// Rank entry: string name, uint record, uint speed, uint check time 1..3, uint star,
	// uint nation code, byte sled kind, byte device kind.
	private static CServerRank ReadRankEntry(PacketReader clsPacket)
	{
		CServerRank clsRank = new CServerRank();
		clsRank.m_szRegName = clsPacket.ReadString();
		clsRank.m_dwRecord = (int)clsPacket.ReadUInt();
		clsPacket.ReadUInt();		// speed: no page shows it
		clsRank.m_dwChkTime1 = (int)clsPacket.ReadUInt();
		clsRank.m_dwChkTime2 = (int)clsPacket.ReadUInt();
		clsRank.m_dwChkTime3 = (int)clsPacket.ReadUInt();
		clsRank.m_dwStarGain = (int)clsPacket.ReadUInt();
		clsRank.m_dwNationCode = clsPacket.ReadUInt();
		clsRank.m_bBobKind = clsPacket.ReadByte();
		clsRank.m_bDeviceKind = clsPacket.ReadByte();
		return clsRank;
	}

	private static void ServerReceive(string strOp, string strResult = null)
	{
		ArrayList arrData = new ArrayList() { strOp };
		if (strResult != null)
			arrData.Add(strResult);
		SendToObject("ConnectManager", "ServerReceive", arrData);
	}

	private static void SendToObject(string strObject, string strMethod, object value)
	{
		GameObject obj = GameObject.Find(strObject);
		if (obj == null)
		{
			Define.Log("NetManager: no " + strObject + " for " + strMethod);
			return;
		}

		if (value == null)
			obj.SendMessage(strMethod);
		else
			obj.SendMessage(strMethod, value);
	}

	private static DataManager GetDataManager()
	{
		GameObject obj = GameObject.Find("DataManager");
		return (obj != null) ? obj.GetComponent<DataManager>() : null;
	}

	#endregion

	#region Socket

	private static void Send(PacketWriter clsPacket)
	{
		if (m_isConnected == false)
			return;

		byte[] arrPacket = clsPacket.ToArray();
		try
		{
			m_tcpClient.GetStream().Write(arrPacket, 0, arrPacket.Length);
		}
		catch (Exception e)
		{
			Define.Log("NetManager send failed: " + e.Message);
			_ServerDisconnect();
		}
	}

	private static void CloseClient()
	{
		if (m_tcpClient != null)
		{
			m_tcpClient.Close();
			m_tcpClient = null;
		}
	}

	private static void PostEvent(TcpClient tcpClient, int nKind, bool isResult, PacketReader clsPacket)
	{
		NetEvent clsEvent = new NetEvent();
		clsEvent.m_tcpClient = tcpClient;
		clsEvent.m_nKind = nKind;
		clsEvent.m_isResult = isResult;
		clsEvent.m_clsPacket = clsPacket;
		lock (m_queEvent)
		{
			m_queEvent.Enqueue(clsEvent);
		}
	}

	// Background thread: connects, then cuts what it reads into messages until the socket closes.
	private static void ConnectThread(TcpClient tcpClient, string strIP, int nPort)
	{
		try
		{
			tcpClient.Connect(strIP, nPort);
		}
		catch (Exception)
		{
			PostEvent(tcpClient, EVENT_CONNECT, false, null);
			return;
		}
		PostEvent(tcpClient, EVENT_CONNECT, true, null);

		// Until _ServerDisconnect or the server closes the socket.
		PacketBuffer.ReadAll(tcpClient, clsPacket => PostEvent(tcpClient, EVENT_PACKET, false, clsPacket));
		PostEvent(tcpClient, EVENT_CLOSED, false, null);
	}

	#endregion
}
