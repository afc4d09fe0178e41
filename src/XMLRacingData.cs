using System.Collections;                   // ArrayList

/// <summary>
/// Reads and writes the ghost runs of a course, one file per sled kind ("RacingData_03_2" is
/// course 3, sled kind 2), in the frame format of XMLPlayData.
/// </summary>
public class XMLRacingData
{
	private EventPlayData m_clsEventPlayData = new EventPlayData();

	private string GetFileName(int nSelCourse, int nBobKind)
	{
		return "RacingData_" + nSelCourse.ToString("00") + "_" + nBobKind.ToString();
	}

	/// <summary>
	/// The ghost run of the course for the given ghost (sled) kind; empty if there is none.
	/// </summary>
	public ArrayList LoadFileData(int nSelCourse, int nRacingKind)
	{
		return m_clsEventPlayData.LoadFileData(GetFileName(nSelCourse, nRacingKind));
	}

	/// <summary>
	/// Saves a recorded run as the ghost of the course for the sled kind that drove it.
	/// </summary>
	public void SaveRacingData(ArrayList alRacingData, int nSelCourse, int nBobKind)
	{
		XMLPlayData.SaveXMLData(GetFileName(nSelCourse, nBobKind), alRacingData);
	}
}
