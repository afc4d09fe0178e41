/*
 * Records racing runs frame by frame and plays a stored run back through RacingManager. Unless
 * developer recording is on, Init loads the stored run for the chosen course and racing kind and
 * moves the start to its first PLAY frame. Each FixedUpdate first appends the current frame to
 * every active recording buffer. On the tick the state first becomes FINISH, it saves the
 * developer run to XML or converts the user run to text. Then, when developer recording is off, it
 * feeds the next stored frame. CheckPoint marks a position and later rewinds to it, in either the
 * recording buffer or the replay.
 */
using UnityEngine;
using System.Collections;

public class RacingControl : MonoBehaviour
{
    public bool m_isReplaying;

    private RacingManager m_clsRacingManager;
    private GameManager m_clsGameManager;
    /// <summary>
    /// Holds the developer recording while m_isSaveDevelop is set and the loaded run otherwise. The
    /// replay block does not read it while developer recording is on.
    /// </summary>
    private ArrayList m_alRacingData = new ArrayList();
    private ArrayList m_alUserRacingData = new ArrayList();
    private XMLRacingData m_clsXMLRacing;

    private int m_nSelCourse;
    private int m_nZoneStep;
    private int m_nRacingKind;
    /// <summary>
    /// The state seen on the previous tick. Comparing against it makes the FINISH handling run only
    /// once.
    /// </summary>
    private GAME_STATE m_eOldGameState;

    /// <summary>
    /// A frame count when recording or a replay step when playing back, depending on which branch
    /// of CheckPoint set it.
    /// </summary>
    private int m_nCheckPoint;

    private string m_strUserRacingData = string.Empty;

    public void Init(RacingManager clsRacingManager, GameManager clsGameManager,int nSelCourseID)
    {
        m_clsRacingManager = clsRacingManager;
        m_clsGameManager = clsGameManager;
        m_nSelCourse =  nSelCourseID;
        // The racing kind comes from the static CXMLManager, not from the arguments.
        m_nRacingKind = CXMLManager.m_nRacingID;
        
        // Cleared first so a developer recording starts empty. When loading, LoadRacingData
        // replaces the list anyway.
        m_alRacingData.Clear();
        m_clsXMLRacing = new XMLRacingData();

        if (!m_clsRacingManager.m_isSaveDevelop)           //저장상태가 아닐때 데이터 로드
        {
            LoadRacingData();
        }

        m_strUserRacingData = string.Empty;
    }

    void FixedUpdate()
    {
        if (m_clsRacingManager)
        {
            // Developer and user recording may both be on. Each active buffer then gets its own
            // GetPlayData result on the same tick.
            if (m_clsRacingManager.m_isSaveDevelop || m_clsRacingManager.m_isSaveUser)
            {
                if (m_clsRacingManager.m_isSaveDevelop)
                {
                    GAME_STATE eGameState = m_clsGameManager.m_eGameState;
                    if (eGameState == GAME_STATE.PLAY || eGameState == GAME_STATE.FINISH)
                    {
                        ReplayData csPlayData = m_clsGameManager.GetPlayData();
                        m_alRacingData.Add(csPlayData);

                        // Saves only on the move into FINISH. m_eOldGameState keeps the previous
                        // frame's state so the save happens once.
                        if (eGameState != m_eOldGameState && eGameState == GAME_STATE.FINISH)
                        {
                            m_clsXMLRacing.SaveRacingData(m_alRacingData, m_nSelCourse, m_clsGameManager.m_nBobKind);
                            m_alRacingData.Clear();
                            m_clsRacingManager.m_isSaveDevelop = false;
                        }
                    }
                    // With user recording on too, the user block below keeps the previous state.
                    if (!m_clsRacingManager.m_isSaveUser)
                    {
                        m_eOldGameState = eGameState;
                    }
                }

                if (m_clsRacingManager.m_isSaveUser)
                {
                    GAME_STATE eGameState = m_clsGameManager.m_eGameState;
                    // User recording also keeps START frames, which the developer recording leaves
                    // out.
                    if (eGameState == GAME_STATE.START || eGameState == GAME_STATE.PLAY || eGameState == GAME_STATE.FINISH)
                    {
                        ReplayData csPlayData = m_clsGameManager.GetPlayData();
                        m_alUserRacingData.Add(csPlayData);

                        if (eGameState != m_eOldGameState && eGameState == GAME_STATE.FINISH)
                        {
                            // The converted text is kept in m_strUserRacingData. The frame list is
                            // then cleared and user recording is turned off.
                            ConvertUserRacingData();

                            m_alUserRacingData.Clear();
                            m_clsRacingManager.m_isSaveUser = false;
                        }
                    }
                    m_eOldGameState = eGameState;
                }
            }
        }

        if (m_clsRacingManager)
        {
            if (!m_clsRacingManager.m_isSaveDevelop)
            {
                if (m_isReplaying)
                {
                    // One stored frame is sent per tick. When the frames run out, replay stops and
                    // m_nZoneStep stays at the list length.
                    if (m_alRacingData.Count > m_nZoneStep)
                    {
                        ReplayData csReplayData = (ReplayData)m_alRacingData[m_nZoneStep];
                        m_clsRacingManager.ReplayGameData(csReplayData);
                        m_nZoneStep++;
                    }
                    else
                    {
                        m_isReplaying = false;
                    }
                }
            }
        }
    }

    private void LoadRacingData()
    {
        
        bool isExist = false;
        // A run already cached in CXMLManager for this course and kind is reused; otherwise it is
        // read from file. Either way it is stored back at SetRacingData, so the next Init for the
        // same pair takes the cached list.
        if (CXMLManager.IsRacingData(m_nSelCourse, m_nRacingKind))
        {
            isExist = true;
            m_alRacingData = CXMLManager.GetRacingData();
        }
        else
        {
            isExist = false;
             m_alRacingData = m_clsXMLRacing.LoadFileData(m_nSelCourse, m_nRacingKind);
        }

        CXMLManager.SetRacingData(m_nSelCourse, m_nRacingKind, m_alRacingData);

        Define.Log("RacingData Load Kind = " + m_nRacingKind + " Count = " + m_alRacingData.Count + " LoadRacing = " + isExist);

        // SetStartDataMove indexes the list, so it runs only when frames exist.
        if (m_alRacingData.Count > 0)
        {
            SetStartDataMove();
        }
    }

    /// <summary>
    /// Moves m_nZoneStep to the first PLAY frame so replay skips the frames before the race: states
    /// START, START, PLAY give 2. The loop ends only at a PLAY frame, so the list must contain one.
    /// </summary>
    private void SetStartDataMove()
    {
        m_nZoneStep = 0;

        while (true)
        {
            ReplayData csReplayData = (ReplayData)m_alRacingData[m_nZoneStep];
            if (csReplayData.m_eGameState == GAME_STATE.PLAY)
            {
                break;
            }
            m_nZoneStep++;
        }
    }

    public void RacingStart()
    {
        m_isReplaying = true;
    }

    public void RacingEnd()
    {
        m_isReplaying = false;
    }

    /// <summary>
    /// Pausing leaves m_nZoneStep in place, so RacingStart resumes from the same frame.
    /// </summary>
    public void RacingPause()
    {
        m_isReplaying = false;
    }

    /// <summary>
    /// Each frame becomes position/rotation/state/distance/00#. Fields are separated by '/' and
    /// each record ends with "00#". The vector and the quaternion use the "G" format, and the state
    /// is written as its byte value.
    /// </summary>
    private void ConvertUserRacingData()
    {
        m_strUserRacingData = string.Empty;

        Define.Log2("ConvertUserRacingData1 Count = " + m_alUserRacingData.Count);

        for (int i = 0; i < m_alUserRacingData.Count; i++)
        {
            ReplayData csReplayData = (ReplayData)m_alUserRacingData[i];

            m_strUserRacingData += csReplayData.m_v3ReplayPosition.ToString("G") + "/";     // Vector3 值
            m_strUserRacingData += csReplayData.m_rotReplayRotation.ToString("G") + "/";    // Quaternion 
            m_strUserRacingData += ((byte)csReplayData.m_eGameState).ToString() + "/"; // GAME_STATE Byte 값
            m_strUserRacingData += csReplayData.m_fDistance.ToString() + "/";               // float값 변환
            m_strUserRacingData += "00#";

            if (i == 0)
            {
                Define.Log2("ConvertUserRacingData2 Line1 = " + m_strUserRacingData + " Len = " + m_strUserRacingData.Length);
            }
        }
        
        Define.Log2("ConvertUserRacingData2 Total Length = " + m_strUserRacingData.Length);
    }

    public void CheckPoint(bool isCheckPoint)
    {
        // The developer buffer when developer recording is on, otherwise the user buffer. When
        // neither recording is on, the list is not used.
        ArrayList alSaveData = m_clsRacingManager.m_isSaveDevelop ? m_alRacingData : m_alUserRacingData;
        if (isCheckPoint)
        {
            if (m_clsRacingManager.m_isSaveDevelop || m_clsRacingManager.m_isSaveUser)
            {
                // When recording, the mark is the number of frames captured so far. During replay
                // it is the current step.
                m_nCheckPoint = alSaveData.Count;
            }
            else
            {
                m_nCheckPoint = m_nZoneStep;
            }

            Define.Log("Check Point true = " + m_nCheckPoint);
        }
        else
        {
            Define.Log("Check Point false1 = " + m_alRacingData.Count + " " + m_nZoneStep);

            if (m_clsRacingManager.m_isSaveDevelop || m_clsRacingManager.m_isSaveUser)
            {
                if (alSaveData.Count > m_nCheckPoint)
                {
                    // Drops the frames recorded after the mark, so recording continues from the
                    // checkpoint. With a mark at 120 and 180 frames, 60 are removed and 120
                    // remain.
                    alSaveData.RemoveRange(m_nCheckPoint, alSaveData.Count - m_nCheckPoint);
                }
            }
            else
            {
                // Replay jumps back to the marked step.
                m_nZoneStep = m_nCheckPoint;
            }

            Define.Log("Check Point false2 = " + m_alRacingData.Count + " " + m_nZoneStep);
        }
    }

    
}
