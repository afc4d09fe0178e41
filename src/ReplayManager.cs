/*
 * Records the player's run in numbered zones and plays the zones back in order, with a camera set
 * for each zone. A trigger named "NN.Start" opens zone NN and starts capturing one GameManager
 * frame per sampled tick; "NN.End" stops capturing. Each trigger name counts once until Init or
 * ContinueSet clears the list of names. ReplayStart plays zones 0 through the last zone opened or
 * closed, optionally writing every zone to a ReplayZone_i XML file first, and calls ReplayEnd when
 * playback is done. Init supplies the GameManager and empties every zone.
 */
using UnityEngine;
using System.Collections;

public class ReplayManager : MonoBehaviour
{
    private ArrayList m_alReplayGroup = new ArrayList();
    public Vector3[] m_v3CameraPos;
    public Vector3[] m_v3CameraRot;
    public bool[] m_isFollowCam;
    /// <summary>
    /// When set, ReplayStart writes each zone to its XML file.
    /// </summary>
    public bool m_isSaveFile;

    private GameManager m_clsGameManager;
    private bool m_isReplaySave;
    private bool m_isReplaying;
    private int m_nZoneStep;
    private int m_nNowReplayZone;
    /// <summary>
    /// The names of triggers already handled, joined together. The check is a substring test, so a
    /// name contained in an earlier name is also skipped.
    /// </summary>
    private string m_strZoneCollider = string.Empty;
    /// <summary>
    /// The last zone opened or closed, or -1 when there is none. Playback runs zones 0 through this
    /// value.
    /// </summary>
    private int m_nZoneIndex = -1;

    private bool m_isRecordStart;
    private int m_nIntervalCount;
    /// <summary>
    /// The number of ticks skipped between samples; 0 means every tick is sampled.
    /// </summary>
    private int m_nBasicInterVal;

    private bool m_isEnableReplay = true;


	/// <summary>
	/// Twenty empty zones exist from the start. TriggerEnter adds more when a higher zone number
	/// appears.
	/// </summary>
	void Start ()
    {
        for (int i = 0; i < 20; i++)
        {
            ArrayList alReplayData = new ArrayList();
            m_alReplayGroup.Add(alReplayData);
        }
	}

    public void Init(GameManager clsGameManager)
    {
        m_clsGameManager = clsGameManager;
        for (int i = 0; i < m_alReplayGroup.Count; i++)
        {
            ArrayList alReplayData = (ArrayList)m_alReplayGroup[i];
            alReplayData.Clear();
        }
        m_strZoneCollider = string.Empty;

        m_isReplaySave = false;
        m_nZoneIndex = -1;
        m_isReplaying = false;
        m_nZoneStep = 0;
        m_nNowReplayZone = 0;

        m_isRecordStart = false;
        m_nIntervalCount = 0;

        m_nBasicInterVal = 0;

        m_isEnableReplay = true;
    }

    public void ContinueSet()
    {
        m_strZoneCollider = string.Empty;
    }

    void FixedUpdate()
    {
        if (!m_isEnableReplay) return;

        m_nIntervalCount++;
        // With an interval of 2 the counter runs 1, 2, then 3 and back to 0, so the work below
        // runs every third tick. With 0 it resets on every tick and runs every time.
        if (m_nIntervalCount > m_nBasicInterVal)
        {
            m_nIntervalCount = 0;
        }

        if (m_nIntervalCount > 0) return;

        if (m_isReplaySave && m_clsGameManager.m_eGameState != GAME_STATE.PAUSE)
        {
            // Capture stops during PAUSE. A zone stops recording once it holds more than 400
            // frames, so it keeps at most 401.
            if (m_alReplayGroup.Count > m_nZoneIndex)
            {
                ArrayList alReplayData = (ArrayList)m_alReplayGroup[m_nZoneIndex];
                if (alReplayData != null)
                {
                    ReplayData csPlayData = m_clsGameManager.GetPlayData();
                    alReplayData.Add(csPlayData);

                    if (alReplayData.Count > 400)
                    {
                        m_isReplaySave = false;
                    }
                }
            }
        }

        if (m_isReplaying)
        {
            // At a zone's first frame the camera is set. An empty zone is passed over in one tick
            // without moving the camera. After the last zone, ReplayEnd(true) runs.
            if (m_nZoneIndex >= m_nNowReplayZone)
            {
                ArrayList alReplayData = (ArrayList)m_alReplayGroup[m_nNowReplayZone];
                if (alReplayData.Count > m_nZoneStep)
                {
                    if (m_nZoneStep == 0)
                    {
                        m_clsGameManager.ReplaySetCamera(m_v3CameraPos[m_nNowReplayZone], m_v3CameraRot[m_nNowReplayZone], m_isFollowCam[m_nNowReplayZone]);
                    }

                    ReplayData csReplayData = (ReplayData)alReplayData[m_nZoneStep++];
                    m_clsGameManager.ReplayGameData(csReplayData, m_isFollowCam[m_nNowReplayZone] ? (byte)REPLAYMODE.FOLLOW : (byte)REPLAYMODE.FIXED);
                }
                else
                {
                    m_nZoneStep = 0;
                    m_nNowReplayZone++;
                }
            }
            else
            {
                m_isReplaying = false;
                ReplayEnd(true);
            }
        }
    }

    public void TriggerEnter(string strColliderName)
    {
        // Ignored when replay is disabled, before GameRecordStart, and while the game is
        // replaying.
        if (!m_isEnableReplay || !m_isRecordStart || m_clsGameManager.m_eGameState == GAME_STATE.REPLAY) return;

        if (m_strZoneCollider.Contains(strColliderName))
        {
            return;
        }

        m_strZoneCollider += strColliderName;

        if (strColliderName.Contains("Start"))
        {
            m_isReplaySave = true;
            // The first two characters give the zone number: "03.Start" opens zone 3. A prefix
            // that is not a number makes ToInt32 throw.
            m_nZoneIndex = System.Convert.ToInt32(strColliderName.Substring(0, 2));
            if (m_alReplayGroup.Count <= m_nZoneIndex)
            {
                ArrayList alReplayData = new ArrayList();
                // A zone past the current list end is inserted at that index, after empty zones for
                // any skipped ones; a zone that already exists is cleared and recorded again.
                while (m_alReplayGroup.Count < m_nZoneIndex)
                {
                    m_alReplayGroup.Add(new ArrayList());
                }
                m_alReplayGroup.Insert(m_nZoneIndex, alReplayData);
            }
            else
            {
                ArrayList alReplayData = (ArrayList)m_alReplayGroup[m_nZoneIndex];
                alReplayData.Clear();
            }
        }
        else if (strColliderName.Contains("End"))
        {
            m_isReplaySave = false;
            // Closing a zone also makes it the last zone played back.
            m_nZoneIndex = System.Convert.ToInt32(strColliderName.Substring(0, 2));
        }
    }

    public void GameRecordStart()
    {
        m_isRecordStart = true;
        GameObject objInputManager = GameObject.Find("InputManager");
        if (objInputManager)
        {
            m_nBasicInterVal = 0;
        }
        // Zone 0 is opened here directly, without a collider.
        TriggerEnter("00.Start");
    }

    public bool IsExistReplayData()
    {
        return m_nZoneIndex > -1 ? true : false;
    }

    /// <summary>
    /// Zone 0 must hold at least one frame. Its first frame is shown in fixed mode with zone 0's
    /// camera.
    /// </summary>
    public void ReplayStartPosition()
    {
        ArrayList alReplayData = (ArrayList)m_alReplayGroup[0];
        ReplayData csReplayData = (ReplayData)alReplayData[0];
        m_clsGameManager.ReplayGameData(csReplayData, (int)REPLAYMODE.FIXED);

        m_clsGameManager.ReplaySetCamera(m_v3CameraPos[0], m_v3CameraRot[0], false);
    }

    public void ReplayStart()
    {
        if (m_nZoneIndex > -1)
        {
            m_isReplaying = true;
            m_nNowReplayZone = 0;
            m_nZoneStep = 0;

            if (m_isSaveFile)
            {
                // Every zone in the list is written, empty ones included. ReplayZone_0 to
                // ReplayZone_4 are the names EventManager loads.
                for (int i = 0; i < m_alReplayGroup.Count; i++)
                {
                    ArrayList alReplayData = (ArrayList)m_alReplayGroup[i];
                    string strZonePath = "ReplayZone_" + i.ToString();
                    XMLPlayData.SaveXMLData(strZonePath, alReplayData);
                }
            }
        }
        else
        {
            // With nothing recorded, the replay ends at once with a true result.
            ReplayEnd(true);
        }
    }

    public void ReplayEnd(bool isResult)
    {
        m_clsGameManager.ReplayEnd(isResult);
    }

    public void ReplayEscape()
    {
        // 100 is above any two-digit zone number, so the next sampled tick ends playback through
        // ReplayEnd(true).
        m_nNowReplayZone = 100;
    }
}
