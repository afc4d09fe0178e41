using System;
using System.Buffers.Binary;
using System.Net.Sockets;

namespace Network
{
	/// <summary>
	/// Collects the bytes read from a socket and cuts them into whole messages, so a message split
	/// across reads waits for its rest and two messages in one read come out one after the other.
	/// </summary>
	internal class PacketBuffer
	{
		private byte[] m_arrData = new byte[4096];
		private int m_nCount = 0;

		public void Append(byte[] arrData, int nCount)
		{
			if (m_nCount + nCount > m_arrData.Length)
			{
				Array.Resize(ref m_arrData, Math.Max(m_arrData.Length * 2, m_nCount + nCount));
			}
			Buffer.BlockCopy(arrData, 0, m_arrData, m_nCount, nCount);
			m_nCount += nCount;
		}

		/// <summary>
		/// Takes the next whole message out of the buffer; false while none is complete.
		/// </summary>
		public bool TryGet(out PacketReader clsPacket)
		{
			clsPacket = null;
			if (m_nCount < Protocol.HEADER_SIZE)
				return false;

			ushort wMessageID = BinaryPrimitives.ReadUInt16LittleEndian(m_arrData.AsSpan(0));
			int nBodySize = BinaryPrimitives.ReadInt32LittleEndian(m_arrData.AsSpan(2));
			int nPacketSize = Protocol.HEADER_SIZE + nBodySize;
			if (m_nCount < nPacketSize)
				return false;

			byte[] arrBody = new byte[nBodySize];
			Buffer.BlockCopy(m_arrData, Protocol.HEADER_SIZE, arrBody, 0, nBodySize);
			Buffer.BlockCopy(m_arrData, nPacketSize, m_arrData, 0, m_nCount - nPacketSize);
			m_nCount -= nPacketSize;

			clsPacket = new PacketReader(wMessageID, arrBody);
			return true;
		}

		/// <summary>
		/// Reads the connection until either side closes it, handing on each whole message as it comes
		/// (the client's and the server stand-in's read loop).
		/// </summary>
		public static void ReadAll(TcpClient tcpClient, Action<PacketReader> onPacket)
		{
			PacketBuffer clsBuffer = new PacketBuffer();
			byte[] arrRead = new byte[4096];
			try
			{
				NetworkStream nsStream = tcpClient.GetStream();
				while (true)
				{
					int nRead = nsStream.Read(arrRead, 0, arrRead.Length);
					if (nRead <= 0)
						break;

					clsBuffer.Append(arrRead, nRead);

					PacketReader clsPacket;
					while (clsBuffer.TryGet(out clsPacket))
					{
						onPacket(clsPacket);
					}
				}
			}
			catch (Exception)
			{
				// The socket was closed by either side.
			}
		}
	}
}
