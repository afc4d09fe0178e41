/*
 * Plays back five prerecorded zones of frames, loaded at Start from the files ReplayZone_0 to
 * ReplayZone_4, and feeds GameManager one frame per physics tick. Init must run before
 * ReplayStart: it makes zone 4 the last zone and resets progress. At the first frame of each zone
 * the camera is placed from the inspector arrays; the zone's frames are then sent in follow or
 * fixed mode. After the last zone, StopEvent tells MainManager the event has ended.
 */
using UnityEngine;
using System.Collections;                   // ArrayList

////////////////////////////////////////////////////////////////////////////////////////////

public class EventManager : MonoBehaviour
{
    private ArrayList m_alReplayGroup = new ArrayList();
    /// <summary>
    /// Indexed by zone number, so each of the three camera arrays needs an entry for every zone
    /// from 0 to 4.
    /// </summary>
    public Vector3[] m_v3CameraPos;
    public Vector3[] m_v3CameraRot;
    public bool[] m_isFollowCam;

    private GameManager m_clsGameManager;
    private MainManager m_clsMainManager;
    private bool m_isReplaying;
    private int m_nZoneStep;
    private int m_nNowReplayZone;
    private int m_nZoneIndex = -1;

    private EventPlayData m_csEventPlayData;

    void Start()
    {
        m_csEventPlayData = new EventPlayData();

        for (int i = 0; i < 5; i++)
        {
            string strReplayName = "ReplayZone_" + i;
            // A missing or unreadable file gives an empty list, which playback passes over in one
            // tick.
            ArrayList alEventDatas = m_csEventPlayData.LoadFileData(strReplayName);
            m_alReplayGroup.Add(alEventDatas);
            Define.Log("LoadReplayData = " + m_alReplayGroup.Count + "_" + alEventDatas.Count);
        }
    }

    public void Init(GameManager clsGameManager, MainManager clsMainManager)
    {
        m_clsMainManager = clsMainManager;
        m_clsGameManager = clsGameManager;

        // Playback covers zones 0 through this index. Before Init it is -1, so ReplayStart then
        // only calls EventProcess.
        m_nZoneIndex = 4;
        m_isReplaying = false;
        m_nZoneStep = 0;
        m_nNowReplayZone = 0;
    }

    void FixedUpdate()
    {
        if (m_isReplaying)
        {
            if (m_nZoneIndex >= m_nNowReplayZone)
            {
                ArrayList alReplayData = (ArrayList)m_alReplayGroup[m_nNowReplayZone];
                if (alReplayData.Count > m_nZoneStep)
                {
                    if (m_nZoneStep == 0)
                    {
                        m_clsGameManager.EventSetCamera(m_v3CameraPos[m_nNowReplayZone], m_v3CameraRot[m_nNowReplayZone], m_isFollowCam[m_nNowReplayZone]);
                    }

                    // The post-increment moves playback to the next frame for the following tick.
                    ReplayData csReplayData = (ReplayData)alReplayData[m_nZoneStep++];
                    m_clsGameManager.EventGameData(csReplayData, m_isFollowCam[m_nNowReplayZone] ? (byte)REPLAYMODE.FOLLOW : (byte)REPLAYMODE.FIXED);
                }
                else
                {
                    m_nZoneStep = 0;
                    m_nNowReplayZone++;
                }
            }
            else
            {
                StopEvent();
            }
        }
    }

    public void ReplayStart()
    {
        m_clsGameManager.EventProcess();
        if (m_nZoneIndex > -1)
        {
            m_isReplaying = true;
            m_nNowReplayZone = 0;
            m_nZoneStep = 0;
        }
    }

    public void StopEvent()
    {
        // Set above every zone index so the zone check in FixedUpdate cannot pass again until
        // ReplayStart resets it.
        m_nNowReplayZone = 100;
        m_isReplaying = false;
        m_clsMainManager.EndEvent();
    }
}
