/*
 * Runs the course-selection lobby. It finds the scene's sound, input and loading managers, then
 * opens modal dialogs over the course UI: upgrades, coin packages, the bob shop, free passes,
 * tickets, two ghost-race pickers and a server notice. m_bDlgKind records which dialog is open,
 * and Update reads it to route the Escape key and to show or hide the coin readout. Purchases
 * change the balance and items through CXMLManager and send a log line through
 * NetManager._PaidInfo, while m_isBuyProcess blocks repeat buys until CloseNotice or a shop exit
 * clears it. A race starts through StartClick, then a ghost dialog, then GameStart, which loads
 * the scene named in m_strSceneName.
 */
using UnityEngine;
using System;
using System.Collections;

public class CourseManager : MonoBehaviour {
	public UICourse						m_csUICourse;
	public CUIBase						m_ubStart;
	public CUIBase						m_ubMainBackGround;
	
									/// <summary>
									/// Filled in Start by looking up scene objects by name, so
									/// these stay null when the object is absent; only the sound
									/// manager is null-checked at each use.
									/// </summary>
									private CSoundManager			m_csSoundManager;
									private CInputManager			m_csInputManager;
									private LoadingManager			m_csLoadingManager;
							
	public GameObject					m_objUpgrade;
	public GameObject					m_objBuyCoin;
	public GameObject					m_objBuyBob;
	public GameObject					m_objFreePass;
	public GameObject					m_objBuyTicket;
	public GameObject					m_objGhostRace;
	public GameObject					m_objGhostRace2;	
	public CUIBase[]					m_ubGhost;
	public SpriteText					m_ubGhostText;
	public CUIBase						m_ubAcceptBtn;
	public CUIBase						m_ubSkipBtn;
	public CUIBase						m_ubGhostYellow2;
	public SpriteText					m_ubGhostText2;
	
	public GameObject					m_objUICourse;
	public GameObject					m_objNoticeBack;
	public SpriteText					m_sptNoticeText;
	public SpriteText					m_sptCoinInfo;
	public CUIBase[] 					m_ubBobBuyButton;
	public Texture[]					m_texFreePassCourse;
	public CUIBase						m_ubBuyFreePass;
	public CUIBase						m_ubFreePassExit;
	public CUIBase						m_ubFreePassCourse;
	public SpriteText					m_sptFreePassPrice;
	public GameObject					m_objServerNotice;
	public SpriteText					m_sptServerText;
	public CUIBase						m_ubAutoStartNotice;
	public CUIBase						m_ubAutoStartBuyBtn;	
	public CUIBase						m_ubPackageDBtn;
	public CUIBase						m_ubPackageEBtn;
	public SpriteText[]					m_sptUpgradeLevel;
	public SpriteText[]					m_sptUpgradePrice;
	public CUIBase[]					m_ubUpgradeBtn;
	
	/// <summary>
	/// Open dialog: 0 none, 1 upgrade, 2 package shop, 3 bob shop, 4 free pass, 5 ticket shop, 6
	/// first ghost dialog, 7 second ghost dialog. Openers set it and exits put it back to 0.
	/// </summary>
	private byte						m_bDlgKind			= 0;
	/// <summary>
	/// Set to -1 whenever the package shop opens and set by BuyCoin. The purchase callbacks read it
	/// to choose the reward, and the fail and cancel logs send it.
	/// </summary>
	private int							m_nPackageKind		= -1;
	/// <summary>
	/// Index into m_texFreePassCourse and Define.FREEPASS_COIN, so it must lie inside both arrays.
	/// </summary>
	private int							m_nFreePassCourseID	= 0;
	/// <summary>
	/// Built by StartClick and read later by GameStart, so a game can only start after a course
	/// click has set it.
	/// </summary>
	private string						m_strSceneName		= string.Empty;
	/// <summary>
	/// Guard against a second buy while one is being handled. CloseNotice, DlgPackageShopExit and
	/// DlgTicketShopExit clear it.
	/// </summary>
	private bool						m_isBuyProcess		= false;
	/// <summary>
	/// Keeps the auto-start notice blinking. m_isAutoStartOn is the current blink phase.
	/// </summary>
	private bool						m_isAutoStartNotice	= false;
	private bool						m_isAutoStartOn		= true;
	/// <summary>
	/// Course chosen in StartClick. DlgGhostRacer2 reads it to decide whether the yellow ghost
	/// option is offered.
	/// </summary>
	private int							m_nSelCourseID		= 0;
	
	/// <summary>
	/// Awake runs before Start, so the full-screen banner is requested before any lobby setup.
	/// </summary>
	void Awake() {		
		if(CXMLManager.m_isShowAdMob == true)
			CXMLManager.ShowFullScreenBanner();
	}
		
	void Start() {
		if(GameObject.Find("LoadingManager"))
			m_csLoadingManager = GameObject.Find("LoadingManager").GetComponent<LoadingManager>();
					
		if(GameObject.Find("SoundManager")) {
			m_csSoundManager	= GameObject.Find("SoundManager").GetComponent<CSoundManager>();				
			m_csSoundManager.PlayBGM(Define.BGM_LOBY);
			
			if(m_csSoundManager)
				m_csSoundManager.StopAllSound();
		}
		
		if(GameObject.Find("InputManager")) {
			m_csInputManager	= GameObject.Find("InputManager").GetComponent<CInputManager>();
			// Each dialog root below is switched on only while it is registered with the input
			// manager and marked not accepting input. It is then switched off again, so every
			// dialog starts hidden but known by name.
			m_csInputManager.SetUIList();
			
			m_objUpgrade.SetActive(true);
			m_csInputManager.SetStatus(m_objUpgrade, false);
			m_csInputManager.SetUIList("DlgUpgrade");
			m_objUpgrade.SetActive(false);
			
			m_objBuyCoin.SetActive(true);
			m_csInputManager.SetStatus(m_objBuyCoin, false);
			m_csInputManager.SetUIList("DlgBuyCoin");
			m_objBuyCoin.SetActive(false);
			
			m_objBuyBob.SetActive(true);
			m_csInputManager.SetStatus(m_objBuyBob, false);
			m_csInputManager.SetUIList("DlgBuyBob");
			m_objBuyBob.SetActive(false);
			
			m_objFreePass.SetActive(true);
			m_csInputManager.SetStatus(m_objFreePass, false);
			m_csInputManager.SetUIList("DlgFreePass");
			m_objFreePass.SetActive(false);

			m_objBuyTicket.SetActive(true);
			m_csInputManager.SetStatus(m_objBuyTicket, false);
			m_csInputManager.SetUIList("DlgBuyTicket");
			m_objBuyTicket.SetActive(false);

			m_objGhostRace.SetActive(true);
			m_csInputManager.SetStatus(m_objGhostRace, false);
			m_csInputManager.SetUIList("DlgGhostRace");
			m_objGhostRace.SetActive(false);

			m_objServerNotice.SetActive(true);
			m_csInputManager.SetStatus(m_objServerNotice, false);
			m_csInputManager.SetUIList("ServerMessage");
			m_objServerNotice.SetActive(false);
			
			m_objGhostRace2.SetActive(true);
			m_csInputManager.SetStatus(m_objGhostRace2, false);
			m_csInputManager.SetUIList("DlgGhostRace2");
			m_objGhostRace2.SetActive(false);
		}
		
		// Default background. SetServerData later swaps it according to whether a server exists.
		m_ubMainBackGround.SetTextureDisplay(TOUCH_STATE.TS_TEX0);
		// Hands this manager to the course UI before anything else uses it.
		m_csUICourse.InitUI(this);
		
		if(m_csLoadingManager)
			m_csLoadingManager.InAppInit();
		
		CXMLManager.ShowBanner();
		// After two seconds a pending server message, if any, is shown over the lobby.
		Invoke("ServerMsgCheck", 2f);			
	}
	
	void Update() {
		// Escape closes the open dialog. In the two ghost dialogs (6 and 7) it starts the race at
		// once. With no dialog open (0) it leaves the lobby through ExitClick.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			switch(m_bDlgKind) {
				case 1:		DlgUpgradeExit();		break;
				case 2:		DlgPackageShopExit();	break;
				case 3:		DlgBobShopExit();		break;
				case 4:		DlgFreePassExit();		break;
				case 5:		DlgTicketShopExit();	break;
				case 6:		GameStart();			break;
				case 7:		GameStart();			break;
				default:	ExitClick();			break;
			}
		}
		
		// Runs every frame. Inside the ghost dialogs the readout keeps being updated but stays
		// invisible. With no dialog it is hidden, and in the shop dialogs it shows the live coin
		// balance.
		if(m_bDlgKind == 6 || m_bDlgKind == 7) {
			m_sptCoinInfo.SetAlpha(0f);
			m_sptCoinInfo.SetText(CXMLManager.GetCoin().ToString());
		}
		else if(m_bDlgKind == 0)	m_sptCoinInfo.SetAlpha(0f);
		else {
			m_sptCoinInfo.SetAlpha(1f);
			m_sptCoinInfo.SetText(CXMLManager.GetCoin().ToString());
		}
	}
	
	public	void	SetServerData	(bool isExistServer) {
		// TS_TEX9 is shown when a server exists and TS_TEX12 when it does not.
		m_ubMainBackGround.SetTextureDisplay((isExistServer == true) ? TOUCH_STATE.TS_TEX9 : TOUCH_STATE.TS_TEX12);
	}	
	
	public	void	SetStartButton(bool isActive) {
		m_ubStart.SetUseStatus((isActive == true) ? true : false);
	}
		
	/// <summary>
	/// Course IDs below 10 are padded to two digits: course 3 gives "GameScene_03" and course 12
	/// gives "GameScene_12". The racing ID is reset to -1, so a race started with no ghost pick
	/// runs with -1. Courses 0 to 4 use the first ghost dialog and courses 5 and up use the second.
	/// </summary>
	public	void	StartClick(int nSelCourseID) {
		CXMLManager.HideBanner();

		Define.Log("StartClick = " + nSelCourseID.ToString());
		m_nSelCourseID = nSelCourseID;
		
		m_strSceneName = "GameScene_";
		if(nSelCourseID < 10)	m_strSceneName += ("0" + nSelCourseID.ToString());
		else 					m_strSceneName += nSelCourseID.ToString();
		
		CXMLManager.m_nRacingID = -1;
		if(nSelCourseID < 5)	DlgGhostRacer();
		else					DlgGhostRacer2();	
	}	
	
	/// <summary>
	/// Starts the asynchronous load of the stored scene and hands the operation and name to
	/// LoadingManager.
	/// </summary>
	void GameStart() {
		CXMLManager.HideBanner();
		LoadingManager.LodingProcess(Application.LoadLevelAsync(m_strSceneName), m_strSceneName);
	}
		
	/// <summary>
	/// Ignored while a scene load is running. Without a LoadingManager in the scene the application
	/// quits instead of going to the main scene.
	/// </summary>
	public	void	ExitClick() {
		if(LoadingManager.m_LodingProcess != null)
			return;
			
		if(m_csLoadingManager != null)	m_csLoadingManager.GotoMainScene();
		else							Application.Quit();
	}

	public	void	SoundButton() {
		if(m_csSoundManager)	m_csSoundManager.PlaySound(Define.SOUND_BUTTON);
	}

#region UPGRADE___________________________________________________________________________________	
	/// <summary>
	/// Like the other openers, this returns early while a scene load is in progress.
	/// </summary>
	public	void	DlgUpgrade() {
		if(LoadingManager.m_LodingProcess != null)
			return;
			
		CXMLManager.HideBanner();
		SoundButton();
		m_bDlgKind = 1;
				
		m_objUpgrade.SetActive(true);
		m_csInputManager.SetStatus(m_objUpgrade, true);
		m_objUICourse.SetActive(false);
		
		SetUpgradeData();
	}

	/// <summary>
	/// Fills the three upgrade rows: 0 nitro, 1 side, 2 interval. Level 5 is the cap, at which the
	/// button is disabled and the price shows dashes. Otherwise the price is Upgrade_price[level]
	/// times (bob index + 1). For example, bob 2 at level 1 costs Upgrade_price[1] * 3. Each row's
	/// label reads "level / 5".
	/// </summary>
	public	void	SetUpgradeData() {
		byte bSelectedBob = m_csUICourse.GetSelectedBob();
		
		int nCalcUpgradeLevel = CXMLManager.GetUpgradeLevel(bSelectedBob, (byte)UPGRADE_STATE.UPGRADE_NITRO);
		int nCalcUpgradeLevel1 = CXMLManager.GetUpgradeLevel(bSelectedBob, (byte)UPGRADE_STATE.UPGRADE_SIDE);
		int nCalcUpgradeLevel2 = CXMLManager.GetUpgradeLevel(bSelectedBob, (byte)UPGRADE_STATE.UPGRADE_INTERVAL);
		string strTemp = string.Empty;
		
		if(nCalcUpgradeLevel == 5) {
			m_ubUpgradeBtn[0].SetUseStatus(false);
			m_sptUpgradePrice[0].SetText("-----");
		}
		else {
			int nCalcUpgradePrice = Define.Upgrade_price[nCalcUpgradeLevel] * (bSelectedBob + 1);
			m_ubUpgradeBtn[0].SetUseStatus(true);
			m_sptUpgradePrice[0].SetText(nCalcUpgradePrice.ToString());
		}
		
		strTemp = nCalcUpgradeLevel.ToString() + " / 5";
		m_sptUpgradeLevel[0].SetText(strTemp);

		if(nCalcUpgradeLevel1 == 5) {
			m_ubUpgradeBtn[1].SetUseStatus(false);
			m_sptUpgradePrice[1].SetText("-----");			
		}
		else {
			int nCalcUpgradePrice = Define.Upgrade_price[nCalcUpgradeLevel1] * (bSelectedBob + 1);
			m_ubUpgradeBtn[1].SetUseStatus(true);
			m_sptUpgradePrice[1].SetText(nCalcUpgradePrice.ToString());			
		}
		
		strTemp = nCalcUpgradeLevel1.ToString() + " / 5";
		m_sptUpgradeLevel[1].SetText(strTemp);

		if(nCalcUpgradeLevel2 == 5) {
			m_ubUpgradeBtn[2].SetUseStatus(false);
			m_sptUpgradePrice[2].SetText("-----");			
		}
		else {
			int nCalcUpgradePrice = Define.Upgrade_price[nCalcUpgradeLevel2] * (bSelectedBob + 1);			
			m_ubUpgradeBtn[2].SetUseStatus(true);
			m_sptUpgradePrice[2].SetText(nCalcUpgradePrice.ToString());							
		}
		
		strTemp = nCalcUpgradeLevel2.ToString() + " / 5";
		m_sptUpgradeLevel[2].SetText(strTemp);		
	}
	
	/// <summary>
	/// The button value's text before the first '.' is the upgrade kind, so "1.x" selects kind 1.
	/// The kind is passed straight to GetUpgradeLevel and SetUpgradeLevel.
	/// </summary>
	private void DoUpgrade(System.Object Value){
		string[] strResult = Value.ToString().Split('.');
		
		SoundButton();
		
		byte bUpgradeKind = (byte)Convert.ToInt32(strResult[0]);
		byte bSelectedBob = m_csUICourse.GetSelectedBob();
		
		// Check Origin Upgrade Level
		byte bCalcUpgradeLevel = (byte)CXMLManager.GetUpgradeLevel(bSelectedBob, bUpgradeKind);
		
		// An upgrade already at 5 only shows a two-second notice, and nothing is charged.
		if(bCalcUpgradeLevel >= 5) {
			string strNotice = Define.STRING_NOMOREUPGRADE;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strNotice);
			Invoke("CloseNotice", 2.0f); 
			return;
		}
		
		// Same price formula as SetUpgradeData, so the charged price matches the displayed one.
		int nCalcUpgradePrice = Define.Upgrade_price[bCalcUpgradeLevel] * (bSelectedBob + 1);
		
		// Check Point;
		int nCalcPoint = CXMLManager.GetCoin();
		if(nCalcUpgradePrice > nCalcPoint) {
			string strNotice = Define.STRING_UPGRADEPOINTLESS;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strNotice);
			Invoke("CloseNotice", 2.0f); 
		}
		else {
			// The level rises by exactly one per purchase. SetCoin is called with a negative
			// amount here and positive amounts for grants elsewhere, so it applies a change to the
			// balance. SetUpgradeData then redraws the rows with the new level and price.
			CXMLManager.SetUpgradeLevel(bSelectedBob, (byte)bUpgradeKind, (byte)(bCalcUpgradeLevel + 1));
			CXMLManager.SetCoin(-1 * nCalcUpgradePrice);
			SetUpgradeData();
			
			// Server UpGrade Log;
			string szNickName = CXMLManager.GetOptionData().m_szLastInputName + " " + 
								"BobKind = " + (int)bSelectedBob + " " +
								"UpgradeLevel = " + (int)(bCalcUpgradeLevel + 1);
			
			// Cuts the log text to at most 99 characters. A 120-character string keeps characters
			// 0 to 98, and shorter strings pass unchanged.
			szNickName = szNickName.Substring(0, (szNickName.Length > 99) ? 99 : (szNickName.Length));	
			// Adding 500 to the store kind keeps upgrade logs apart from bob (100), free pass
			// (200), ticket (300) and package (plain store kind) logs. The second argument is 0 on
			// success, 1 on cancel and 2 on failure across this class.
			NetManager._PaidInfo(500 + CXMLManager.m_nAppStoreKind, 0, nCalcUpgradePrice, szNickName);
		}
	}
	
	/// <summary>
	/// Reached only from Escape in the shown code. The selected bob may have changed its upgrades,
	/// so the course UI is refreshed.
	/// </summary>
	private void DlgUpgradeExit() {
		CXMLManager.ShowBanner();
		SoundButton();
		m_bDlgKind = 0;
		
		m_csInputManager.SetStatus(m_objUpgrade, false);
		m_objUpgrade.SetActive(false);
		m_objUICourse.SetActive(true);
		m_csUICourse.RefreshData();
	}
#endregion UPGRADE	
    /// //////////////////////////////////////////////////////////////////////////////////////	
#region PACKAGE
	public	void	DlgPackageShop() {
		// Resetting m_nPackageKind to -1 means a store callback that arrives before a new pick
		// grants nothing, since no reward case matches -1.
		if(LoadingManager.m_LodingProcess != null)	return;

		SoundButton();
		CXMLManager.HideBanner();
		m_bDlgKind = 2;
		m_nPackageKind = -1;
		
		m_objBuyCoin.SetActive(true);
		m_csInputManager.SetStatus(m_objBuyCoin, true);
		m_objUICourse.SetActive(false);
		
		// Once the package purchase limit is reached, the D and E package buttons are disabled and
		// drawn in their plain state.
		if(CXMLManager.IsMaxPackageBuy() == true) {
			m_ubPackageDBtn.SetUseStatus(false);
			m_ubPackageDBtn.SetButtonManualState(TOUCH_STATE.TS_NONE);
			
			m_ubPackageEBtn.SetUseStatus(false);
			m_ubPackageEBtn.SetButtonManualState(TOUCH_STATE.TS_NONE);			
		}
		
		// If auto-start is already owned, its buy button is disabled. Otherwise the notice starts
		// blinking half a second later and keeps blinking until the flag is cleared.
		bool isAutoStart = CXMLManager.IsAutoStartBuy();		
		if(isAutoStart == true) {			
			m_ubAutoStartBuyBtn.SetUseStatus(false);
			m_ubAutoStartNotice.SetButtonManualState(TOUCH_STATE.TS_NONE);			
		}
		else {
			m_isAutoStartNotice	= true;
			m_isAutoStartOn		= true;
			m_ubAutoStartNotice.SetButtonManualState(TOUCH_STATE.TS_NONE);			
			Invoke("SetAutoStartNotice", 0.5f);
		}

		Define.SetActiveRecursively(m_objNoticeBack, false);
		m_sptNoticeText.SetText(string.Empty);
	}
	
	/// <summary>
	/// Re-schedules itself every 0.5 seconds while m_isAutoStartNotice is true, switching between
	/// TS_NONE and TS_TEX3. Once the flag is cleared by BuyCoin or the shop exit, the next call
	/// leaves it on TS_NONE and stops.
	/// </summary>
	private void SetAutoStartNotice() {
		if(m_isAutoStartNotice == true) {
			m_isAutoStartOn	= !m_isAutoStartOn;
			Invoke("SetAutoStartNotice", 0.5f);
			
			m_ubAutoStartNotice.SetButtonManualState((m_isAutoStartOn == true) ? TOUCH_STATE.TS_NONE : TOUCH_STATE.TS_TEX3);
		}
		else {
			m_isAutoStartOn	= true;
			m_ubAutoStartNotice.SetButtonManualState(TOUCH_STATE.TS_NONE);
		}
	}
	
	/// <summary>
	/// Runs from Escape and also three seconds after a successful package purchase. A server
	/// message that arrived meanwhile is checked again four seconds later, and the buy guard is
	/// released.
	/// </summary>
	private void DlgPackageShopExit() {
		SoundButton();
		CXMLManager.ShowBanner();
		m_bDlgKind = 0;
		m_isAutoStartNotice = false;
				
		m_csInputManager.SetStatus(m_objBuyCoin, false);
		m_objBuyCoin.SetActive(false);
		m_objUICourse.SetActive(true);
		m_csUICourse.RefreshData();
		
		Invoke("ServerMsgCheck", 4f);
		m_isBuyProcess = false;
	}

	/// <summary>
	/// The value's text before the first '.' is the package index. Stopping the blink here keeps
	/// the notice from toggling during the purchase.
	/// </summary>
	private void BuyCoin(System.Object Value){
		if(LoadingManager.m_LodingProcess != null || Value == null || m_isBuyProcess == true)	return;

		m_isAutoStartNotice = false;
		m_isBuyProcess = true;
		string[] strResult = Value.ToString().Split('.');

		SoundButton();
		m_nPackageKind = Convert.ToInt32(strResult[0]);
		
		// On a device only store kind 0 starts a store purchase. Indexes 0 to 5 map to package
		// SKUs, and any other index falls back to package A with m_nPackageKind set to 0 so the
		// reward matches. In the editor a simulated success fires after three seconds.
		if(Application.isEditor == false) {
			switch(CXMLManager.m_nAppStoreKind) {
			case 0 :
				string szSKUValue = string.Empty;
								
				switch(m_nPackageKind) {
				case 0 :	szSKUValue = Define.SKU_PACKAGEA;		break;
				case 1 :	szSKUValue = Define.SKU_PACKAGEB;		break;
				case 2 :	szSKUValue = Define.SKU_PACKAGEC;		break;
				case 3 :	szSKUValue = Define.SKU_PACKAGED;		break;
				case 4 :	szSKUValue = Define.SKU_PACKAGEE;		break;
				case 5 :	szSKUValue = Define.SKU_PACKAGEF;		break;
				default : 	szSKUValue = Define.SKU_PACKAGEA;
						  	m_nPackageKind = 0;
				  			break;
				}
	
				AndroidManager.purchaseItem(szSKUValue);
				break;
			}
		}
		else {
			Invoke("AutoCallBack", 3f);
		}
	}

	private void AutoCallBack() {
		string strResult = "0#Success_Program";
		purchaseSucceededEvent(m_nPackageKind.ToString(), strResult, "Program");
	}
	
	/// <summary>
	/// The reward comes from m_nPackageKind set in BuyCoin, not from strProductId. A bob the player
	/// already owns is paid out as its coin price instead. For example, package 0 with bob 1 owned
	/// and bob 3 not gives 100000 + BOBPRICE_COIN[1] coins plus bob 3. Packages 3, 4 and 5 also
	/// switch on auto-start. nValue is the amount written to the purchase log.
	/// </summary>
	public void purchaseSucceededEvent(string strProductId, string strOrderId, string strPurchaseState) {
		string strPopup	= string.Empty;
		bool isAutoStart = false;
		
		CXMLManager.SetAdMob();

		string strPackageName = string.Empty;
		int nValue = 0;		
		switch(m_nPackageKind) {
		case 0:
			strPackageName = Define.STRING_PACKAGEA;			
			CXMLManager.SetCoin(100000);
			
			byte bBobSlot1 = 1;
			if(CXMLManager.IsExistsBob(bBobSlot1) == false) {
				CXMLManager.SetSlotBob(bBobSlot1);
			}
			else {
				CXMLManager.SetCoin(Define.BOBPRICE_COIN[bBobSlot1]);
			}
			
			bBobSlot1 = 3;
			if(CXMLManager.IsExistsBob(bBobSlot1) == false) {
				CXMLManager.SetSlotBob(bBobSlot1);
			}
			else {
				CXMLManager.SetCoin(Define.BOBPRICE_COIN[bBobSlot1]);
			}

			nValue = 1000;
			break;
		
		case 1:
			strPackageName = Define.STRING_PACKAGEB;			
			CXMLManager.SetCoin(200000);
			
			byte bBobSlot2 = 2;
			if(CXMLManager.IsExistsBob(bBobSlot2) == false) {
				CXMLManager.SetSlotBob(bBobSlot2);
			}
			else {
				CXMLManager.SetCoin(Define.BOBPRICE_COIN[bBobSlot2]);
			}
			
			bBobSlot2	= 4;
			if(CXMLManager.IsExistsBob(bBobSlot2) == false) {
				CXMLManager.SetSlotBob(bBobSlot2);
			}
			else {
				CXMLManager.SetCoin(Define.BOBPRICE_COIN[bBobSlot2]);
			}

			nValue = 2000;
			break;

		case 2:
			strPackageName = Define.STRING_PACKAGEC;
			CXMLManager.SetCoin(400000);
			
			byte bSlot3 = 3;
			if(CXMLManager.IsExistsBob(bSlot3) == false) {
				CXMLManager.SetSlotBob(bSlot3);
			}
			else {
				CXMLManager.SetCoin(Define.BOBPRICE_COIN[bSlot3]);
			}
			
			bSlot3	= 4;
			if(CXMLManager.IsExistsBob(bSlot3) == false) {
				CXMLManager.SetSlotBob(bSlot3);
			}
			else {
				CXMLManager.SetCoin(Define.BOBPRICE_COIN[bSlot3]);
			}

			nValue = 3000;
			break;

		case 3:
			strPackageName = Define.STRING_PACKAGED;			
			CXMLManager.SetCoin(700000);

			// Package D covers bob slots 2, 3 and 4. Package E below starts at slot 1 and covers
			// four bobs.
			for(byte bSlot4 = 2; bSlot4 < 5; bSlot4++) {
				if(CXMLManager.IsExistsBob(bSlot4) == false) {
					CXMLManager.SetSlotBob(bSlot4);
				}
				else {
					CXMLManager.SetCoin(Define.BOBPRICE_COIN[bSlot4]);
				}				
			}
			
			CXMLManager.SetAutoStartBuy(2);
			CXMLManager.SetAutoStart(true);
			isAutoStart		= true;
			nValue = 5000;
			break;

		case 4:
			strPackageName = Define.STRING_PACKAGEE;			
			CXMLManager.SetFreeTicket();
			CXMLManager.SetCoin(1500000);
			
			for(byte bSlot5 = 1; bSlot5 < 5; bSlot5++) {
				if(CXMLManager.IsExistsBob(bSlot5) == false) {
					CXMLManager.SetSlotBob(bSlot5);
				}
				else {
					CXMLManager.SetCoin(Define.BOBPRICE_COIN[bSlot5]);
				}				
			}

			CXMLManager.SetAutoStartBuy(2);
			CXMLManager.SetAutoStart(true);
			isAutoStart			= true;
			nValue = 10000;
			break;
			
		case 5 :			
			strPackageName = Define.STRING_PACKAGEF;
			CXMLManager.SetAutoStartBuy(1);
			CXMLManager.SetAutoStart(true);	
			CXMLManager.SetCoin(30000);
			isAutoStart		= true;
			nValue = 999;
			break;
		}
		
		Define.Log("Coin      = " + CXMLManager.GetCoin());
		// Consumes the product by the package's display name. If m_nPackageKind matched no case,
		// this name is still empty.
		GoogleIAB.consumeProduct(strPackageName);

		strPopup = strPackageName + Define.STRING_BUYPACKAGE;
		Define.SetActiveRecursively(m_objNoticeBack, true);
		m_sptNoticeText.SetText(strPopup);

		// The notice and the shop both close three seconds later, and the exit also releases the
		// buy guard.
		Invoke("CloseNotice", 3f);
		Invoke("DlgPackageShopExit", 3f);
		
		// Server Purchase Log;
		string szNickName = CXMLManager.GetOptionData().m_szLastInputName + ((isAutoStart == true) ? " AutoStart" : string.Empty) + " " +
							"Result = " + strProductId + "_" + strOrderId;
		
		// Same 99-character cut as the other purchase logs.
		szNickName = szNickName.Substring(0, (szNickName.Length > 99) ? 99 : (szNickName.Length));	
		
		Define.Log("purchaseSucceededEvent = " + szNickName);
		NetManager._PaidInfo(CXMLManager.m_nAppStoreKind, 0, nValue, szNickName);
	}
		
	/// <summary>
	/// Store failure callback. It shows a three-second notice and logs status 2 with the package
	/// index in the amount position.
	/// </summary>
	public	void	purchaseFailEvent(string strError) {
		string strPopup = Define.STRING_BUYPOINTFAIL;
		Define.SetActiveRecursively(m_objNoticeBack, true);
		m_sptNoticeText.SetText(strPopup);
		Invoke("CloseNotice", 3f);

		// Server Purchase Log;
		string szNickName = CXMLManager.GetOptionData().m_szLastInputName + " " +
							"Result = " + strError;
		
		szNickName = szNickName.Substring(0, (szNickName.Length > 99) ? 99 : (szNickName.Length));	
		NetManager._PaidInfo(CXMLManager.m_nAppStoreKind, 2, m_nPackageKind, szNickName);
	}

	/// <summary>
	/// Store cancel callback. It works like the failure path but logs status 1.
	/// </summary>
	public	void	purchaseCancelEvent(string strResult) {
		string strPopup = Define.STRING_BUYPOINTCANCEL;
		Define.SetActiveRecursively(m_objNoticeBack, true);
		m_sptNoticeText.SetText(strPopup);
		Invoke("CloseNotice", 3f);

		// Server Purchase Log;
		string szNickName = CXMLManager.GetOptionData().m_szLastInputName + " " +
							"Result = " + strResult;
		
		szNickName = szNickName.Substring(0, (szNickName.Length > 99) ? 99 : (szNickName.Length));	
		NetManager._PaidInfo(CXMLManager.m_nAppStoreKind, 1, m_nPackageKind, szNickName);
	}
#endregion PACKAGE
    /// //////////////////////////////////////////////////////////////////////////////////////
#region BOBSHOP
	private void CloseNotice() {
		m_isBuyProcess = false;
		Define.SetActiveRecursively(m_objNoticeBack, false);
	}
	
	/// <summary>
	/// Looks at bob slots 1 to 4 and disables the buy button for whichever bob kind sits in each
	/// filled slot. Null entries in m_ubBobBuyButton are skipped.
	/// </summary>
	public	void	DlgBobShop() {
		if(LoadingManager.m_LodingProcess != null)
			return;
			
		CXMLManager.HideBanner();
		m_bDlgKind = 3;
		
		m_objBuyBob.SetActive(true);		
		m_csInputManager.SetStatus(m_objBuyBob, true);
		m_objUICourse.SetActive(false);
		
		for(byte i = 1; i < 5; i++) {
			byte bSlot	= CXMLManager.GetSlotBobKind(i);
			
			if(bSlot != (byte)BOB_SLOT_KIND.BOB_SLOT_NULL) {
				if(null != m_ubBobBuyButton[bSlot])
					m_ubBobBuyButton[bSlot].SetUseStatus(false);
			}
		}
		
		Define.SetActiveRecursively(m_objNoticeBack, false);
		m_sptNoticeText.SetText(string.Empty);
	}
	
	private void DlgBobShopExit() {
		SoundButton();
		CXMLManager.ShowBanner();
		m_bDlgKind	= 0;
		
		m_csInputManager.SetStatus(m_objBuyBob, false);
		m_objBuyBob.SetActive(false);
		m_objUICourse.SetActive(true);
		m_csUICourse.RefreshData();
	}
	
    /// //////////////////////////////////////////////////////////////////////////////////////
			
	private	void BuyBob(System.Object Value) {
		if(LoadingManager.m_LodingProcess != null || Value == null || m_isBuyProcess == true)	return;
		
		m_isBuyProcess = true;
		SoundButton();
		
		string[] strResult = Value.ToString().Split('_');
		
		byte bBobKind	= Convert.ToByte(strResult[0]);
		int nPrice		= Define.BOBPRICE_COIN[bBobKind];
		int nCurrPoint	= CXMLManager.GetCoin();
		bool isExists	= false;
				
		// Ownership is found by scanning slots 1 to 4 for the same bob kind.
		for(byte bSlot = 1; bSlot < 5; bSlot++) {
			byte bBobCheck	= CXMLManager.GetSlotBobKind(bSlot);
						
			if(bBobCheck != (byte)BOB_SLOT_KIND.BOB_SLOT_NULL) {
				if(bBobKind == bBobCheck) {
					isExists = true;
					break;
				}
			}
		}
		
		// The price check comes first, so an owned bob the player also cannot afford shows the
		// shortage notice, not "already owned". Either notice leaves the shop open, and the guard
		// clears when the notice closes.
		if(nPrice > nCurrPoint) {
			string strPopup	= Define.STRING_BUYPOINTLESS;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strPopup);
			
			Invoke("CloseNotice", 2f);
			return;
		}
		else if(isExists == true) {
			string strPopup	= Define.STRING_ALREADYITEM;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strPopup);

			Invoke("CloseNotice", 3f);
			return;
		}
		else {
			string strBobName = "the Blue-";
			switch(bBobKind) {
			case 0:		strBobName = Define.STRING_REDBOB;		break;
			case 1:		strBobName = Define.STRING_BLUEBOB;		break;
			case 2:		strBobName = Define.STRING_ORANGEBOB;	break;
			case 3:		strBobName = Define.STRING_PURPLEOB;	break;
			case 4:		strBobName = Define.STRING_WHITE;		break;
			}			
			string strPopup = strBobName + Define.STRING_BUYBOBOK;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strPopup);
			
			Invoke("CloseNotice", 3f);
			
			// After adding the bob and taking the coins, every owned bob's button is disabled
			// again, including the new one.
			CXMLManager.SetSlotBob(bBobKind);
			CXMLManager.SetCoin(-1 * nPrice);
			
			for(byte bSlot = 1; bSlot < 5; bSlot++) {
				byte bBobCheck	= CXMLManager.GetSlotBobKind(bSlot);
				
				if(bBobCheck != (byte)BOB_SLOT_KIND.BOB_SLOT_NULL) {
					if(null != m_ubBobBuyButton[bBobCheck])
						m_ubBobBuyButton[bBobCheck].SetUseStatus(false);
				}
			}
			
			// Server Purchase Log;
			string szNickName = CXMLManager.GetOptionData().m_szLastInputName + " " +
								"Result = " + strPopup;
			
			szNickName = szNickName.Substring(0, (szNickName.Length > 99) ? 99 : (szNickName.Length));	
			// Bob purchases are logged under store kind + 100, with the price as the amount.
			NetManager._PaidInfo(100 + CXMLManager.m_nAppStoreKind, 0, nPrice, szNickName);
		}		
	}
#endregion BOBSHOP	
    /// //////////////////////////////////////////////////////////////////////////////////////
#region FREEPASS
	public	 void	DlgFreePass(int nSelCourseID) {
		if(LoadingManager.m_LodingProcess != null)
			return;
			
		CXMLManager.HideBanner();
		SoundButton();
		m_bDlgKind = 4;
		m_nFreePassCourseID	= nSelCourseID;
		
		m_objFreePass.SetActive(true);		
		m_csInputManager.SetStatus(m_objFreePass, false);
		
		COptionData csOption	= CXMLManager.GetOptionData();
		int nLastCourseID		= csOption.m_nLastCourseID;
		
		bool isNoUse = true;
		if(CXMLManager.IsMembership(m_nFreePassCourseID) == true || m_nFreePassCourseID <= nLastCourseID)
			isNoUse = false;
	
		m_ubBuyFreePass.SetUseStatus(isNoUse);
		m_ubFreePassExit.SetUseStatus(true);
		m_ubFreePassCourse.SetTexture(TEXTURE_STATE.nouse, m_texFreePassCourse[m_nFreePassCourseID]);
		m_sptFreePassPrice.SetText(Define.FREEPASS_COIN[m_nFreePassCourseID].ToString());
		
		m_objUICourse.SetActive(false);		

		Define.SetActiveRecursively(m_objNoticeBack, false);
		m_sptNoticeText.SetText(string.Empty);
	}
	
	private void DlgFreePassExit() {
		SoundButton();
		CXMLManager.ShowBanner();
		m_bDlgKind = 0;
		
		m_csInputManager.SetStatus(m_objFreePass, false);
		m_objFreePass.SetActive(false);
		m_objUICourse.SetActive(true);
		m_csUICourse.RefreshData();
	}
	
	/// <summary>
	/// Takes its course from m_nFreePassCourseID set by DlgFreePass, so that dialog must have
	/// opened first.
	/// </summary>
	private	void BuyFreePass() {
		if(LoadingManager.m_LodingProcess != null || m_isBuyProcess == true)	return;
		
		m_isBuyProcess = true;
		SoundButton();
		
		int nPrice		= Define.FREEPASS_COIN[m_nFreePassCourseID];
		int nCurrPoint	= CXMLManager.GetCoin();
		bool isExists	= CXMLManager.IsMembership(m_nFreePassCourseID);
				
		if(nPrice > nCurrPoint) {
			string strPopup	= Define.STRING_BUYPOINTLESS;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strPopup);
			
			Invoke("CloseNotice", 2f);
			return;
		}
		else if(isExists == true) {
			string strPopup	= Define.STRING_ALREADYITEM;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strPopup);

			Invoke("CloseNotice", 3f);
			return;
		}
		else {
			CXMLManager.SetCoin(-1 * nPrice);
			CXMLManager.SetMembership(m_nFreePassCourseID);
			
			// The course shown to the player is the ID plus one, so ID 4 appears as "the Course
			// 5".
			string strPopup = "the Course " + (m_nFreePassCourseID + 1).ToString() + Define.STRING_BUYMEMBERSHIP;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strPopup);
			
			Invoke("CloseNotice", 3f);
			// The notice and the dialog close together after three seconds, and the dialog exit
			// returns to the refreshed course UI.
			Invoke("DlgFreePassExit", 3f);
			
			// Server Purchase Log;
			string szNickName = CXMLManager.GetOptionData().m_szLastInputName + " " +
								"Result : " + strPopup;
			
			szNickName = szNickName.Substring(0, (szNickName.Length > 99) ? 99 : (szNickName.Length));	
			// Free-pass purchases are logged under store kind + 200.
			NetManager._PaidInfo(200 + CXMLManager.m_nAppStoreKind, 0, nPrice, szNickName);
		}		
	}
#endregion FREEPASS	
    /// //////////////////////////////////////////////////////////////////////////////////////
#region TICKETSHOP
	public	 void	DlgTicketShop() {
		if(LoadingManager.m_LodingProcess != null)
			return;
			
		CXMLManager.HideBanner();
		SoundButton();
		m_bDlgKind = 5;
		
		m_objBuyTicket.SetActive(true);		
		m_csInputManager.SetStatus(m_objBuyTicket, true);
		m_objUICourse.SetActive(false);		

		Define.SetActiveRecursively(m_objNoticeBack, false);
		m_sptNoticeText.SetText(string.Empty);
	}
	
	/// <summary>
	/// Also releases the buy guard, because a failed ticket buy leaves the shop through this exit.
	/// </summary>
	private void DlgTicketShopExit() {
		SoundButton();
		CXMLManager.ShowBanner();
		m_bDlgKind = 0;
		
		m_csInputManager.SetStatus(m_objBuyTicket, false);
		m_objBuyTicket.SetActive(false);
		m_objUICourse.SetActive(true);
		m_csUICourse.RefreshData();
		m_isBuyProcess = false;
	}
	
	/// <summary>
	/// The value's text before the first '_' is the ticket amount. It sets the price and is also
	/// passed to SetTicketValue and shown in the popup.
	/// </summary>
	private	void BuyTicket(System.Object Value) {
		Define.Log("BuyTicket = " + Value);
		
		if(LoadingManager.m_LodingProcess != null || Value == null || m_isBuyProcess == true)	return;
		
		m_isBuyProcess = true;
		string[] strResult = Value.ToString().Split('_');
		SoundButton();
		
		int nChargeKind	= Convert.ToInt32(strResult[0]);
		
		SoundButton();
		int nPrice = 200000;
		
		// Price table: 5 costs 500, 20 costs 2000, 60 costs 5000, 120 costs 10000, 500 costs 30000
		// and 1000 costs 50000. Any other amount keeps the 200000 default.
		switch(nChargeKind) {
		case 	5 :		nPrice	= 500;			break;
		case 	20 :	nPrice	= 2000;			break;
		case 	60 :	nPrice	= 5000;			break;
		case 	120 :	nPrice	= 10000;		break;
		case 	500 :	nPrice	= 30000;		break;
		case 	1000 :	nPrice	= 50000;		break;
		}

		// Check Point;
		int nCalcPoint = CXMLManager.GetCoin();
		// When coins run short, the notice and the ticket shop close at two seconds, and the
		// package shop opens half a second later. That order keeps the shop exit from resetting
		// m_bDlgKind after the package shop has set it to 2.
		if(nPrice > nCalcPoint) {
			string strNotice = Define.STRING_BUYPOINTLESS;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strNotice);
			
			Invoke("CloseNotice", 2.0f);
			Invoke("DlgTicketShopExit", 2f);
			Invoke("DlgPackageShop", 2.5f);			
		}
		else {
			CXMLManager.SetCoin(-1 * nPrice);
			CXMLManager.SetTicketValue(nChargeKind);
			
			string strPopup = nChargeKind.ToString() + Define.STRING_BUYTICKET;
			Define.SetActiveRecursively(m_objNoticeBack, true);
			m_sptNoticeText.SetText(strPopup);
			
			Invoke("CloseNotice", 3f);
			Invoke("DlgTicketShopExit", 3f);
			
			// Server Purchase Log;
			string szNickName = CXMLManager.GetOptionData().m_szLastInputName + " " +
								"Result : " + strPopup;
			
			szNickName = szNickName.Substring(0, (szNickName.Length > 99) ? 99 : (szNickName.Length));
			// Ticket purchases are logged under store kind + 300, with the coin price as the
			// amount.
			NetManager._PaidInfo(300 + CXMLManager.m_nAppStoreKind, 0, nPrice, szNickName);
		}
	}
#endregion TICKETSHOP
    /// //////////////////////////////////////////////////////////////////////////////////////
#region GHOSTRACERFIRST
	public	void	DlgGhostRacer() {
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		SoundButton();
		CXMLManager.HideBanner();
		
		m_bDlgKind = 6;			
		m_ubGhostText.SetText(string.Empty);

		m_objGhostRace.SetActive(true);
		m_csInputManager.SetStatus(m_objGhostRace, true);
		
		m_objUICourse.SetActive(false);

		Define.SetActiveRecursively(m_objNoticeBack, false);
		m_sptNoticeText.SetText(string.Empty);
	}
	
	/// <summary>
	/// Both buttons are disabled first, so only one draw happens each time the dialog opens. The
	/// draw is weighted by the player's selected bob. For bob 0 the odds are 60, 20, 15, 3 and 2
	/// percent for ghosts 0 to 4, so a roll of 85 gives ghost 2. A selected bob outside 0 to 4
	/// keeps ghost 0.
	/// </summary>
	private	void	GhostAccept() {
		m_ubAcceptBtn.SetUseStatus(false);
		m_ubSkipBtn.SetUseStatus(false);
		
		SoundButton();
		
		// Set Oppnent Ghost
		int nUserID			= CXMLManager.GetSelectBob();
		int nRandom			= UnityEngine.Random.Range(0, 100);
		int nRacingID		= 0;
		
		switch(nUserID) {
		case 0:
			if(nRandom < 60)				nRacingID = 0;
			else if(nRandom < 80)			nRacingID = 1;
			else if(nRandom < 95)			nRacingID = 2;
			else if(nRandom < 98)			nRacingID = 3;
			else							nRacingID = 4;
			break;
			
		case 1:
			if(nRandom < 50)				nRacingID = 0;
			else if(nRandom < 80)			nRacingID = 1;
			else if(nRandom < 92)			nRacingID = 2;
			else if(nRandom < 97)			nRacingID = 3;
			else							nRacingID = 4;
			break;
			
		case 2:
			if(nRandom < 30)				nRacingID = 0;
			else if(nRandom < 55)			nRacingID = 1;
			else if(nRandom < 85)			nRacingID = 2;
			else if(nRandom < 95)			nRacingID = 3;
			else							nRacingID = 4;
			break;
			
		case 3:
			if(nRandom < 30)				nRacingID = 0;
			else if(nRandom < 50)			nRacingID = 1;
			else if(nRandom < 70)			nRacingID = 2;
			else if(nRandom < 90)			nRacingID = 3;
			else							nRacingID = 4;
			break;
			
		case 4:
			if(nRandom < 20)				nRacingID = 0;
			else if(nRandom < 40)			nRacingID = 1;
			else if(nRandom < 60)			nRacingID = 2;
			else if(nRandom < 80)			nRacingID = 3;
			else							nRacingID = 4;
			break;
		}
		
		Define.Log("GhostAccept User = " + nUserID + " GhostID = " + nRacingID + " Random = " + nRandom);	
		
		CXMLManager.m_nRacingID = nRacingID;

		// The coroutine is started by name so it can be stopped by name. Stopping first keeps a
		// second run from stacking on top of this one.
		StopCoroutine("ShowRandom");
		StartCoroutine("ShowRandom");
		
		// The animation runs for three seconds before SelectGhost fixes the result.
		Invoke("SelectGhost", 3f);		
	}
	
	/// <summary>
	/// Loops until stopped by name. Each pass highlights one of the first five ghost buttons at
	/// random and tints the text to match. The wait shrinks by 0.1 seconds from 0.4, down to a
	/// floor of 0.1, so the flicker speeds up. m_ubGhost needs at least five entries.
	/// </summary>
	IEnumerator ShowRandom() {
		float fDelayTime = 0.5f;
		bool isSelect = false;
		
		while(isSelect == false) {			
			foreach(CUIBase csSelect in m_ubGhost) {
				csSelect.SetButtonManualState(TOUCH_STATE.TS_TEX0);
			}
			
			int nRandom = UnityEngine.Random.Range(0, 5);
			m_ubGhost[nRandom].SetButtonManualState(TOUCH_STATE.TS_TEX1);
			
			fDelayTime -= 0.1f;
			if(fDelayTime < 0.1f)	fDelayTime = 0.1f;
			
			Color clrText = Color.yellow;
			switch(nRandom) {
			case 0 :	clrText = Color.red;				break;
			case 1 :	clrText = Color.blue;				break;
			case 2 :	clrText = new Color(1.0f, 0.53f, 0.0f, 1.0f);		break;
			case 3 :	clrText = new Color(0.71f, 0.0f, 1.0f, 1.0f);		break;
			case 4 :	clrText = Color.white;				break;
			}
			
			m_ubGhostText.SetText(Define.STRING_GHOSTSELECTING, clrText);			
			yield return new WaitForSeconds(fDelayTime);	
		}
	}
	
	/// <summary>
	/// Stops the flicker, shows the ghost drawn in GhostAccept with its name, colour and highlight,
	/// and starts the race one second later. That is about four seconds after Accept.
	/// </summary>
	private	void	SelectGhost() {
		StopCoroutine("ShowRandom");
		
		foreach(CUIBase csSelect in m_ubGhost) {
			csSelect.SetButtonManualState(TOUCH_STATE.TS_TEX0);
		}

		string strResult = "the Blue-";
		switch(CXMLManager.m_nRacingID) {
		case 0:		strResult = Define.STRING_REDBOB;		break;
		case 1:		strResult = Define.STRING_BLUEBOB;		break;
		case 2:		strResult = Define.STRING_ORANGEBOB;	break;
		case 3:		strResult = Define.STRING_PURPLEOB;		break;
		case 4:		strResult = Define.STRING_WHITE;		break;
		}
		
		Color clrText = Color.yellow;
		switch(CXMLManager.m_nRacingID) {
		case 0 :	clrText = Color.red;				break;
		case 1 :	clrText = Color.blue;				break;
		case 2 :	clrText = new Color(1.0f, 0.53f, 0.0f, 1.0f);		break;
		case 3 :	clrText = new Color(0.71f, 0.0f, 1.0f, 1.0f);		break;
		case 4 :	clrText = Color.white;				break;
		}		
		
		strResult += Define.STRING_GHOSTSELECTED;	
		m_ubGhostText.SetText(strResult, clrText);
		
		// m_nRacingID is used as an index here, so it must already hold a drawn value from 0 to 4.
		m_ubGhost[CXMLManager.m_nRacingID].SetButtonManualState(TOUCH_STATE.TS_TEX1);
		
		Invoke("GameStart", 1f);
	}
#endregion GHOSTRACER	
    /// //////////////////////////////////////////////////////////////////////////////////////
#region SERVERMESSAGE
	private void ServerMsgCheck() {
		// Only a non-empty message opens the notice and hides the course UI. Otherwise nothing
		// changes.
		string strCheck = CXMLManager.m_strServerMsg;
		if(strCheck.Length > 0) {
			m_csInputManager.SetStatus(m_objServerNotice, true);
			m_objUICourse.SetActive(false);

			m_objServerNotice.SetActive(true);
			m_sptServerText.SetText(strCheck);			
		}
	}
	
	private void ServerMsgClick() {
		SoundButton();
		
		m_csInputManager.SetStatus(m_objServerNotice, false);
		m_objUICourse.SetActive(true);
		// Clearing the stored message keeps the later check after the package shop from showing it
		// again.
		CXMLManager.m_strServerMsg = string.Empty;
		
		m_objServerNotice.SetActive(false);
		m_csUICourse.RefreshData();
	}
#endregion SERVERMESSAGE
    /// //////////////////////////////////////////////////////////////////////////////////////
#region GHOSTRACERSECOND
	public	void	DlgGhostRacer2() {
		if(LoadingManager.m_LodingProcess != null)
			return;
		
		CXMLManager.HideBanner();
		SoundButton();
		
		m_bDlgKind = 7;
		m_ubGhostText2.SetText(string.Empty);

		m_objGhostRace2.SetActive(true);
		m_csInputManager.SetStatus(m_objGhostRace2, true);
		
		m_objUICourse.SetActive(false);

		m_ubGhostText2.SetText(Define.STRING_GHOSTWIN, Color.black);
		        
		if(m_nSelCourseID > 9)      m_ubGhostYellow2.SetUseStatus(false);
		
		Define.SetActiveRecursively(m_objNoticeBack, false);
		m_sptNoticeText.SetText(string.Empty);
	}
	
	/// <summary>
	/// The value's text before the first '_' is the ghost ID. Ghost 2 needs 50 coins, 3 needs 250,
	/// 4 needs 500 and any other ID needs 100. This method only compares that price with the
	/// balance. On a shortfall it shows red text and keeps the dialog open; otherwise it stores the
	/// pick and starts the race.
	/// </summary>
	private	void	GhostChoice(System.Object Value) {
		m_ubSkipBtn.SetUseStatus(false);
		
		SoundButton();
		
		string[] strResult = Value.ToString().Split('_');		
		int nGhostID = Convert.ToInt32(strResult[0]);
		int nPrice	= 100;
		
		switch(nGhostID) {
		case 2:		nPrice = 50;					break;
		case 3:		nPrice = 250;					break;
		case 4:		nPrice = 500;					break;
		}
		
		int nCurrPoint	= CXMLManager.GetCoin();
		if(nPrice > nCurrPoint) {
			string strPopup	= Define.STRING_CHOICEGHOSTLESS;
			m_ubGhostText2.SetText(strPopup, Color.red);
			return;
		}

		// Set Oppnent Ghost
		CXMLManager.m_nRacingID = nGhostID;
		GameStart();
	}
	
	/// <summary>
	/// Closes the second ghost dialog. Escape does not reach this method, because in this dialog it
	/// starts the race instead.
	/// </summary>
	private	void DlgGhostRacer2Exit() {
		SoundButton();
		m_bDlgKind = 0;
		
		m_csInputManager.SetStatus(m_objGhostRace2, false);
		m_objGhostRace2.SetActive(false);
		m_objUICourse.SetActive(true);
		m_csUICourse.RefreshData();
	}
#endregion GHOSTRACERSECOND

	/// <summary>
	/// Ad callback that only writes the result to the log.
	/// </summary>
	private void CallBackAdMob(string strResult) {
		Define.Log("CallBackAdMob Result = " + strResult);
	}
}
