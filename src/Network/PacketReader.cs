/*
 * Each Read call takes its value at a shared cursor and moves the cursor past the bytes it used,
 * so fields must be read in their written order and each one only once; reading past the end of
 * the body throws.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace Network
{
	/// <summary>
	/// Reads the body of one received message in the order PacketWriter wrote it.
	/// </summary>
	internal class PacketReader
	{
		private ushort m_wMessageID;
		private byte[] m_arrBody;
		private int m_nOffset = 0;

		public PacketReader(ushort wMessageID, byte[] arrBody)
		{
			m_wMessageID = wMessageID;
			m_arrBody = arrBody;
		}

		public ushort MessageID
		{
			get { return m_wMessageID; }
		}

		public byte ReadByte()
		{
			return m_arrBody[m_nOffset++];
		}

		public int ReadInt()
		{
			int nValue = BinaryPrimitives.ReadInt32LittleEndian(m_arrBody.AsSpan(m_nOffset, 4));
			m_nOffset += 4;
			return nValue;
		}

		public uint ReadUInt()
		{
			uint dwValue = BinaryPrimitives.ReadUInt32LittleEndian(m_arrBody.AsSpan(m_nOffset, 4));
			m_nOffset += 4;
			return dwValue;
		}

		public string ReadString()
		{
			// A string is a ushort byte count followed by that many UTF-8 bytes, so reading "abc"
			// moves the cursor 2 + 3 = 5.
			int nLength = BinaryPrimitives.ReadUInt16LittleEndian(m_arrBody.AsSpan(m_nOffset, 2));
			m_nOffset += 2;
			string strValue = Encoding.UTF8.GetString(m_arrBody, m_nOffset, nLength);
			m_nOffset += nLength;
			return strValue;
		}
	}
}
