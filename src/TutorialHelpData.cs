/// <summary>
/// One help page of a tutorial lesson: it opens before the frame at m_nZoneStep plays.
/// </summary>
public class TutorialHelpData
{
	public int		m_nZoneStep;
	public int		m_nTextIndex;
	public string	m_strHelpImage1 = string.Empty;
	public string	m_strHelpImage2 = string.Empty;
	public bool		m_isAfterActive;
}
