/// <summary>
/// The player's place in the server rankings, filled by the my-rank answer (0 = unranked).
/// </summary>
public class CMyRank
{
	public uint		m_dwNationRank = 0;
	public uint		m_dwWorldRank = 0;

	public void Clear()
	{
		m_dwNationRank = 0;
		m_dwWorldRank = 0;
	}
}
