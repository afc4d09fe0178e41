/*
 * Message codes for the network layer: a header size and a block of client-server codes counted up
 * from one base value.
 */
namespace Network
{
	static class Protocol
	{
		public const ushort HEADER_SIZE = 10;

		/// <summary>
		/// Each code is this base plus an offset; requests take odd offsets and their acks the next
		/// even one, so CONNECT_REQ is 9473 and CONNECT_ACK 9474.
		/// </summary>
		public const ushort OFFSET_CS_BS = 9472;
		public const ushort CS_BS_WELCOME_ACK = OFFSET_CS_BS;
		public const ushort CS_BS_CONNECT_REQ = OFFSET_CS_BS + 1;
		public const ushort CS_BS_CONNECT_ACK = OFFSET_CS_BS + 2;
		public const ushort CS_BS_NETCHECK_REQ = OFFSET_CS_BS + 3;
		public const ushort CS_BS_NETCHECK_ACK = OFFSET_CS_BS + 4;
		public const ushort CS_BS_TOPRECORD_REQ = OFFSET_CS_BS + 5;
		public const ushort CS_BS_TOPRECORD_ACK = OFFSET_CS_BS + 6;
		public const ushort CS_BS_RANKLIST_REQ = OFFSET_CS_BS + 7;
		public const ushort CS_BS_RANKLIST_ACK = OFFSET_CS_BS + 8;
		public const ushort CS_BS_MYRANKINFO_REQ = OFFSET_CS_BS + 9;
		public const ushort CS_BS_MYRANKINFO_ACK = OFFSET_CS_BS + 10;
		public const ushort CS_BS_RECORDREG_REQ = OFFSET_CS_BS + 11;
		public const ushort CS_BS_RECORDREG_ACK = OFFSET_CS_BS + 12;
		public const ushort CS_BS_PAID_REQ = OFFSET_CS_BS + 13;
		public const ushort CS_BS_PAID_ACK = OFFSET_CS_BS + 14;
		public const ushort CS_BS_REWARD_REQ = OFFSET_CS_BS + 15;
		public const ushort CS_BS_REWARD_ACK = OFFSET_CS_BS + 16;
	}
}
