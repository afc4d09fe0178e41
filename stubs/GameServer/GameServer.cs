// Stand-in for the game's server: answers the client's requests (Network.Protocol) from what
// clients sent it, kept in memory: logins, registered records and the paid-info log. It never
// grants coins, tickets, sleds or memberships, and sends no reward, reset or protect message.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Network;

/// <summary>
/// The server's listener and its data. Start(address, port) listens on that address only (port 0
/// takes a free one, see Port); Stop() closes the listener and every session.
/// </summary>
public class GameServer
{
	/// <summary>Longest rank list sent in one RANKLIST_ACK.</summary>
	public const int MAX_RANKLIST = 100;

	private TcpListener		m_tcpListener;
	private Thread			m_threadAccept;
	private readonly object	m_objLock = new object();
	private readonly List<ServerSession>	m_listSessions = new List<ServerSession>();
	private readonly List<ServerRecord>		m_listRecords = new List<ServerRecord>();
	private readonly List<string>			m_listPaidLog = new List<string>();

	/// <summary>The port the listener is bound to.</summary>
	public int Port
	{
		get { return ((IPEndPoint)m_tcpListener.LocalEndpoint).Port; }
	}

	public void Start(string strAddress, int nPort)
	{
		m_tcpListener = new TcpListener(IPAddress.Parse(strAddress), nPort);
		m_tcpListener.Start();

		m_threadAccept = new Thread(AcceptLoop);
		m_threadAccept.IsBackground = true;
		m_threadAccept.Start();
	}

	public void Stop()
	{
		m_tcpListener.Stop();
		m_threadAccept.Join();

		ServerSession[] arrSessions;
		lock (m_objLock)
		{
			arrSessions = m_listSessions.ToArray();
		}
		foreach (ServerSession clsSession in arrSessions)
		{
			clsSession.Close();
			clsSession.Join();
		}
	}

	/// <summary>The paid-info messages received so far, one line each.</summary>
	public string[] GetPaidLog()
	{
		lock (m_objLock)
		{
			return m_listPaidLog.ToArray();
		}
	}

	/// <summary>The records registered so far, in the order they came.</summary>
	public ServerRecord[] GetRecords()
	{
		lock (m_objLock)
		{
			return m_listRecords.ToArray();
		}
	}

	private void AcceptLoop()
	{
		while (true)
		{
			TcpClient tcpClient;
			try
			{
				tcpClient = m_tcpListener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;		// the listener was stopped
			}

			ServerSession clsSession = new ServerSession(this, tcpClient);
			lock (m_objLock)
			{
				m_listSessions.Add(clsSession);
			}
			Log("connect " + clsSession.Address);

			clsSession.Send(new PacketWriter(Protocol.CS_BS_WELCOME_ACK));
			clsSession.Start();
		}
	}

	internal void RemoveSession(ServerSession clsSession)
	{
		lock (m_objLock)
		{
			m_listSessions.Remove(clsSession);
		}
		Log("disconnect " + clsSession.m_strIdentity);
	}

	/// <summary>
	/// Answers one message of a session (called on that session's thread).
	/// </summary>
	internal void HandlePacket(ServerSession clsSession, PacketReader clsPacket)
	{
		PacketWriter clsAnswer = null;

		lock (m_objLock)
		{
			switch (clsPacket.MessageID)
			{
				case Protocol.CS_BS_CONNECT_REQ:
					clsAnswer = Login(clsSession, clsPacket);
					break;
				case Protocol.CS_BS_TOPRECORD_REQ:
					clsAnswer = TopRecord();
					break;
				case Protocol.CS_BS_RANKLIST_REQ:
					clsAnswer = RankList(clsPacket);
					break;
				case Protocol.CS_BS_MYRANKINFO_REQ:
					clsAnswer = MyRankInfo(clsSession, clsPacket);
					break;
				case Protocol.CS_BS_RECORDREG_REQ:
					clsAnswer = RecordReg(clsSession, clsPacket);
					break;
				case Protocol.CS_BS_PAID_REQ:
					clsAnswer = PaidInfo(clsSession, clsPacket);
					break;
				case Protocol.CS_BS_REWARD_ACK:
					Log("reward applied by " + clsSession.m_strIdentity + " kind " + clsPacket.ReadByte());
					break;
				default:
					Log("unknown message " + clsPacket.MessageID);
					break;
			}
		}

		if (clsAnswer != null)
		{
			clsSession.Send(clsAnswer);
		}
	}

	// CONNECT_REQ: byte kind, string identity, string phone identity, uint nation code.
	// CONNECT_ACK: byte result (1 ok), string identity (a new one when the request's was empty).
	private PacketWriter Login(ServerSession clsSession, PacketReader clsPacket)
	{
		byte bKind = clsPacket.ReadByte();
		string strIdentity = clsPacket.ReadString();
		string strPhoneIdentity = clsPacket.ReadString();
		uint dwNationCode = clsPacket.ReadUInt();

		if (strIdentity.Length == 0)
		{
			strIdentity = Guid.NewGuid().ToString("N");
		}

		clsSession.m_strIdentity = strIdentity;
		clsSession.m_dwNationCode = dwNationCode;
		clsSession.m_bLoginKind = bKind;
		Log("login " + strIdentity + " kind " + bKind + " phone '" + strPhoneIdentity + "' nation " + dwNationCode);

		PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_CONNECT_ACK);
		clsAnswer.WriteByte(1);
		clsAnswer.WriteString(strIdentity);
		return clsAnswer;
	}

	// TOPRECORD_ACK: int count, then count times (int course, rank entry): the best record of
	// every course that has one.
	private PacketWriter TopRecord()
	{
		SortedDictionary<int, ServerRecord> dicTop = new SortedDictionary<int, ServerRecord>();
		foreach (ServerRecord clsRecord in m_listRecords)
		{
			ServerRecord clsBest;
			if (clsRecord.m_dwRecord > 0 &&
				(!dicTop.TryGetValue(clsRecord.m_nCourse, out clsBest) || clsRecord.m_dwRecord < clsBest.m_dwRecord))
			{
				dicTop[clsRecord.m_nCourse] = clsRecord;
			}
		}

		PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_TOPRECORD_ACK);
		clsAnswer.WriteInt(dicTop.Count);
		foreach (KeyValuePair<int, ServerRecord> pair in dicTop)
		{
			clsAnswer.WriteInt(pair.Key);
			WriteRankEntry(clsAnswer, pair.Value);
		}
		return clsAnswer;
	}

	// RANKLIST_REQ: byte kind, int course, uint value. Kind 1: the course's records of sled kind
	// "value" (5 = every sled); kind 2: the course's world list (value, the nation code, is
	// carried back only).
	// RANKLIST_ACK: byte kind, int course, uint value, int count, count rank entries, best first.
	private PacketWriter RankList(PacketReader clsPacket)
	{
		byte bKind = clsPacket.ReadByte();
		int nCourse = clsPacket.ReadInt();
		uint dwValue = clsPacket.ReadUInt();

		List<ServerRecord> listRank = new List<ServerRecord>();
		foreach (ServerRecord clsRecord in SortedRecords(nCourse))
		{
			if (bKind == 1 && dwValue != 5 && clsRecord.m_bBobKind != dwValue)
				continue;
			listRank.Add(clsRecord);
			if (listRank.Count >= MAX_RANKLIST)
				break;
		}

		PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_RANKLIST_ACK);
		clsAnswer.WriteByte(bKind);
		clsAnswer.WriteInt(nCourse);
		clsAnswer.WriteUInt(dwValue);
		clsAnswer.WriteInt(listRank.Count);
		foreach (ServerRecord clsRecord in listRank)
		{
			WriteRankEntry(clsAnswer, clsRecord);
		}
		return clsAnswer;
	}

	// MYRANKINFO_REQ: byte kind, string identity, int course, uint record, uint speed, uint star,
	// uint sled kind.
	// MYRANKINFO_ACK: int course, uint nation rank, uint world rank: the place the record takes
	// among the course's registered records (nation: those of the session's login nation); 0 for
	// no record.
	private PacketWriter MyRankInfo(ServerSession clsSession, PacketReader clsPacket)
	{
		byte bKind = clsPacket.ReadByte();
		string strIdentity = clsPacket.ReadString();
		int nCourse = clsPacket.ReadInt();
		uint dwRecord = clsPacket.ReadUInt();

		uint dwNationRank = 0;
		uint dwWorldRank = 0;
		if (dwRecord > 0)
		{
			dwNationRank = 1;
			dwWorldRank = 1;
			foreach (ServerRecord clsRecord in m_listRecords)
			{
				if (clsRecord.m_nCourse != nCourse || clsRecord.m_dwRecord == 0 || clsRecord.m_dwRecord >= dwRecord)
					continue;
				dwWorldRank++;
				if (clsRecord.m_dwNationCode == clsSession.m_dwNationCode)
					dwNationRank++;
			}
		}
		Log("myrank " + strIdentity + " course " + nCourse + " record " + dwRecord + " -> nation " + dwNationRank + " world " + dwWorldRank);

		PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_MYRANKINFO_ACK);
		clsAnswer.WriteInt(nCourse);
		clsAnswer.WriteUInt(dwNationRank);
		clsAnswer.WriteUInt(dwWorldRank);
		return clsAnswer;
	}

	// RECORDREG_REQ: string name, int course, uint record, uint speed, uint star, uint check time
	// 1..3, uint nation code, byte sled kind.
	// RECORDREG_ACK: byte result (1 kept), int course.
	private PacketWriter RecordReg(ServerSession clsSession, PacketReader clsPacket)
	{
		ServerRecord clsRecord = new ServerRecord();
		clsRecord.m_strName = clsPacket.ReadString();
		clsRecord.m_nCourse = clsPacket.ReadInt();
		clsRecord.m_dwRecord = clsPacket.ReadUInt();
		clsRecord.m_dwSpeed = clsPacket.ReadUInt();
		clsRecord.m_dwStarGain = clsPacket.ReadUInt();
		clsRecord.m_dwChkTime1 = clsPacket.ReadUInt();
		clsRecord.m_dwChkTime2 = clsPacket.ReadUInt();
		clsRecord.m_dwChkTime3 = clsPacket.ReadUInt();
		clsRecord.m_dwNationCode = clsPacket.ReadUInt();
		clsRecord.m_bBobKind = clsPacket.ReadByte();
		clsRecord.m_bDeviceKind = clsSession.m_bLoginKind;

		m_listRecords.Add(clsRecord);
		Log("record " + clsRecord.m_strName + " course " + clsRecord.m_nCourse + " record " + clsRecord.m_dwRecord + " sled " + clsRecord.m_bBobKind);

		PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_RECORDREG_ACK);
		clsAnswer.WriteByte(1);
		clsAnswer.WriteInt(clsRecord.m_nCourse);
		return clsAnswer;
	}

	// PAID_REQ: int kind, int result, int value, string text. Logged only.
	// PAID_ACK: byte result (1 logged).
	private PacketWriter PaidInfo(ServerSession clsSession, PacketReader clsPacket)
	{
		int nKind = clsPacket.ReadInt();
		int nResult = clsPacket.ReadInt();
		int nValue = clsPacket.ReadInt();
		string strText = clsPacket.ReadString();

		string strLine = "identity=" + clsSession.m_strIdentity + " kind=" + nKind + " result=" + nResult + " value=" + nValue + " text=" + strText;
		m_listPaidLog.Add(strLine);
		Log("paid " + strLine);

		PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_PAID_ACK);
		clsAnswer.WriteByte(1);
		return clsAnswer;
	}

	/// <summary>
	/// The course's records with a time, fastest first (equal times in the order they came).
	/// </summary>
	private List<ServerRecord> SortedRecords(int nCourse)
	{
		return m_listRecords.Where(r => r.m_nCourse == nCourse && r.m_dwRecord > 0).OrderBy(r => r.m_dwRecord).ToList();
	}

	// Rank entry: string name, uint record, uint speed, uint check time 1..3, uint star,
	// uint nation code, byte sled kind, byte device kind.
	private static void WriteRankEntry(PacketWriter clsPacket, ServerRecord clsRecord)
	{
		clsPacket.WriteString(clsRecord.m_strName);
		clsPacket.WriteUInt(clsRecord.m_dwRecord);
		clsPacket.WriteUInt(clsRecord.m_dwSpeed);
		clsPacket.WriteUInt(clsRecord.m_dwChkTime1);
		clsPacket.WriteUInt(clsRecord.m_dwChkTime2);
		clsPacket.WriteUInt(clsRecord.m_dwChkTime3);
		clsPacket.WriteUInt(clsRecord.m_dwStarGain);
		clsPacket.WriteUInt(clsRecord.m_dwNationCode);
		clsPacket.WriteByte(clsRecord.m_bBobKind);
		clsPacket.WriteByte(clsRecord.m_bDeviceKind);
	}

	private static void Log(string strText)
	{
		Console.WriteLine("[GameServer] " + strText);
	}
}
