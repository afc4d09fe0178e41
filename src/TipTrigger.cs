/*
 * Reports this trigger's own object name to GameManager.SetTipTrigger whenever a collider enters.
 */
using UnityEngine;

class TipTrigger : MonoBehaviour
{
    public GameManager m_objGameManager;
    
    void OnTriggerEnter(Collider col)
    {
        m_objGameManager.SetTipTrigger(transform.name);
    }
}
