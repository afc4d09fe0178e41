using UnityEngine;
using System.Collections;
using System.IO;                    // File
using System.Collections.Generic;   // List

public class ReviewControl : MonoBehaviour
{
    public bool m_isReplaying;

    private GameManager m_clsGameManager;
    private ArrayList m_alReviewData = new ArrayList();
    private int m_nZoneStep;

    public void Init(GameManager clsGameManager)
    {
        m_clsGameManager = clsGameManager;

        m_alReviewData.Clear();

        FullProcess();
    }

    void FixedUpdate()
    {
        if (m_isReplaying)
        {
            if (m_alReviewData.Count > m_nZoneStep)
            {
                ReplayData csReplayData = (ReplayData)m_alReviewData[m_nZoneStep];
                // The review mode marks review playback for GameManager. When the frames run out,
                // the scene exits.
                m_clsGameManager.ReplayGameData(csReplayData, (int)REPLAYMODE.REVIEW);
                m_nZoneStep++;
            }
            else
            {
                m_isReplaying = false;
                if (m_clsGameManager)
                {
                    EndReview();
                }
            }
        }
    }

    private void Exit()
    {
        m_clsGameManager.SceneExit();
    }

    private void FullReview()
    {
        FullProcess();
    }

    private void FullProcess()
    {
        m_alReviewData = XMLPlayData.LoadFileData(XMLPlayData.REVIEW_KIND);
        if (m_alReviewData.Count > 0)
        {
            SetStartDataMove();
            m_clsGameManager.ReviewPrepare();
        }
        else
        {
            // With no saved review data, the scene exits at once.
            m_clsGameManager.SceneExit();
        }
    }

    /// <summary>
    /// Starts at the first START frame. If none exists, the index stops at the end of the list and
    /// the review ends at its first step.
    /// </summary>
    private void SetStartDataMove()
    {
        m_nZoneStep = 0;

        while (m_nZoneStep < m_alReviewData.Count)
        {
            ReplayData csReplayData = (ReplayData)m_alReviewData[m_nZoneStep];
            if (csReplayData.m_eGameState == GAME_STATE.START)
            {
                break;
            }
            m_nZoneStep++;
        }
    }

    public void StartPlayReview()
    {
        Define.Log("StartPlayReview");
        m_isReplaying = true;
    }

    public void StopReview()
    {
        m_isReplaying = false;
    }

    public void EndReview()
    {
        m_clsGameManager.SceneExit();
    }
}
