/// <summary>
/// One row of a server ranking: a registered record (times in ms).
/// </summary>
public class CServerRank
{
	public string	m_szRegName = string.Empty;
	public int		m_dwRecord;
	public int		m_dwChkTime1;
	public int		m_dwChkTime2;
	public int		m_dwChkTime3;
	public int		m_dwStarGain;
	public uint		m_dwNationCode;
	public byte		m_bBobKind;
	public byte		m_bDeviceKind;
}
