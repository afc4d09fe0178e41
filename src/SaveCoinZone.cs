/*
 * Samples GameManager frames during PLAY while Space is held or SetCoinDataSave(true) is in
 * effect, at most once every m_fSaveDelay seconds. The collected frames are written through
 * XMLPlayData.SaveCoinData once the state reaches FINISH.
 */
using UnityEngine;
using System.Collections;

public class SaveCoinZone : MonoBehaviour
{
    /// <summary>
    /// The minimum number of seconds between two samples.
    /// </summary>
    public float m_fSaveDelay = 0.5f;

    protected float m_fSaveTime;
    protected GameManager m_clsGameManager;
    protected ArrayList m_alCoinData;

    protected bool m_isSave;

	// Use this for initialization
	void Start ()
    {
        m_alCoinData = new ArrayList();
	}

    public void Init(GameManager clsGameManager)
    {
        m_clsGameManager = clsGameManager;
    }
	
	void FixedUpdate ()
    {
        if (m_clsGameManager)
        {
            if (m_clsGameManager.m_eGameState == GAME_STATE.PLAY)
            {
                if (Input.GetKey(KeyCode.Space) || m_isSave)
                {
                    // m_fSaveTime starts at 0, so the first sample is taken once the game clock
                    // passes the delay. With a 0.5 s delay and the last sample at 10.0, the next
                    // one is taken after 10.5.
                    float fTime = Time.time - m_fSaveTime;
                    if (fTime > m_fSaveDelay)
                    {
                        ReplayData csPlayData = m_clsGameManager.GetPlayData();
                        m_alCoinData.Add(csPlayData);

                        m_fSaveTime = Time.time;
                    }
                }
            }
            // Checked in every game state, not only in PLAY.
            ControlKeyCheck();
        }
    }

    private void ControlKeyCheck()
    {
        // Saves on every tick in FINISH while data exists; clearing the list afterwards makes it
        // happen once.
        if (m_clsGameManager.m_eGameState == GAME_STATE.FINISH)
        {
            if (m_alCoinData.Count > 0)
            {
                Define.Log("SaveCoinZone = " + m_alCoinData.Count);
                XMLPlayData.SaveCoinData(m_alCoinData);
                m_alCoinData.Clear();
            }
        }
    }

    public void SetCoinDataSave(bool isSave)
    {
        Define.LogWarning("SetCoinDataSave = " + isSave);
        // While set, this flag has the same effect as holding Space.
        m_isSave = isSave;
    }
}
