using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace Network
{
	/// <summary>
	/// Builds one message of the wire format: a header of Protocol.HEADER_SIZE bytes (ushort message
	/// id at 0, int body length at 2, four reserved zero bytes at 6, all little-endian) and the body
	/// written by the Write calls (byte, little-endian int/uint, string as ushort byte count + UTF-8).
	/// </summary>
	internal class PacketWriter
	{
		private ushort m_wMessageID;
		private MemoryStream m_msBody = new MemoryStream();
		private byte[] m_arrTemp = new byte[4];

		public PacketWriter(ushort wMessageID)
		{
			m_wMessageID = wMessageID;
		}

		public void WriteByte(byte bValue)
		{
			m_msBody.WriteByte(bValue);
		}

		public void WriteInt(int nValue)
		{
			BinaryPrimitives.WriteInt32LittleEndian(m_arrTemp, nValue);
			m_msBody.Write(m_arrTemp, 0, 4);
		}

		public void WriteUInt(uint dwValue)
		{
			BinaryPrimitives.WriteUInt32LittleEndian(m_arrTemp, dwValue);
			m_msBody.Write(m_arrTemp, 0, 4);
		}

		public void WriteString(string strValue)
		{
			byte[] arrText = Encoding.UTF8.GetBytes(strValue ?? string.Empty);
			BinaryPrimitives.WriteUInt16LittleEndian(m_arrTemp, (ushort)arrText.Length);
			m_msBody.Write(m_arrTemp, 0, 2);
			m_msBody.Write(arrText, 0, arrText.Length);
		}

		/// <summary>
		/// The whole message, header first, ready to be written to the socket.
		/// </summary>
		public byte[] ToArray()
		{
			int nBodySize = (int)m_msBody.Length;
			byte[] arrPacket = new byte[Protocol.HEADER_SIZE + nBodySize];
			BinaryPrimitives.WriteUInt16LittleEndian(arrPacket.AsSpan(0), m_wMessageID);
			BinaryPrimitives.WriteInt32LittleEndian(arrPacket.AsSpan(2), nBodySize);
			m_msBody.Position = 0;
			m_msBody.Read(arrPacket, Protocol.HEADER_SIZE, nBodySize);
			return arrPacket;
		}
	}
}
