/*
 * Forwards each trigger entry on this object to the UIGame object's UIControl, passing this
 * object's name.
 */
using UnityEngine;

class UITrigger : MonoBehaviour
{
	UIControl m_clsUIGame	=null;

	void Awake ()
	{
		if( GameObject.Find("UIGame") != null )
		{
			m_clsUIGame = GameObject.Find("UIGame").GetComponent<UIControl>();
		}
	}

	void OnTriggerEnter( Collider col )
	{
		if (m_clsUIGame)
		{
			m_clsUIGame.TriggerEnter(transform.name);
		}
	}
}
