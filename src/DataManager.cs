using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds what the server sent: the best record of each course, the rank lists asked for, and the
/// player's own rank. NetManager fills it on the game's frame; the getters never return null, an
/// empty CServerRank (record 0) stands for "none".
/// </summary>
public class DataManager : MonoBehaviour
{
	public CMyRank m_clsMyRank = new CMyRank();

	private Dictionary<int, CServerRank>		m_dicTopData = new Dictionary<int, CServerRank>();
	// Keyed by kind * 1000 + course.
	private Dictionary<int, List<CServerRank>>	m_dicRankList = new Dictionary<int, List<CServerRank>>();
	private Dictionary<uint, Texture2D>			m_dicNationFlag = new Dictionary<uint, Texture2D>();

	public void ClearServerTopData()
	{
		m_dicTopData.Clear();
	}

	public void SetServerTopData(int nCourse, CServerRank clsRank)
	{
		m_dicTopData[nCourse] = clsRank;
	}

	/// <summary>
	/// The course's best server record; record 0 when the server has none (or was not reached).
	/// </summary>
	public CServerRank GetServerTopData(int nCourse)
	{
		CServerRank clsRank;
		if (m_dicTopData.TryGetValue(nCourse, out clsRank))
			return clsRank;
		return new CServerRank();
	}

	public void SetServerRank(byte bKind, int nCourse, List<CServerRank> listRank)
	{
		m_dicRankList[bKind * 1000 + nCourse] = listRank;
	}

	/// <summary>
	/// Entry nIndex (0 = first) of the last rank list of that kind (1 by sled, 2 world) and course.
	/// </summary>
	public CServerRank GetServerRank(byte bKind, int nCourse, int nIndex)
	{
		List<CServerRank> listRank;
		if (m_dicRankList.TryGetValue(bKind * 1000 + nCourse, out listRank) && nIndex >= 0 && nIndex < listRank.Count)
			return listRank[nIndex];
		return new CServerRank();
	}

	/// <summary>
	/// Difference in ms between the time at a checkpoint (1..3, 4 = finish) and the server's best
	/// record of the course at that point; 0 when the server has no record.
	/// </summary>
	public int CheckLap(int nSelCourse, int nCheckNo, int nCheckTime)
	{
		int nValue = 0;
		CServerRank clsRank = GetServerTopData(nSelCourse);

		if (clsRank.m_dwRecord != 0)
		{
			switch (nCheckNo)
			{
				case 1:	nValue = nCheckTime - clsRank.m_dwChkTime1;	break;
				case 2:	nValue = nCheckTime - clsRank.m_dwChkTime2;	break;
				case 3:	nValue = nCheckTime - clsRank.m_dwChkTime3;	break;
				case 4:	nValue = nCheckTime - clsRank.m_dwRecord;	break;
			}
		}

		return nValue;
	}

	/// <summary>
	/// The flag of a nation code: a blank placeholder texture, one per code.
	/// </summary>
	public Texture2D GetNationFlag(uint dwNationCode)
	{
		Texture2D texFlag;
		if (!m_dicNationFlag.TryGetValue(dwNationCode, out texFlag))
		{
			texFlag = new Texture2D(32, 32);
			texFlag.name = "Flag_" + dwNationCode;
			m_dicNationFlag[dwNationCode] = texFlag;
		}
		return texFlag;
	}
}
