/*
 * Reports this trigger's own object name, not the entering collider's, to
 * ReplayManager.TriggerEnter.
 */
using UnityEngine;

public class ReplayTrigger : MonoBehaviour
{
    public ReplayManager m_objReplayManager;

    void OnTriggerEnter(Collider col)
    {
        m_objReplayManager.TriggerEnter(transform.name);
    }
}
