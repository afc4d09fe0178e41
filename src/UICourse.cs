/*
 * Drives a course-selection screen: a scrolling list of course panels, per-course records and
 * info, a five-slot sled picker with stat gauges, point and notice text, and start and auto-start
 * controls. InitUI must run first: it finds the managers, restores the last course and sled from
 * CXMLManager, fills every widget and only then sets m_isInit, which Update waits for. Clicks
 * arrive as CourseSelect, BobSelect, ClickButton and AutoStart, each redrawing only the widgets it
 * affects. Scrolling moves every panel child by row steps and shares one 0.4 s cooldown between
 * swipes and the arrow buttons.
 */
using UnityEngine;

public class UICourse : MonoBehaviour 
{
	public Texture[]	m_texCourseImage;
	public Texture[]	m_texBobIcon;
	public Texture[] m_texStarGain;
	public Texture[]	m_texDevice;

	public Texture[] m_texBobNormal;
	public Texture[] m_texBobClick;

	public GameObject[]	m_objCoursePanel;

	public CUIBase		m_ubScrollUp;
	public CUIBase		m_ubScrollDown;

	public CUIBase[]	m_ubBobSelect;

	public CUIBase[]	m_ubGaugeBar;

	public GameObject[]	m_objRecord;
	public SpriteText[]	m_sptRecord;
	public CUIBase[]	m_ubRecord;

	public SpriteText	m_sptPoint;
	public SpriteText	m_sptTicket;

	public CUIBase		m_ubCourseImage;
	public SpriteText[]	m_sptCourseInfo;

	public SpriteText[]	m_sptPointNotice;

	public CUIBase		m_ubMembership;

	public CUIBase		m_ubAutoStart;
	public SpriteText[]	m_sptUpgradeText;

	/// <summary>
	/// Index of the first visible course row; kept between 0 and 8 by InitUI, swipes and ScrollUp.
	/// </summary>
	int				m_nTopIndex;
	/// <summary>
	/// Top row as of the previous SetCoursePanel call, so each call moves the panels only by the
	/// difference.
	/// </summary>
	int				m_nOldTopIndex;
	
	/// <summary>
	/// Highest course the player has reached; courses above it are locked unless CXMLManager
	/// reports membership for them.
	/// </summary>
	int				m_nLastCourseID;
	int				m_nUseCourseID;

	int				m_nSelCourseID;
	Vector3			m_v3DownPos = new Vector3(0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Time of the last scroll; swipes and scroll buttons are ignored until 0.4 s after it.
	/// </summary>
	float			m_fSendTime;

	byte			m_bBobSelect;
	byte			m_bSelectSlot;

	COptionData		m_clsOptionData	=null;
	CInputManager	m_clsInputManager = null;
	CourseManager	m_clsCourseManager = null;
	CSoundManager	m_clsSoundManager =null;
	DataManager		m_clsDataManager=null;

	int				m_nNoticeIndex;

	bool			m_isInit;
	bool			m_isGameStart;

	/// <summary>
	/// Vertical scale from SpriteCamera, applied only to text moves; it stays 1 when no camera is
	/// found.
	/// </summary>
	float			m_fScaleY	=1.0f;

	/// <summary>
	/// While true, Update re-applies the visibility cut on every frame so rows fade as they slide;
	/// HideCoursePanel clears it.
	/// </summary>
	bool			m_isCheckPanel;

	public void InitUI(CourseManager clsCourseManager)
	{
		m_clsCourseManager = clsCourseManager;

		foreach(GameObject obj in m_objCoursePanel)
		{
			obj.SetActive(true);
		}

		if (GameObject.Find("InputManager")) 
		{
			m_clsInputManager = GameObject.Find ("InputManager").GetComponent<CInputManager> ();
			
			if (m_clsInputManager) 
			{
				m_clsInputManager.SetUIList("UICourse");
			}
		}

		if (GameObject.Find("SoundManager"))
		{
			m_clsSoundManager = GameObject.Find("SoundManager").GetComponent<CSoundManager>();
		}

		if (GameObject.Find ("DataManager")) 
		{
			m_clsDataManager = GameObject.Find ("DataManager").GetComponent<DataManager> ();
		}

		m_clsOptionData = CXMLManager.GetOptionData ();
		
		m_nLastCourseID = m_clsOptionData.m_nLastCourseID;
		m_nUseCourseID = m_clsOptionData.m_nUseCourseID;

		GameObject objCamera= GameObject.Find("SpriteCamera");
		
		if (objCamera)
		{
			SpriteCamera	clsSpriteCamera = objCamera.GetComponent<SpriteCamera>();
			m_fScaleY = clsSpriteCamera.GetScaleY();
		}

		Define.Log ("Top Course ID = " + m_nUseCourseID.ToString () + " : " + m_nSelCourseID.ToString ());

		// The top row is chosen so the stored course shows in the list: course 5 gives top row 3,
		// course 9 or more gives 8, and courses 0 to 2 give 0.
		m_nSelCourseID = m_nUseCourseID;

		m_nTopIndex = 0;
		if (m_nSelCourseID > 2 && m_nSelCourseID < 8) 
		{
			m_nTopIndex = m_nSelCourseID- 2;
		}
		else if (m_nSelCourseID >= 8) 
		{
			m_nTopIndex = 8;
		}

		m_bBobSelect = (byte)CXMLManager.m_nBobSelect;
		bool isSlot = false;
		// If several slots hold the chosen sled kind, the last one wins; if none does, slot 0 and
		// kind 0 are used instead.
		for( byte loop=0; loop<5; loop++)
		{
			byte bBobKind = CXMLManager.GetSlotBobKind(loop);
			Define.Log("Slot Check = " + loop + "_" + bBobKind+" "+ m_bBobSelect);

			if ( bBobKind == m_bBobSelect)
			{
				isSlot = true;
				m_bSelectSlot = loop;
			}
		}

		if (false == isSlot)
		{
			m_bSelectSlot = m_bBobSelect = 0;
		}

		m_sptPointNotice [0].SetText (string.Empty);
		m_sptPointNotice [1].SetText (string.Empty);

		// Random.Range on ints excludes the upper bound, so this yields 3, 4 or 5; ShowNoticeFree
		// wraps 5 to 0.
		m_nNoticeIndex =  Random.Range (3, 6);
		ShowNoticeFree();

		SetCourseStar ();
		SetCourseRecord ();
		SetCourseInfo ();

		SetSlotInfo ();
		SetBobInfo ();

		// Runs before m_isInit is set, so opening the screen plays no button sound.
		CourseDisplay (m_nUseCourseID);
		
		SetAutoStartInfo ();

		m_isInit = true;

		m_isCheckPanel = true;
		SetCoursePanel ();
	}

	void Update() 
	{
		if ( m_isInit == false)
		{
			return;
		}

		// 스와이핑 검사
		float fTemp = (Time.time - m_fSendTime);

		if ( fTemp > 0.4f )
		{			
			if( Input.GetMouseButtonDown(0) )
			{				
				m_v3DownPos = Input.mousePosition;				
			}
			else if ( Input.GetMouseButtonUp(0) )
			{
				// A press or release with x below 580 never scrolls; it clears the press point and
				// restarts the cooldown.
				if (( Input.mousePosition.x < 580.0f )||( m_v3DownPos.x < 580.0f ))
				{
					m_v3DownPos = new Vector3(0f, 0f, 0f);
					m_fSendTime = Time.time;
					return;
				}

				Vector3 v3Temp = Input.mousePosition - m_v3DownPos;

				// Each full 20 units of vertical drag moves one row, truncated toward zero: a drag
				// of -65 gives (int)-3.25 = -3 rows, clamped at 0; a drag of 45 gives 2 rows,
				// clamped at 8.
				if ( Mathf.Abs( v3Temp.y ) > 20.0f )
				{
					if (v3Temp.y < 0)
					{
						int nTemp = (int)(v3Temp.y / 20.0f);
						m_nTopIndex += nTemp;
						if ( m_nTopIndex < 0)
						{
							m_nTopIndex = 0;
						}
					}
					else if ( v3Temp.y > 0 )
					{
						int nTemp = (int)(v3Temp.y / 20.0f);
						m_nTopIndex += nTemp;
						if ( m_nTopIndex > 8)
						{
							m_nTopIndex = 8;
						}
					}

					SetCoursePanel();

					m_fSendTime = Time.time;
				}
			}
		}		

		
		// Same visibility cut as the start of SetCoursePanel, repeated each frame while the panels
		// move.
		if (m_isCheckPanel) 
		{
			foreach (GameObject obj in m_objCoursePanel) {
				CUIBase[]	clsUIBases = obj.GetComponentsInChildren<CUIBase>(true);

				foreach (CUIBase clsUIBase in clsUIBases) {
					Vector2	v2Temp = clsUIBase.GetPosition ();

					if (v2Temp.y < 390) {
						clsUIBase.SetAlpha (1.0f);
					} else {
						clsUIBase.SetAlpha (0.0f);
					}
				}

				SpriteText[]	clsTexts = obj.GetComponentsInChildren<SpriteText>(true);

				foreach (SpriteText clsText in clsTexts) {
					Vector3	v3Temp = clsText.GetPosition ();
					
					if (v3Temp.y > 95) {
						clsText.SetAlpha (1.0f);
					} else {
						clsText.SetAlpha (0.0f);
					}
				}
			}
		}		
	}

	/// <summary>
	/// Applies the change in m_nTopIndex to every panel child as a 0.3 s move, then keeps Update's
	/// visibility cut running until 0.5 s after the last call.
	/// </summary>
	void SetCoursePanel()
	{
		// Widgets are shown only while y is below 390 and texts only while y is above 95; these
		// positions are read before the new move starts.
		foreach (GameObject obj in m_objCoursePanel) 
		{
			CUIBase[]	clsUIBases = obj.GetComponentsInChildren<CUIBase>(true);

			foreach (CUIBase clsUIBase in clsUIBases)
			{
				Vector2	v2Temp = clsUIBase.GetPosition();
				
				if (v2Temp.y < 390)
				{
					clsUIBase.SetAlpha(1.0f);
				}
				else
				{
					clsUIBase.SetAlpha(0.0f);
				}
			}

			SpriteText[]	clsTexts = obj.GetComponentsInChildren<SpriteText>(true);
			
			foreach (SpriteText clsText in clsTexts)
			{
				Vector3	v3Temp = clsText.GetPosition();
				
				if (v3Temp.y > 95)
				{
					clsText.SetAlpha(1.0f);
				}
				else
				{
					clsText.SetAlpha(0.0f);
				}
			}
		}

		int		index		=0;
		m_isCheckPanel = true;
		// Example: going from top row 0 to row 3 gives 3, moving each widget by -165 and each text
		// by 165 times m_fScaleY.
		float	fRowDelta	=(m_nTopIndex - m_nOldTopIndex);
		

		foreach (GameObject obj in m_objCoursePanel) 
		{
			float	fMoveY = fRowDelta *-55.0f;

			CUIBase[]	clsUIBases = obj.GetComponentsInChildren<CUIBase>(true);

			foreach (CUIBase clsUIBase in clsUIBases)
			{
				clsUIBase.Move(new Vector2(0.0f, fMoveY), 0.3f);
			}

			SpriteText[]	clsTexts = obj.GetComponentsInChildren<SpriteText>(true);

			foreach (SpriteText clsText in clsTexts)
			{		
				fMoveY = fRowDelta *55.0f * m_fScaleY;
				clsText.Move(new Vector2(0.0f, fMoveY), 0.3f);
			}

			index++;
		}

		m_nOldTopIndex = m_nTopIndex;

		DisplayScollStatus ();

		// A scroll in quick succession replaces the pending call, so the clipping lasts until 0.5 s
		// after the last one.
		CancelInvoke ("HideCoursePanel");
		Invoke ("HideCoursePanel", 0.5f);
	}

	public void HideCoursePanel()
	{
		m_isCheckPanel = false;
	}

	void DisplayScollStatus()
	{
		// The up arrow is unusable at row 0 and the down arrow at row 8.
		m_ubScrollUp.SetUseStatus( (m_nTopIndex == 0)?false: true );
		m_ubScrollDown.SetUseStatus( (m_nTopIndex == 8)?false: true );
	}	
	
	void ScrollUp()
	{
		float fTemp = Time.time - m_fSendTime;

		if ( fTemp > 0.4f )
		{
			m_nTopIndex --;
			
			if (m_nTopIndex < 0)
			{
				m_nTopIndex =0;					
			}
			
			SetCoursePanel();
			
			m_fSendTime = Time.time;
		}
	}

	void ScrollDown()
	{
		float fTemp = Time.time - m_fSendTime;

		if ( fTemp > 0.4f )
		{
			m_nTopIndex ++;
			
			if (m_nTopIndex > 9)
			{
				m_nTopIndex =9;					
			}
			
			SetCoursePanel();
			
			m_fSendTime = Time.time;
		}
	}

	/// <summary>
	/// Takes the course number from the first two characters of the clicked value, so "05..."
	/// selects course 5; shorter or non-numeric values throw from Substring or Convert.
	/// </summary>
	void CourseSelect(object Value)
	{
		if (null == Value)
			return;

		string strCourse= Value.ToString ().Substring (0, 2);

		int nCursorID =System.Convert.ToInt32 (strCourse);

		CourseDisplay (nCursorID);
	}

	/// <summary>
	/// Ignored while a loading process runs. Records and info are redrawn; the start button set
	/// here is set again by SetPointInfo, reached through SetCourseInfo, which also accounts for
	/// membership.
	/// </summary>
	void CourseDisplay(int nUseCourseID)
	{
		if (LoadingManager.m_LodingProcess != null)
		{
			return;
		}

		m_nSelCourseID = nUseCourseID;

		if ((m_clsSoundManager) && m_isInit)
		{
			m_clsSoundManager.PlaySound(Define.SOUND_BUTTON);
		}

		if (m_nLastCourseID < m_nSelCourseID)
		{
			m_clsCourseManager.SetStartButton(false);
		}
		else
		{
			m_clsCourseManager.SetStartButton(true);
		}

		SetCourseRecord ();
		SetCourseInfo ();
	}

	/// <summary>
	/// Counts only children named StarGain across all panels, so the nth such child shows course
	/// n's rank; texture 4 is used when there is no rank data or its record is 0, so m_texStarGain
	/// needs at least five entries.
	/// </summary>
	void SetCourseStar ()
	{
		int index =0;

		foreach (GameObject objPanel in m_objCoursePanel) {
			CUIBase[] clsUIBases = objPanel.GetComponentsInChildren<CUIBase>(true);
			foreach (CUIBase clsUIBase in clsUIBases) {				
				if (clsUIBase.name.Contains ("StarGain")) {
					clsUIBase.SetStatic(true);
					clsUIBase.SetButtonManualState(TOUCH_STATE.TS_NOUSE);
					int starGet = 4;
					CCourseRankData clsData = CXMLManager.GetCourseRankData (index++, 0);
					if (clsData != null) {
						if (clsData.m_nRecord > 0) {
							starGet = clsData.m_nGainStar;
						} else {
							starGet = 4;
						}
					}
					clsUIBase.SetTexture (TEXTURE_STATE.nouse, m_texStarGain [starGet]);
				}
			}
		}
	}

	/// <summary>
	/// m_objRecord holds four groups: 0 is the server top record, 1 is the player's best, and 2 and
	/// 3 are the placeholders used in place of each.
	/// </summary>
	void SetCourseRecord ()
	{
		// With no DataManager both placeholders show, and the server placeholder shows the
		// course's standard time in seconds.
		if (null == m_clsDataManager)
		{
			Define.SetActiveRecursively( m_objRecord[0], false );
			Define.SetActiveRecursively( m_objRecord[1], false );
			Define.SetActiveRecursively( m_objRecord[2], true );
			Define.SetActiveRecursively( m_objRecord[3], true );

			m_clsCourseManager.SetServerData(false);

			SpriteText[]	clsTextRecords = m_objRecord[2].GetComponentsInChildren<SpriteText>(true);
			foreach(SpriteText clsTextRecord in clsTextRecords)
			{
				clsTextRecord.SetText (Define.ParseTimeToString(Define.Standard_Record[m_nSelCourseID]/1000.0f, true));
			}

			return;
		}

		// When the server has no data for this course, groups 0 and 2 keep their previous
		// visibility.
		CServerRank		clsRealTop = m_clsDataManager.GetServerTopData(m_nSelCourseID);
		if (clsRealTop != null)
		{
			// 기록이 없는 상태
			if (0 == clsRealTop.m_dwRecord)
			{
				Define.SetActiveRecursively( m_objRecord[0], false );
				Define.SetActiveRecursively( m_objRecord[2], true );

				m_clsCourseManager.SetServerData(false);

				SpriteText[]	clsTextRecords2 = m_objRecord[2].GetComponentsInChildren<SpriteText>(true);
				foreach(SpriteText clsTextRecord2 in clsTextRecords2)
				{
					clsTextRecord2.SetText (Define.ParseTimeToString(Define.Standard_Record[m_nSelCourseID]/1000.0f, true));
				}
			}
			else
			{
				m_clsCourseManager.SetServerData(true);

				Define.SetActiveRecursively( m_objRecord[0], true );
				Define.SetActiveRecursively( m_objRecord[2], false );

				CUIBase[]	clsUIBases = m_objRecord[0].GetComponentsInChildren<CUIBase>(true);
				foreach(CUIBase clsUIBase in clsUIBases)
				{
					if (clsUIBase.name.Contains("Flag"))
					{
						clsUIBase.SetTexture(TEXTURE_STATE.nouse, m_clsDataManager.GetNationFlag(clsRealTop.m_dwNationCode));
					}
					else if (clsUIBase.name.Contains("BobKind"))
					{
						clsUIBase.SetTexture(TEXTURE_STATE.nouse, m_texBobIcon[clsRealTop.m_bBobKind]);
					}
					else if(clsUIBase.name.Contains("Device"))
					{
						clsUIBase.SetTexture(TEXTURE_STATE.nouse, m_texDevice[clsRealTop.m_bDeviceKind]);
					}
				}

				SpriteText[]	clsTextRecords3 = m_objRecord[0].GetComponentsInChildren<SpriteText>(true);
				foreach(SpriteText clsTextRecord3 in clsTextRecords3)
				{
					if (clsTextRecord3.name.Contains("Name"))
					{
						clsTextRecord3.SetText (clsRealTop.m_szRegName);
					}
					else if (clsTextRecord3.name.Contains("Record"))
					{
						// Records are milliseconds, so 83500 is shown as 83.5 seconds through
						// ParseTimeToString.
						clsTextRecord3.SetText (Define.ParseTimeToString(clsRealTop.m_dwRecord/1000.0f, true));
					}
				}
			}
		}

		CCourseRankData		clsMyTop = CXMLManager.GetCourseRankData(m_nSelCourseID, 0);
		if (clsMyTop != null)
		{
			if (0 == clsMyTop.m_nRecord)
			{
				Define.SetActiveRecursively( m_objRecord[1], false );
				Define.SetActiveRecursively( m_objRecord[3], true );
			}
			else
			{
				Define.SetActiveRecursively( m_objRecord[1], true );
				Define.SetActiveRecursively( m_objRecord[3], false );

				CUIBase[]	clsUIBases = m_objRecord[1].GetComponentsInChildren<CUIBase>(true);
				foreach(CUIBase clsUIBase in clsUIBases)
				{
					if (clsUIBase.name.Contains("Flag"))
					{
						// m_clsDataManager cannot be null here because the method returned earlier
						// in that case.
						clsUIBase.SetTexture(TEXTURE_STATE.nouse, m_clsDataManager.GetNationFlag(AndroidManager.GetNationCode()));
					}
					else if (clsUIBase.name.Contains("BobKind"))
					{
						clsUIBase.SetTexture(TEXTURE_STATE.nouse, m_texBobIcon[clsMyTop.m_bBobKind]);
					}
					else if(clsUIBase.name.Contains("Device"))
					{
						clsUIBase.SetTexture(TEXTURE_STATE.nouse, m_texDevice[CXMLManager.m_bMyDevice]);
					}
				}

				SpriteText[]	clsTextRecords4 = m_objRecord[1].GetComponentsInChildren<SpriteText>(true);

				foreach(SpriteText clsTextRecord4 in clsTextRecords4)
				{
					if (clsTextRecord4.name.Contains("Name"))
					{
						clsTextRecord4.SetText (clsMyTop.m_szName);
					}
					else if (clsTextRecord4.name.Contains("Record"))
					{
						clsTextRecord4.SetText (Define.ParseTimeToString(clsMyTop.m_nRecord/1000.0f, true));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Draws the selected course's image and five info texts, then marks each panel by lock state
	/// and selection.
	/// </summary>
	void SetCourseInfo()
	{
		m_ubCourseImage.SetTexture (TEXTURE_STATE.nouse, m_texCourseImage [m_nSelCourseID]);
		m_sptCourseInfo [0].SetText (Define.BobInfo_Name [m_nSelCourseID]);
		m_sptCourseInfo [1].SetText (Define.BobInfo_Length [m_nSelCourseID]);
		m_sptCourseInfo [2].SetText (Define.BobInfo_Grade [m_nSelCourseID]);
		m_sptCourseInfo [3].SetText (Define.BobInfo_Point [m_nSelCourseID]);
		m_sptCourseInfo [4].SetText (Define.BobInfo_Caution [m_nSelCourseID]);
		
		m_ubMembership.SetButtonManualState( (CXMLManager.IsMembership (m_nSelCourseID)) ?TOUCH_STATE.TS_TEX9:TOUCH_STATE.TS_TEX12);
		
		int index =0;
		
		// Unlike SetCourseStar, index counts panel objects, so every child named Panel in the nth
		// panel takes course n's state.
		foreach (GameObject objPanel in m_objCoursePanel) {
			CUIBase[]	clsUIBases = objPanel.GetComponentsInChildren<CUIBase>(true);
			
			foreach (CUIBase clsUIBase in clsUIBases)
			{
				if (clsUIBase.name.Contains ("Panel"))
				{
					// Locked panels use TS_TEX2, or TS_TEX3 when selected; open ones use TS_TEX0,
					// or TS_TEX1 when selected. The selected state is set after the base state so
					// it takes effect.
					if ((m_nLastCourseID < index) && (!CXMLManager.IsMembership (index)))
					{
						clsUIBase.SetButtonManualState (TOUCH_STATE.TS_TEX2);
						if (m_nSelCourseID == index)
						{
							clsUIBase.SetButtonManualState (TOUCH_STATE.TS_TEX3);
						}
					}
					else
					{
						clsUIBase.SetButtonManualState (TOUCH_STATE.TS_TEX0);
						if (m_nSelCourseID == index)
						{
							clsUIBase.SetButtonManualState (TOUCH_STATE.TS_TEX1);
						}
					}
				}
			}
			
			index++;
		}
		
		SetPointInfo ();
	}	

	/// <summary>
	/// The slot number is the first character of the clicked value, so "3..." selects slot 3; the
	/// slot's sled kind is then stored through SetSelectBob.
	/// </summary>
	void BobSelect(object Value)
	{
		if (LoadingManager.m_LodingProcess != null || Value == null)
		{
			return;
		}

		if (m_clsSoundManager)
		{
			m_clsSoundManager.PlaySound(Define.SOUND_BUTTON);
		}

		m_bSelectSlot = System.Convert.ToByte(Value.ToString().Substring(0, 1) );		
		
		m_bBobSelect = CXMLManager.GetSlotBobKind(m_bSelectSlot);
		CXMLManager.SetSelectBob(m_bBobSelect);
		
		SetSlotInfo ();
		SetBobInfo ();
		SetPointInfo ();
	}	

	void SetSlotInfo()
	{
		for (byte bLoop=0; bLoop<5; bLoop++)
		{
			byte bBobKind = CXMLManager.GetSlotBobKind(bLoop);

			// An empty slot's button is disabled, and kinds 0..4 index the sled textures.
			if ((byte)BOB_SLOT_KIND.BOB_SLOT_NULL == bBobKind)
			{
				m_ubBobSelect[bLoop].SetUseStatus(false );
			}
			else
			{
				m_ubBobSelect[bLoop].SetUseStatus(true );
				m_ubBobSelect[bLoop].SetTexture( TEXTURE_STATE.normal, m_texBobNormal[bBobKind] );
				m_ubBobSelect[bLoop].SetTexture( TEXTURE_STATE.hover, m_texBobClick[bBobKind] );
				m_ubBobSelect[bLoop].SetTexture( TEXTURE_STATE.armed, m_texBobClick[bBobKind] );
			}
		}			
	}

	/// <summary>
	/// The selected slot shows pressed and the others normal; the sled kind picks which stat table
	/// fills the three gauges, and kinds outside 0 to 4 leave the gauges as they were.
	/// </summary>
	void SetBobInfo()
	{
		for (byte bLoop=0; bLoop<5; bLoop++)
		{
			if (bLoop == m_bSelectSlot)
			{
				m_ubBobSelect[bLoop].SetButtonManualState(TOUCH_STATE.TS_DOWN );	
			}
			else
			{
				m_ubBobSelect[bLoop].SetButtonManualState(TOUCH_STATE.TS_NONE );	
			}
		}

		switch (m_bBobSelect)
		{
		case 0:
			SetGaugeBar( 0, Define.BobValue_Red [0] );
			SetGaugeBar( 1, Define.BobValue_Red [1] );
			SetGaugeBar( 2, Define.BobValue_Red [2] );
			break;
		case 1:
			SetGaugeBar( 0, Define.BobValue_Blue [0] );
			SetGaugeBar( 1, Define.BobValue_Blue [1] );
			SetGaugeBar( 2, Define.BobValue_Blue [2] );
			break;
		case 2:
			SetGaugeBar( 0, Define.BobValue_Yellow [0] );
			SetGaugeBar( 1, Define.BobValue_Yellow [1] );
			SetGaugeBar( 2, Define.BobValue_Yellow [2] );
			break;
		case 3:
			SetGaugeBar( 0, Define.BobValue_Purple [0] );
			SetGaugeBar( 1, Define.BobValue_Purple [1] );
			SetGaugeBar( 2, Define.BobValue_Purple [2] );
			break;
		case 4:
			SetGaugeBar( 0, Define.BobValue_White [0] );
			SetGaugeBar( 1, Define.BobValue_White [1] );
			SetGaugeBar( 2, Define.BobValue_White [2] );
			break;
		}

		SetBobUpgradeInfo(m_bBobSelect);
	}	

	/// <summary>
	/// Shows each of the three upgrade levels as "level / 5"; the texts follow the order nitro,
	/// side, interval.
	/// </summary>
	void SetBobUpgradeInfo (byte bBobSelect)
	{
		int nSlipLevel = CXMLManager.GetUpgradeLevel (bBobSelect, (byte)UPGRADE_STATE.UPGRADE_NITRO);
		int nWithLevel = CXMLManager.GetUpgradeLevel (bBobSelect, (byte)UPGRADE_STATE.UPGRADE_SIDE);
		int nDropLevel = CXMLManager.GetUpgradeLevel (bBobSelect, (byte)UPGRADE_STATE.UPGRADE_INTERVAL);


		string temp	=	nSlipLevel.ToString() + " / 5";
		m_sptUpgradeText [0].SetText (temp);

		temp= nWithLevel.ToString() + " / 5";
		m_sptUpgradeText [1].SetText (temp);
		temp= nDropLevel.ToString() + " / 5";
		m_sptUpgradeText [2].SetText (temp);
	}

	/// <summary>
	/// A stat of 0 to 100 shortens and shifts the bar: nValue 40 gives x scale 0.6 × 215 = 129 and
	/// x position 249 + 0.4 × 108 = 292.2; only x changes from the base scale and position.
	/// </summary>
	void SetGaugeBar(int nIndex, int nValue)
	{
		float	scaleX = ((100-nValue) / 100.0f)*215.0f;
		float	moveX  = 249.0f + ( nValue / 100.0f ) * 108.0f;

		Vector3	v3Scale = m_ubGaugeBar[nIndex].GetBaseScale();
		v3Scale.x = scaleX;
		m_ubGaugeBar[nIndex].SetScale(v3Scale);

		Vector3	v3Pos = m_ubGaugeBar[nIndex].GetBasePosition();
		v3Pos.x = moveX;
		m_ubGaugeBar[nIndex].SetPosition(v3Pos);
	}

	public void SetPointInfo()
	{
		m_sptPoint.SetText(CXMLManager.GetCoin().ToString ());

		// A course past the last one reached without membership shows the next-course notice and
		// disables start; otherwise the notice is cleared.
		if ((m_nLastCourseID < m_nSelCourseID) && (!CXMLManager.IsMembership(m_nSelCourseID)))
		{
			m_sptPointNotice[2].SetText( Define.STRING_NEXTCOURSE );
			m_clsCourseManager.SetStartButton(false);
		}
		else
		{
			m_sptPointNotice[2].SetText(string.Empty );
			m_clsCourseManager.SetStartButton(true);
		}
	}	
	
	/// <summary>
	/// m_isGameStart blocks repeated clicks during the one-second delay. The course and sled are
	/// stored in CXMLManager and the rank request is sent before the delay, then GameStart clears
	/// the flag and hands over to the course manager.
	/// </summary>
	void StartClick()
	{
		if (LoadingManager.m_LodingProcess != null || m_isGameStart)
		{
			return;
		}

		m_isGameStart = true;

		CallMyRank ();

		CXMLManager.m_nSelCourseID	= m_nSelCourseID;		
		CXMLManager.SetSelectBob(m_bBobSelect);
		
		Invoke("GameStart", 1.0f);
	}
	
	void GameStart()
	{
		m_isGameStart = false;

		m_clsCourseManager.StartClick(m_nSelCourseID);
	}

	void Quit()
	{
		Application.Quit();
	}	

	/// <summary>
	/// Shows one of five notices in slot 0 and schedules itself again every 10 seconds, cycling 0
	/// to 4; it runs from InitUI on, and nothing here cancels it.
	/// </summary>
	void ShowNoticeFree()
	{
		if (m_nNoticeIndex >4)
		{
			m_nNoticeIndex =0;
		}

		string temp = string.Empty;
		Color	color= Color.yellow;

		switch(m_nNoticeIndex)
		{
		case 0:	temp = Define.STRING_TEXTNOTICE0; color=Color.black;	break;
		case 1:	temp = Define.STRING_TEXTNOTICE1; color=Color.black;	break;
		case 2:	temp = Define.STRING_TEXTNOTICE2; color=Color.black;	break;
		case 3:	temp = Define.STRING_TEXTNOTICE3; color=Color.black;	break;
		case 4:	temp = Define.STRING_TEXTNOTICE4; color=Color.black;	break;
		}

		m_sptPointNotice [0].SetText (temp, color);

		m_nNoticeIndex ++;

		Invoke("ShowNoticeFree", 10.0f);
	}

	void CallMyRank()
	{
		// Without a DataManager (InitUI allows it) there is no rank to clear.
		if (null != m_clsDataManager)
		{
			m_clsDataManager.m_clsMyRank.Clear();
		}

		// Sends the player's stored record, speed and sled kind for this course, with the record
		// and speed cast to uint.
		if(NetManager._IsNetworkOK())
		{
			CCourseRankData clsData = CXMLManager.GetCourseRankData (m_nSelCourseID, 0);
			if (clsData != null)
				NetManager._MyRankInfo (0, CXMLManager.GetIdentity(), m_nSelCourseID, (uint)clsData.m_nRecord, (uint)clsData.m_nSpeed, 0, clsData.m_bBobKind);
		}
	}

	/// <summary>
	/// Without the auto-start purchase this opens the package shop; with it, the stored flag is
	/// toggled and the button redrawn, TS_TEX2 for on and TS_TEX0 for off.
	/// </summary>
	void AutoStart()
	{
		bool isAutoStartBuy = CXMLManager.IsAutoStartBuy();

		if (!isAutoStartBuy)
		{
			m_clsCourseManager.DlgPackageShop();
		}
		else
		{
			if (m_clsSoundManager)
			{
				m_clsSoundManager.PlaySound(Define.SOUND_BUTTON);
			}

			bool isAutoStart = CXMLManager.IsAutoStart();
			isAutoStart = !isAutoStart;

			CXMLManager.SetAutoStart(isAutoStart);

			SetAutoStartInfo();
		}		
	}

	void SetAutoStartInfo()
	{
		m_ubAutoStart.SetButtonManualState( ( CXMLManager.IsAutoStart() ) ?TOUCH_STATE.TS_TEX2:TOUCH_STATE.TS_TEX0);
	}

	/// <summary>
	/// Redraws slots, gauges, points, course info and auto-start from stored data, leaving the
	/// records and scroll position as they are.
	/// </summary>
	public void RefreshData()
	{		
		SetSlotInfo ();
		SetBobInfo ();
		SetPointInfo ();
		SetCourseInfo ();
		SetAutoStartInfo ();
	}

	/// <summary>
	/// The number before the first '.' picks the action, so "4.Start" starts the game; other
	/// numbers only play the sound. A value without a leading number makes Convert.ToByte throw.
	/// </summary>
	void ClickButton(object value)
	{
		if (m_clsSoundManager)
		{
			m_clsSoundManager.PlaySound(Define.SOUND_BUTTON);
		}

		string[]	strValue = value.ToString().Split('.');

		byte bValue = System.Convert.ToByte(strValue[0]);

		switch(bValue)
		{
		case 0:		// Exit
			m_clsCourseManager.ExitClick();
			break;
		case 1:		// BobShop;
			m_clsCourseManager.DlgBobShop();
			break;
		case 2:		// FreePass;
			m_clsCourseManager.DlgFreePass(m_nSelCourseID);
			break;
		case 3:		// PackageShop;
			m_clsCourseManager.DlgPackageShop();
			break;
		case 4:		// Start;
			StartClick();
			break;
		case 5:		// Upgrade
			m_clsCourseManager.DlgUpgrade();
			break;
		}
	}

	public byte GetSelectedBob()
	{
		return m_bBobSelect;
	}
}
