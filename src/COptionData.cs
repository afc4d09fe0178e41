/// <summary>
/// The player's options as CXMLManager saves them in the option file.
/// </summary>
public class COptionData
{
	public int		m_nCameraMode;				// 0 real camera, 1 follow camera
	public int		m_nUseCourseID;				// course played last
	public int		m_nLastCourseID;			// highest course opened
	public string	m_szLastInputName = string.Empty;	// name typed at the last record
	public int		m_nBGM;						// music on (1) or off (0)
	public int		m_nEffect;					// sound effects on (1) or off (0)
	public int		m_nControl;					// 0 buttons, 1..3 tilt
	public int		m_nVibrateMode;				// 0 vibration on, 1 off
	public int		m_nTipPlay;					// last in-race tip shown
	public string	m_szIdentity = string.Empty;	// the player's identity from the server
}
