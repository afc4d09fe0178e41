// J2 (server session) and J23 (server messages), and the rules they rest on: the wire format's
// framing and ConnectManager's step changes. The client runs against stubs/GameServer or against
// the test's own loopback peer speaking the same wire format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml;
using Network;
using UnityEngine;
using Xunit;

public class ServerTests
{
	[Fact]
	public void J2_ServerSessionLogsInShowsTheStepsAndClearsTheNotice()
	{
		GameServer clsServer = new GameServer();
		clsServer.Start("127.0.0.1", 0);
		try
		{
			// Another player's record is on the server already.
			using (TcpClient tcpOther = new TcpClient("127.0.0.1", clsServer.Port))
			{
				PacketWriter clsReg = new PacketWriter(Protocol.CS_BS_RECORDREG_REQ);
				clsReg.WriteString("Ann");
				clsReg.WriteInt(0);
				foreach (uint dwValue in new uint[] { 61000, 120, 3, 20000, 40000, 50000, 410 }) clsReg.WriteUInt(dwValue);
				clsReg.WriteByte(2);
				Send(tcpOther, clsReg.ToArray());
				for (int i = 0; i < 500 && clsServer.GetRecords().Length == 0; i++) Thread.Sleep(10);
			}

			GameRun.Fresh("127.0.0.1", clsServer.Port);
			HostPlayer.LoadScene(Scenes.LOADING_SCENE);
			ConnectManager cm = GameRun.Get<ConnectManager>("ConnectManager");
			List<string> listNotice = new List<string>();
			GameRun.Until(() =>
			{
				if (cm.m_objServerNotice.activeSelf && listNotice.LastOrDefault() != cm.m_sptNotice.Text) listNotice.Add(cm.m_sptNotice.Text);
				return Application.loadedLevelName == Scenes.MAIN_SCENE && cm.m_nConnectStep == 0 && !cm.m_objServerNotice.activeSelf;
			}, 10f, true);

			Assert.Equal(Define.STRING_SERVERCONNECT, listNotice[0]);
			Assert.Equal(Define.STRING_SERVERRESPONSE, listNotice[1]);
			Assert.Equal(Define.STRING_SERVERCONNECTOK, listNotice.Last());
			Assert.True(NetManager._IsNetworkOK());
			// A new player gets an identity from the server, saved in the option file.
			Assert.NotEqual("", CXMLManager.GetIdentity());
			Assert.Contains("szIdentity=\"" + CXMLManager.GetIdentity() + "\"", File.ReadAllText(SavePath("m_szOptionFilePath")));
			CServerRank clsTop = GameRun.Get<DataManager>("DataManager").GetServerTopData(0);
			Assert.Equal("Ann", clsTop.m_szRegName);
			Assert.Equal(61000, clsTop.m_dwRecord);
		}
		finally
		{
			NetManager._ServerDisconnect();
			clsServer.Stop();
		}
	}

	[Fact]
	public void J23_ServerMessagesAreSavedAndAProtectedUserStaysOffline()
	{
		using Peer clsPeer = new Peer();
		GameRun.Boot("127.0.0.1", clsPeer.Port);
		ConnectManager cm = GameRun.Get<ConnectManager>("ConnectManager");
		GameRun.Until(() => clsPeer.Serve() && cm.m_nConnectStep == 0, 10f, true);

		Deliver(clsPeer, Reward(0, 0, 0, "AutoStart", "", ""));
		Deliver(clsPeer, Reward(0, 0, 0, "", "AdMob", ""));
		Assert.Equal(new[] { "1", "0" }, Saved("AutoStartBuy", "AdMob"));
		Deliver(clsPeer, Reward(1, 0, 0, null, null, "Reset"));
		Assert.Equal(new[] { "100", "5", "05555", "100000000000000", "0", "1" },
			Saved("Point", "Ticket", "BobSlot", "Membership", "AutoStartBuy", "AdMob"));
		Deliver(clsPeer, Reward(0, 500, 3, "01555", "110000000000000", "Gift"));
		Assert.Equal(new[] { "600", "8", "01555", "110000000000000" }, Saved("Point", "Ticket", "BobSlot", "Membership"));

		Deliver(clsPeer, Reward(2, 0, 0, null, null, "Protected"));
		Assert.Equal(new byte[] { 0, 0, 1, 0, 2 }, clsPeer.m_listRewardAck);
		Assert.False(NetManager._IsNetworkOK());
		// Once the connection has ended, the next scene load does not connect again; the course select shows the server's message.
		GameRun.Do("wait 1.5", "click Start");
		GameRun.Until(() => Application.loadedLevelName == Scenes.COURSE_SCENE && GameRun.Get<SpriteText>("ServerText").Text == "Gift", 5f, true);
		Assert.False(clsPeer.m_tcpListener.Pending());
	}

	[Fact]
	public void Framing_AMessageSplitAcrossReadsAndTwoInOneReadArriveWhole()
	{
		using Peer clsPeer = new Peer { m_isFraming = true };
		GameRun.Boot("127.0.0.1", clsPeer.Port);
		ConnectManager cm = GameRun.Get<ConnectManager>("ConnectManager");
		int nCoin = CXMLManager.GetCoin();
		GameRun.Until(() => clsPeer.Serve() && cm.m_nConnectStep == 0 && CXMLManager.GetCoin() == nCoin + 7, 10f, true);

		Assert.Equal("peer-user", CXMLManager.GetIdentity());
		Assert.Equal(61000, GameRun.Get<DataManager>("DataManager").GetServerTopData(0).m_dwRecord);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ConnectFailure_QuickGivesStep10AndARetry_SlowGivesStep5AndNone(bool isSlow)
	{
		TcpListener tcpFree = new TcpListener(IPAddress.Loopback, 0);
		tcpFree.Start();
		int nPort = ((IPEndPoint)tcpFree.LocalEndpoint).Port;
		tcpFree.Stop();

		GameRun.Fresh("127.0.0.1", nPort);
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		ConnectManager cm = GameRun.Get<ConnectManager>("ConnectManager");
		if (isSlow) PushBack(cm);
		GameRun.Until(() => cm.m_nConnectStep != 2, 5f, true);

		Assert.Equal(isSlow ? 5 : 10, cm.m_nConnectStep);
		Assert.Equal(isSlow, cm.m_objServerMsg.activeSelf);
		Assert.Equal(!isSlow, cm.m_objServerNotice.activeSelf && cm.m_sptNotice.Text == Define.STRING_SERVERCONNECTFAIL);
		GameRun.Until(() => Application.loadedLevelName == Scenes.MAIN_SCENE && !cm.m_objServerNotice.activeSelf, 10f, true);

		// The server comes up: the next scene load tries again after a quick failure only.
		TcpListener tcpLater = new TcpListener(IPAddress.Loopback, nPort);
		tcpLater.Start();
		try
		{
			GameRun.Do("click Start");
			GameRun.Until(() => Application.loadedLevelName == Scenes.COURSE_SCENE, 5f, true);
			Thread.Sleep(200);
			Assert.Equal(!isSlow, tcpLater.Pending());
		}
		finally
		{
			NetManager._ServerDisconnect();
			tcpLater.Stop();
		}
	}

	[Theory]
	[InlineData(0, 6, 10)]	// no welcome: failed
	[InlineData(1, 3, 10)]	// no login answer: failed
	[InlineData(2, 4, 0)]	// no top records: still connected
	public void StepTimeout_AStepWaitingMoreThan10SecondsEnds(int nAnswers, int nWaitStep, int nEndStep)
	{
		using Peer clsPeer = new Peer { m_nAnswers = nAnswers };
		GameRun.Fresh("127.0.0.1", clsPeer.Port);
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		ConnectManager cm = GameRun.Get<ConnectManager>("ConnectManager");
		GameRun.Until(() => clsPeer.Serve() && cm.m_nConnectStep == nWaitStep, 5f, true);
		GameRun.Do("wait 1");
		Assert.Equal(nWaitStep, cm.m_nConnectStep);

		PushBack(cm);
		GameRun.Until(() => cm.m_nConnectStep != nWaitStep, 1f);
		Assert.Equal(nEndStep, cm.m_nConnectStep);
		Assert.Equal(nEndStep == 0, NetManager._IsNetworkOK());
	}

	// The request's timestamp 11 s earlier, as if the step had waited that long.
	private static void PushBack(ConnectManager cm)
	{
		typeof(ConnectManager).GetField("m_dateStartTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cm, DateTime.Now.AddSeconds(-11));
	}

	private static void Send(TcpClient tcpClient, byte[] arrData)
	{
		tcpClient.GetStream().Write(arrData, 0, arrData.Length);
	}

	// Sends a server message and waits for its REWARD_ACK (the client answers just before it hands
	// the message to LoadingManager, on the same frame).
	private static void Deliver(Peer clsPeer, byte[] arrMessage)
	{
		int nAcks = clsPeer.m_listRewardAck.Count;
		Send(clsPeer.m_tcpClient, arrMessage);
		GameRun.Until(() => clsPeer.Serve() && clsPeer.m_listRewardAck.Count > nAcks, 5f, true);
	}

	private static byte[] Reward(byte bKind, uint dwCoin, uint dwTicket, string strSlot, string strMembership, string strMsg)
	{
		PacketWriter clsPacket = new PacketWriter(Protocol.CS_BS_REWARD_REQ);
		clsPacket.WriteByte(bKind);
		if (bKind == 0)
		{
			clsPacket.WriteUInt(dwCoin);
			clsPacket.WriteUInt(dwTicket);
			clsPacket.WriteString(strSlot);
			clsPacket.WriteString(strMembership);
		}
		clsPacket.WriteString(strMsg);
		return clsPacket.ToArray();
	}

	// Attributes of the saved basic data file (_BobBasic.dat, ImportData), where CXMLManager saves it.
	private static string[] Saved(params string[] szNames)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.Load(SavePath("m_szBasicData"));
		XmlElement elmData = (XmlElement)xmlDoc.GetElementsByTagName("ImportData")[0];
		return szNames.Select(elmData.GetAttribute).ToArray();
	}

	private static string SavePath(string strField)
	{
		return (string)typeof(CXMLManager).GetField(strField, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	/// <summary>
	/// The test's own server session: welcome on accept, then answers login and top records (the
	/// first m_nAnswers of these three), and keeps the kinds of REWARD_ACK it gets. Framing: the
	/// login answer goes in two writes, the first top records and a 7-coin reward in one.
	/// </summary>
	private class Peer : IDisposable
	{
		public TcpListener m_tcpListener = new TcpListener(IPAddress.Loopback, 0);
		public TcpClient m_tcpClient;
		public int m_nAnswers = 3;
		public bool m_isFraming;
		public List<byte> m_listRewardAck = new List<byte>();
		private PacketBuffer m_clsBuffer = new PacketBuffer();

		public Peer()
		{
			m_tcpListener.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)m_tcpListener.LocalEndpoint).Port; }
		}

		/// <summary>Accepts, reads what came and answers it; true once a client is connected.</summary>
		public bool Serve()
		{
			if (m_tcpClient == null)
			{
				if (!m_tcpListener.Pending()) return false;
				m_tcpClient = m_tcpListener.AcceptTcpClient();
				m_tcpClient.NoDelay = true;
				if (m_nAnswers >= 1) Send(m_tcpClient, new PacketWriter(Protocol.CS_BS_WELCOME_ACK).ToArray());
			}
			byte[] arrRead = new byte[4096];
			while (m_tcpClient.Available > 0)
			{
				m_clsBuffer.Append(arrRead, m_tcpClient.GetStream().Read(arrRead, 0, arrRead.Length));
			}
			PacketReader clsPacket;
			while (m_clsBuffer.TryGet(out clsPacket))
			{
				if (clsPacket.MessageID == Protocol.CS_BS_CONNECT_REQ && m_nAnswers >= 2)
				{
					PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_CONNECT_ACK);
					clsAnswer.WriteByte(1);
					clsAnswer.WriteString("peer-user");
					byte[] arrAnswer = clsAnswer.ToArray();
					int nFirst = m_isFraming ? 7 : arrAnswer.Length;
					Send(m_tcpClient, arrAnswer.Take(nFirst).ToArray());
					Thread.Sleep(50);
					Send(m_tcpClient, arrAnswer.Skip(nFirst).ToArray());
				}
				else if (clsPacket.MessageID == Protocol.CS_BS_TOPRECORD_REQ && m_nAnswers >= 3)
				{
					PacketWriter clsAnswer = new PacketWriter(Protocol.CS_BS_TOPRECORD_ACK);
					clsAnswer.WriteInt(1);
					clsAnswer.WriteInt(0);
					clsAnswer.WriteString("Top");
					foreach (uint dwValue in new uint[] { 61000, 120, 20000, 40000, 50000, 3, 410 }) clsAnswer.WriteUInt(dwValue);
					clsAnswer.WriteByte(1);
					clsAnswer.WriteByte(1);
					byte[] arrReward = m_isFraming ? Reward(0, 7, 0, "", "", "") : new byte[0];
					m_isFraming = false;
					Send(m_tcpClient, clsAnswer.ToArray().Concat(arrReward).ToArray());
				}
				else if (clsPacket.MessageID == Protocol.CS_BS_REWARD_ACK)
				{
					m_listRewardAck.Add(clsPacket.ReadByte());
				}
			}
			return true;
		}

		public void Dispose()
		{
			NetManager._ServerDisconnect();
			m_tcpClient?.Close();
			m_tcpListener.Stop();
		}
	}
}
