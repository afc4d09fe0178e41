/*
 * Keeps a fixed set of manager objects alive across scene loads and caches their components in
 * static fields for other scripts to reach through the static getters. It also applies the saved
 * sound options and shows an animated loading overlay while a scene loads. Start begins
 * auto-connect, then polls the ad-init flag through CheckInitialize, first after 1 s and then
 * every 0.5 s, and loads the main scene on success or on timeout. A load is handed over through
 * the static LodingProcess. Update then runs the overlay and clears m_LodingProcess, and other
 * scripts treat a non-null value as a pending load and ignore input.
 */
using UnityEngine;
using System.Collections;
using System;

internal class LoadingManager : MonoBehaviour
{
	/// <summary>
	/// Root of the loading overlay.
	/// </summary>
	public GameObject		m_LodingBG		= null;
	
	public GameObject		m_InputManager		= null;
	public GameObject		m_SoundManager		= null;
	public GameObject		m_NetManager		= null;
	public GameObject		m_MsgRouter			= null;
	public GameObject		m_UIGame			= null;
	public GameObject		m_DataManager		= null;
	public GameObject		m_objSpriteCam		= null;
	public GameObject 		m_objConnectManager = null;
	public GameObject		m_objAdmob			= null;
	public GameObject		m_objInAppBilling	= null;
	
	/// <summary>
	/// Overlay object toggled on and off as a whole; m_ubLoadingImage receives the animation frames
	/// from m_texLoding.
	/// </summary>
	public GameObject		m_LodingImage		= null;
	public CUIBase			m_ubLoadingImage	= null;
	public Texture[]		m_texLoding			= null;
	
	private int				m_nIndex			= 0;
	private float			m_fLoadingTime	= 0.0f;
	
	/// <summary>
	/// Non-null while a load is in progress; LodingProcess sets it only when it is null, and Update
	/// sets it back to null.
	/// </summary>
	public static AsyncOperation m_LodingProcess;
	
	/// <summary>
	/// Filled in Awake, so the static getters return null until this component has awoken.
	/// </summary>
	private static ConnectManager	m_clsConnectManager;
	private static CInputManager	m_clsInputManager;
	private static CSoundManager	m_clsSoundManager;
	private static NetManager		m_clsNetManager;
	private static DataManager		m_clsDataManager;
	private static SpriteCamera		m_clsSpriteCamera;
	
	private int						m_nCountCheck		= 0;
	private float					m_fIndexTime		= 0.0f;
	
	public static string m_strSceneName = string.Empty;
	
	// Use this for initialization
	void Awake ()
	{
		// Each referenced object survives scene changes; all of them must be assigned, since the
		// GetComponent calls below dereference every one.
		DontDestroyOnLoad(this);
		DontDestroyOnLoad(m_InputManager);
		DontDestroyOnLoad(m_SoundManager);
		DontDestroyOnLoad(m_NetManager);
		DontDestroyOnLoad(m_MsgRouter);
		DontDestroyOnLoad(m_DataManager);
		DontDestroyOnLoad(m_UIGame);
		DontDestroyOnLoad(m_objSpriteCam);
		DontDestroyOnLoad(m_objConnectManager);
		DontDestroyOnLoad(m_objAdmob);
		DontDestroyOnLoad(m_objInAppBilling);
		
		m_clsConnectManager	= m_objConnectManager.GetComponent<ConnectManager>();
		m_clsInputManager	= m_InputManager.GetComponent<CInputManager>();
		m_clsSoundManager 	= m_SoundManager.GetComponent<CSoundManager>();
		m_clsNetManager		= m_NetManager.GetComponent<NetManager>();
		m_clsDataManager	= m_DataManager.GetComponent<DataManager>();
		m_clsSpriteCamera 	= m_objSpriteCam.GetComponent<SpriteCamera>();
		
		m_LodingProcess 	= null;
		m_nIndex 			= 0;
		m_fLoadingTime 	= 0.0f;
		m_fIndexTime 		= 0.0f;
		
		CXMLManager.Init();
	
		if(m_SoundManager != null)
        {			
			COptionData data = CXMLManager.GetOptionData();
			
            // Saved option values greater than zero mean on; zero or negative means off.
            m_SoundManager.GetComponent<CSoundManager>().m_isBGM_On = (data.m_nBGM > 0) ? true : false;
            m_SoundManager.GetComponent<CSoundManager>().m_isSound_On = (data.m_nEffect > 0) ? true : false;
        }
		
		// Hidden until the first load starts.
		Define.SetActiveRecursively(m_LodingImage, false);
    }
	
	// Use this for initialization
	void Start ()
	{
		AndroidManager.GetCountry();
		
		CXMLManager.InitAdMob();
		
		m_clsConnectManager.AutoConnect();
		
		// First initialization check one second after Start.
		Invoke("CheckInitialize", 1.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_LodingProcess != null)
		{
			// A zero timer marks the first frame of a new load, so SetLoading runs once per load;
			// the timer becomes non-zero right after, when deltaTime is added.
			if(Math.Abs(m_fLoadingTime) < 0.00001f)
			{
				SetLoading();
			}
			
			m_fLoadingTime += Time.deltaTime;
			m_fIndexTime += Time.deltaTime;
			// Advances one frame every 0.05 s and wraps, e.g. with 4 textures the index goes 1, 2,
			// 3, 0, 1.
			if(m_fIndexTime > 0.05f)
			{
				m_fIndexTime = 0.0f;
				m_nIndex++;	
				if(m_nIndex >= m_texLoding.Length)
				{
					m_nIndex = 0;
				}	
				
				m_ubLoadingImage.SetTexture(TEXTURE_STATE.nouse, m_texLoding[m_nIndex]);
			}
			
			// Ends the overlay when the operation reports full progress or after 3 seconds,
			// whichever comes first, so the overlay never stays longer than about 3 s.
			if(m_LodingProcess.progress >= 1.0f || (m_fLoadingTime > 3.0f))
			{
				// Clearing the operation unblocks input elsewhere, and zeroing the timer lets the
				// next load trigger SetLoading again.
				m_LodingProcess = null;
				
				m_fLoadingTime = 0.0f;
				
				Define.SetActiveRecursively(m_LodingImage, false);
			}
		}
	}
	
	/// <summary>
	/// Runs once at the start of each load: restarts the frame timer, shows the overlay, reconnects
	/// and silences music and effects.
	/// </summary>
	void SetLoading()
	{
		m_fIndexTime		= 0.0f;
		
		Define.SetActiveRecursively(m_LodingImage, true);
		
		m_clsConnectManager.AutoConnect();
		
		if(m_clsSoundManager)
		{
			m_clsSoundManager.StopBGM();
			m_clsSoundManager.StopAllSound();
		}
	}
	
	public void GotoMainScene()
	{
		LodingProcess(Application.LoadLevelAsync("2_MainScene"), "2_MainScene" );
	}
	
	public static void LodingProcess(AsyncOperation async, string strSceneName)
	{
		// The first operation wins; later calls are ignored until Update clears the current one.
		if(m_LodingProcess != null)
			return;
		
		m_strSceneName = strSceneName;
		
		m_LodingProcess = async;
	}
	
	/// <summary>
	/// Packs two 16-bit halves into one value, e.g. hi 0x0001 and lo 0x0002 give 0x00010002; HIWORD
	/// and LOWORD undo it.
	/// </summary>
	public static uint MAKEDWORD(ushort wHiWord, ushort wLoWord) 
	{
		return (uint)(( (wHiWord << 16) | (wLoWord & 0xFFFF) ));
	}
	
	public static ushort HIWORD(uint dwData) 
	{
		return (ushort)((dwData >> 16) & 0xFFFF);
	}
	
	public static ushort LOWORD(uint dwData) 
	{
		return (ushort)(dwData & (0xFFFF));
	}
	
	public void ProtectUser(ArrayList arrData)
	{
		Define.Log("ProtectUser Check");
		// The server connection is dropped before the connect manager handles the protection case.
		NetManager._ServerDisconnect();
		m_clsConnectManager.ProtectUser();
	}
	
	public void RewardData(ArrayList arrData)
	{
		CXMLManager.RewardData(arrData);
	}
	
	public void InitData(ArrayList arrData)
	{
		CXMLManager.InitData(arrData);
	}
	
	private void AdMobInit()
	{
		CXMLManager.InitAdMob();
	}
	
	/// <summary>
	/// Retries every 0.5 s until the ad-init flag is set, then starts in-app billing.
	/// </summary>
	public void InAppInit()
	{
		if(CXMLManager.m_isInitAdMob == false)
		{
			Invoke("InAppInit", 0.5f);
			return;
		}
		
		AndroidManager.InAppInit();
	}
	
	/// <summary>
	/// The counter rises on each call. Calls come at 1.0, 1.5, 2.0, 2.5 and 3.0 s after Start, and
	/// the fifth call (count 5 &gt; 4) gives up. It fires the ad callback itself and moves on, so
	/// the main scene loads about 3 s after Start even without ad init.
	/// </summary>
	private void CheckInitialize()
	{
		m_nCountCheck++;
		if(CXMLManager.m_isInitAdMob == false)
		{
			if(m_nCountCheck > 4)
			{
				Define.Log("Init Time Out");
				m_nCountCheck = 0;
				CXMLManager.InitCallBaclAdMob();
				GotoMainScene();
			}
			else
			{
				Invoke("CheckInitialize", 0.5f);
			}
			return;	
		}		
		
		Define.Log("Init OK");
		
		m_nCountCheck = 0;
		
		GotoMainScene();
	}
	
	public static ConnectManager GetConnectManager()
	{
		return m_clsConnectManager;
	}
	
	public static CInputManager	GetInputManager()
	{
		return m_clsInputManager;
	}
	
	public static CSoundManager GetSoundManager()
	{
		return m_clsSoundManager;
	}
	
	public static NetManager GetNetManager()
	{
		return m_clsNetManager;
	}
	
	public static DataManager GetDataManager()
	{
		return m_clsDataManager;
	}
	
	public static SpriteCamera SpriteCamera()
	{
		return m_clsSpriteCamera;
	}
}
