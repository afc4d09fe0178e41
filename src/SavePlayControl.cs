/*
 * Records tutorial frames from GameManager and saves them through XMLPlayData.SaveFileData. F5 to
 * F6 records the full course and F7 to F8 records part of it. Each non-paused tick with a flag on
 * appends a frame. The first non-paused tick with both flags off writes the frames with the last
 * kind seen and clears them. SetControlKey lets other code set the full-course flag.
 */
using UnityEngine;
using System.Collections;

public class SavePlayControl : MonoBehaviour
{
    protected GameManager m_clsGameManager;
    protected bool m_isFullReplaySave;
    protected bool m_isPartReplaySave;
    /// <summary>
    /// 0 when nothing is waiting to be saved, 1 for a full-course recording and 2 for a part-course
    /// one.
    /// </summary>
    protected int m_nSaveKind;
    protected ArrayList m_alTutorialData;

    // Use this for initialization
    void Start ()
    {
        m_isFullReplaySave = false;
        m_isPartReplaySave = false;
        m_nSaveKind = 0;
        m_alTutorialData = new ArrayList();
    }

    public void Init(GameManager clsGameManager)
    {
        m_clsGameManager = clsGameManager;
    }
	
    // Keys are read each rendered frame, so a key-up in a frame without a physics tick is not
    // missed; a start or stop takes effect on the next tick.
    void Update ()
    {
        ControlKeyCheck();
    }

	void FixedUpdate ()
    {
        if (m_clsGameManager)
        {
            if (m_clsGameManager.m_eGameState != GAME_STATE.PAUSE)
            {
                if (m_isFullReplaySave || m_isPartReplaySave)
                {
                    ReplayData csPlayData = m_clsGameManager.GetPlayData();
                    m_alTutorialData.Add(csPlayData);

                    // The full course wins when both flags are on.
                    m_nSaveKind = m_isFullReplaySave ? 1 : 2;

                }
                else if (m_nSaveKind > 0)
                {
                    // Kind 1 passes true, which marks a full-course save.
                    XMLPlayData.SaveFileData(m_nSaveKind == 1 ? true : false, m_alTutorialData);
                    m_alTutorialData.Clear();
                    m_nSaveKind = 0;
                }
            }
        }
    }

    private void ControlKeyCheck()
    {
        // Because of the else-if chain, only one of the four keys is handled per frame.
        if (Input.GetKeyUp(KeyCode.F5))
        {
            m_isFullReplaySave = true;
            Define.Log("FullCourse Tutorial Save Start");
        }
        else if(Input.GetKeyUp(KeyCode.F6))
        {
            m_isFullReplaySave = false;
            Define.Log("FullCourse Tutorial Save End");
        }
        else if (Input.GetKeyUp(KeyCode.F7))
        {
            m_isPartReplaySave = true;
            Define.Log("PartCourse Tutorial Save Start");
        }
        else if (Input.GetKeyUp(KeyCode.F8))
        {
            m_isPartReplaySave = false;
            Define.Log("PartCourse Tutorial Save End");
        }
    }

    public void SetControlKey(KeyCode keyCode)
    {
        // Only F5 and F6 are handled; any other key is ignored.
        switch (keyCode)
        {
            case KeyCode.F5: m_isFullReplaySave = true; Define.Log("FullCourse Tutorial Save Start"); break;
            case KeyCode.F6: m_isFullReplaySave = false; Define.Log("FullCourse Tutorial Save End"); break;
        }
    }
}
