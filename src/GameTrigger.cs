/*
 * Reports this trigger's own object name to GameManager.TriggerEnter whenever a collider enters.
 */
using UnityEngine;

class GameTrigger : MonoBehaviour
{
    public GameManager m_objGameManager;

        void OnTriggerEnter(Collider col)
        {
        m_objGameManager.TriggerEnter(transform.name);
        }
}
