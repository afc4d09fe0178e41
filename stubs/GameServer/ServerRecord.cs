// Stand-in for the game server's record store: one record a client registered (RECORDREG_REQ).

/// <summary>
/// A registered race record, kept in memory by the server stand-in.
/// </summary>
public class ServerRecord
{
	public string	m_strName = string.Empty;
	public int		m_nCourse;
	public uint		m_dwRecord;				// milliseconds
	public uint		m_dwSpeed;				// hundredths
	public uint		m_dwStarGain;
	public uint		m_dwChkTime1;
	public uint		m_dwChkTime2;
	public uint		m_dwChkTime3;
	public uint		m_dwNationCode;
	public byte		m_bBobKind;
	public byte		m_bDeviceKind;			// the login kind of the registering session
}
