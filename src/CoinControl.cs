using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The coins of a course: the child objects of the "CoinControl" object, each with a trigger
/// collider. When the sled enters a coin's trigger the physics engine's message arrives here
/// (the host delivers OnTriggerEnter to this object with the coin's collider); the coin is taken
/// once: hidden, paid through UIControl.CoinGain with its name (a name holding "Coin" pays 1) and
/// sounded. Coins are taken from Init until Clear, which GameManager calls at the finish.
/// </summary>
public class CoinControl : MonoBehaviour
{
	private CSoundManager	m_csSoundManager	= null;
	private UIControl		m_clsUI				= null;
	private bool			m_isInit			= false;
	private List<GameObject> m_listCoin			= new List<GameObject>();
	
	/// <summary>
	/// Puts every coin back in place and starts taking them.
	/// </summary>
	public void Init(CSoundManager csSoundManager, UIControl clsUI)
	{
		m_csSoundManager = csSoundManager;
		m_clsUI = clsUI;
		
		m_listCoin.Clear();
		for( int ii=0; ii<transform.childCount; ++ii )
		{
			GameObject objCoin = transform.GetChild(ii).gameObject;
			objCoin.SetActive(true);
			m_listCoin.Add(objCoin);
		}
		
		m_isInit = true;
	}
	
	/// <summary>
	/// The run is over: the coins left are hidden and no more are taken.
	/// </summary>
	public void Clear()
	{
		foreach( GameObject objCoin in m_listCoin )
		{
			objCoin.SetActive(false);
		}
		m_listCoin.Clear();
		
		m_isInit = false;
	}
	
	void OnTriggerEnter(Collider col)
	{
		if( !m_isInit || null == col )
		{
			return;
		}
		
		// 충돌체가 달린 코인 찾기
		GameObject objCoin = null;
		for( Transform trsFind = col.transform; null != trsFind && trsFind != transform; trsFind = trsFind.parent )
		{
			if( m_listCoin.Contains(trsFind.gameObject) )
			{
				objCoin = trsFind.gameObject;
				break;
			}
		}
		
		if( null == objCoin )
		{
			return;
		}
		
		m_listCoin.Remove(objCoin);
		objCoin.SetActive(false);
		
		if( m_clsUI )
		{
			m_clsUI.CoinGain(objCoin.name);
		}
		
		if( m_csSoundManager )
		{
			m_csSoundManager.PlaySound(Define.SOUND_GAINSTAR);
		}
	}
}
