// Stand-in for one client connection of the game's server: its socket, login and read loop.
using System;
using System.Net.Sockets;
using System.Threading;
using Network;

/// <summary>
/// One connected client. Its thread cuts the bytes into messages and hands them to the server.
/// </summary>
internal class ServerSession
{
	private GameServer		m_clsServer;
	private TcpClient		m_tcpClient;
	private NetworkStream	m_nsStream;
	private Thread			m_thread;
	private readonly object	m_objSendLock = new object();

	public string	m_strIdentity = string.Empty;
	public uint		m_dwNationCode = 0;
	public byte		m_bLoginKind = 0;

	public ServerSession(GameServer clsServer, TcpClient tcpClient)
	{
		m_clsServer = clsServer;
		m_tcpClient = tcpClient;
		m_nsStream = tcpClient.GetStream();
	}

	public string Address
	{
		get { return m_tcpClient.Client.RemoteEndPoint.ToString(); }
	}

	public void Start()
	{
		m_thread = new Thread(ReceiveLoop);
		m_thread.IsBackground = true;
		m_thread.Start();
	}

	public void Send(PacketWriter clsPacket)
	{
		byte[] arrPacket = clsPacket.ToArray();
		try
		{
			lock (m_objSendLock)
			{
				m_nsStream.Write(arrPacket, 0, arrPacket.Length);
			}
		}
		catch (Exception)
		{
			Close();
		}
	}

	public void Close()
	{
		m_tcpClient.Close();
	}

	public void Join()
	{
		if (m_thread != null)
			m_thread.Join();
	}

	private void ReceiveLoop()
	{
		PacketBuffer.ReadAll(m_tcpClient, clsPacket => m_clsServer.HandlePacket(this, clsPacket));
		Close();
		m_clsServer.RemoveSession(this);
	}
}
