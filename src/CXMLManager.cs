using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Text;

public class CCourseRankData : object
{
	public int		m_nCourseID;		// 코스 ID
	public string	m_szName;			// 이름
	public int		m_nRecord;			// 기록
	public int		m_nSpeed;			// 스피드
	public int		m_nGainStar;		// 획득 스타
	public ArrayList m_vecTime = new ArrayList();	// 체크 타임 (최고 기록) 저장용 동적배열
	public byte		m_bBobKind;			// 밥 종류
}

internal class CXMLManager
{
	public static bool m_isLoaded = false;
	public static COptionData m_clsOptionData = new COptionData();
	
	public static int	m_nSelCourseID = 0;
	public static XmlDocument m_xmlRankDoc = new XmlDocument() { XmlResolver = null };
	public static XmlDocument m_xmlOptionDoc = new XmlDocument() { XmlResolver = null };
	public static XmlDocument m_xmlBasicDoc = new XmlDocument() { XmlResolver = null };
	public static XmlDocument m_xmlOldBasicDoc = new XmlDocument() { XmlResolver = null };
	
	private static string m_szSaveFilePath = Application.platform == RuntimePlatform.Android ? 
		Application.persistentDataPath + "/_BobsleighXSaveData.xml" : Application.dataPath + "/_BobsleighXSaveData.xml";
	private static string m_szOptionFilePath = Application.platform == RuntimePlatform.Android ? 
		Application.persistentDataPath + "/_BobsleighXOptionData.xml" : Application.dataPath + "/_BobsleighXOptionData.xml";
	private static string m_szBasicData = Application.platform == RuntimePlatform.Android ?
		Application.persistentDataPath + "/_BobBasic.dat" : Application.dataPath + "/_BobBasic.dat";
	private static string m_szOldBasicData = Application.platform == RuntimePlatform.Android ?
		Application.persistentDataPath + "/_BobData.dat" : Application.dataPath + "/_BobData.dat";
	
	// 앱 스토어 종류
	public static int	m_nAppStoreKind = 0/*0.GooglePlay, 1.OneStore, 2.Market(Tstore), 3.Amazon, 4.Nook*/;
	// 내 기기인지 체크
	public static byte	m_bMyDevice = 0;

	// 유저 정보
	public static int	m_nCoinValue = 100;
	public static int	m_nBobSelect = 0;		// 선택된 탈것 (무조건 Slot의 인덱스)
	public static int	m_nTicket = 5;
	public static string m_strSlotBob = "05555";
	public static string m_strMembership = "100000000000000";
	public static string m_strBobUpgrade = "000000000000000";
	
	public static double	m_dbEndTime = 0;
	public static int		m_nAutoTicketSecond = 0;

	// 레이싱 데이터
	public static int		m_nRacingID = 4;			// 레이싱 대상(기본값 : 2000년형 월드스탠다드)
	public static string	m_strServerMsg = string.Empty;	// 서버 메세지
	public static byte		m_bAutoStartBuy = 0;		// 자동 시작 버튼 구입 여부
	public static byte		m_bAutoStart = 0;			// 자동 시작 버튼(게임 중 아이콘)
	
	// 광고
	public static bool		m_isShowBanner = false;

	#region Isolate storage

	private static DESCryptoServiceProvider m_CryptoProvider = null;
	private static readonly string	SECRET_KEY = "CHANGEME";	// 비밀 키
	
	public static void Init()
	{
		m_CryptoProvider = new DESCryptoServiceProvider();
    	m_CryptoProvider.Key = Encoding.ASCII.GetBytes(SECRET_KEY);
    	m_CryptoProvider.IV = Encoding.ASCII.GetBytes(SECRET_KEY);
		#if UNITY_ANDROID
		// 단말기 체크
		AndroidManager.CreateNationCode();
		#endif
		
		// 환경설정
		LoadXMLData(m_szOptionFilePath);
		// 랭킹 데이터
		LoadXMLData(m_szSaveFilePath);
		// 이전 데이터가 있는 경우
		if(File.Exists(m_szOldBasicData))
		{
			string xml = LoadXmlFromEncryptFile(m_CryptoProvider);
			if(xml.Length > 0)
			{
				m_xmlOldBasicDoc.LoadXml(xml);
				LoadOldBasicData();
			}
			
			File.Delete(m_szOldBasicData);
		}
		
		// 서버 데이터 로드
		LoadXMLData(m_szBasicData);
		m_nSelCourseID = m_clsOptionData.m_nLastCourseID;
		AutoTicket();
	}
		
	public static void LoadXMLData(string strPath)
	{
        if (File.Exists(strPath) == false)
        {
            if (strPath.Contains(m_szOptionFilePath))
                CreateOptionData(true);
            else if (strPath.Contains(m_szSaveFilePath))
                CreateRankData();
            else if (strPath.Contains(m_szBasicData))
                CreateBasicData();
        }
		
		bool isNeedSave = false;
		
		Define.Log("LoadXMLData = " + strPath);
		
        using (FileStream fs = File.Open(strPath, FileMode.Open))
        {
            using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
            {
                try
                {
                    if (strPath.Contains(m_szOptionFilePath))
                    {
                        m_xmlOptionDoc.LoadXml(sr.ReadToEnd());
                        isNeedSave = LoadOptionXML();
                    }
                    else if (strPath.Contains(m_szBasicData))
                    {
                        m_xmlBasicDoc.LoadXml(sr.ReadToEnd());
						LoadBasicXML();
                    }
                    else
                        m_xmlRankDoc.LoadXml(sr.ReadToEnd());

                    m_isLoaded = true;
                }
                catch (Exception e)
                {
                    m_isLoaded = false;
                    Define.LogWarning(e.ToString());
                }
                finally
                {
                    sr.Close();
                    fs.Close();
                }
            }
        }
		
		// Option 신규 저장이 필요한 경우
		if(isNeedSave)
		{
			CreateOptionData(false);
			using (FileStream fs = File.Open(strPath, FileMode.Open))
	        {
	            using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
	            {
	                try
	                {
                        m_xmlOptionDoc.LoadXml(sr.ReadToEnd());

                        LoadOptionXML();
	                    m_isLoaded = true;
	                }
	                catch (Exception e)
	                {
	                    m_isLoaded = false;
	                    Define.LogWarning( "IsNewCreate = " + e.ToString());
	                }
	                finally
	                {
	                    sr.Close();
	                    fs.Close();
	                }
	            }
	        }
		}
	}

    public static void SaveXMLData(string strPath, object obj, Type type)
    {
        using (FileStream fs = File.Open(strPath, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                try
                {
                    XmlSerializerNamespaces _ns = new XmlSerializerNamespaces();
                    _ns.Add("", "");

                    XmlSerializer serializer = new XmlSerializer(type);

                    serializer.Serialize(sw, obj, _ns);
                }
                catch (System.Exception e)
                {
                    Define.LogWarning(e.ToString());
                }
                finally
                {
                    sw.Close();
                    fs.Close();
                }
            }
        }
    }

    private static void CreateOptionData(bool isInit)
    {
		if(isInit)
		{
	        m_clsOptionData.m_nCameraMode = (int)CAMERA_MODE.CAMERAMODE_FOLLOW;
	        m_clsOptionData.m_nUseCourseID = 0;
	        m_clsOptionData.m_nLastCourseID = 0;
	        m_clsOptionData.m_szLastInputName = "User";
	        m_clsOptionData.m_nBGM = 1;
	        m_clsOptionData.m_nEffect = 1;
			m_clsOptionData.m_nControl = 0;
			m_clsOptionData.m_nVibrateMode = 0;
			m_clsOptionData.m_nTipPlay = 0;
		}
		else
		{
			File.Delete(m_szOptionFilePath);
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		XmlElement wrapper = xmlDoc.CreateElement("OptionData");
		XmlElement element = xmlDoc.CreateElement("Option");

		element.SetAttribute("nCameraMode", m_clsOptionData.m_nCameraMode.ToString());
		element.SetAttribute("nUseCourseID", m_clsOptionData.m_nUseCourseID.ToString());
		element.SetAttribute("nLastCourseID", m_clsOptionData.m_nLastCourseID.ToString());
		element.SetAttribute("szLastInputName", m_clsOptionData.m_szLastInputName);
		element.SetAttribute("nBGM", m_clsOptionData.m_nBGM.ToString());
		element.SetAttribute("nEffect", m_clsOptionData.m_nEffect.ToString());
		element.SetAttribute("nControl", m_clsOptionData.m_nControl.ToString());
		element.SetAttribute("nVibrateMode", m_clsOptionData.m_nVibrateMode.ToString());
		element.SetAttribute("nTipPlay", m_clsOptionData.m_nTipPlay.ToString());
		element.SetAttribute("szIdentity", m_clsOptionData.m_szIdentity);
		
		wrapper.AppendChild(element);
		xmlDoc.AppendChild(wrapper);
		
		SaveXMLData(m_szOptionFilePath, xmlDoc, xmlDoc.GetType());
    }
	
	// 로드 Option
    private static bool LoadOptionXML()
    {
		// Option 신규 저장이 필요한지 체크한다.
		bool isNeedSave = false;
		
        XmlNodeList nodeList = m_xmlOptionDoc.GetElementsByTagName("Option");
		
		XmlAttributeCollection attributeCol;
		
			attributeCol = nodeList[0].Attributes;
			
			m_clsOptionData.m_nCameraMode = int.Parse(attributeCol["nCameraMode"].Value);
			m_clsOptionData.m_nUseCourseID = int.Parse(attributeCol["nUseCourseID"].Value);
			m_clsOptionData.m_nLastCourseID = int.Parse(attributeCol["nLastCourseID"].Value);
			m_clsOptionData.m_szLastInputName = attributeCol["szLastInputName"].Value;
			m_clsOptionData.m_nBGM = int.Parse(attributeCol["nBGM"].Value);
			m_clsOptionData.m_nEffect = int.Parse(attributeCol["nEffect"].Value);
			m_clsOptionData.m_nControl = int.Parse(attributeCol["nControl"].Value);
			m_clsOptionData.m_szIdentity = attributeCol["szIdentity"].Value;
			
			// nVibrateMode가 없으면 생성
			if(attributeCol.GetNamedItem("nVibrateMode") == null)
			{
				m_clsOptionData.m_nVibrateMode = 0;
				// 카메라 모드 변경
				m_clsOptionData.m_nCameraMode = (int)CAMERA_MODE.CAMERAMODE_FOLLOW;
				isNeedSave = true;
			}
			else
			{
				m_clsOptionData.m_nVibrateMode = int.Parse(attributeCol["nVibrateMode"].Value);
			}
			
			if(attributeCol.GetNamedItem("nTipPlay") == null)
			{
				m_clsOptionData.m_nTipPlay = 0;
				isNeedSave = true;
			}
			else
			{
				m_clsOptionData.m_nTipPlay = int.Parse(attributeCol["nTipPlay"].Value);
			}
		
		return isNeedSave;
    }

    public static COptionData GetOptionData()
    {
        return m_clsOptionData;
    }

	// Option 설정
    public static void SetOptionData(byte bOptionType, int nValue)
    {
		string strOptionType = string.Empty;
		
		switch(bOptionType)
		{
			case 5: 
				strOptionType = "nCameraMode";
				m_clsOptionData.m_nCameraMode = nValue;
				break;
			case 0:
				strOptionType = "nLastCourseID";
				if(m_clsOptionData.m_nLastCourseID > nValue)
					return;
				m_clsOptionData.m_nLastCourseID = nValue;
				break;
			case 4:
				strOptionType = "nUseCourseID";
				m_clsOptionData.m_nUseCourseID = nValue;
				break;
			case 1:
				strOptionType = "nBGM";
				m_clsOptionData.m_nBGM = nValue;
				break;
			case 2:
				strOptionType = "nEffect";
				m_clsOptionData.m_nEffect = nValue;
				break;
			case 3:
				strOptionType = "nControl";
				m_clsOptionData.m_nControl = nValue;
				break;
			case 6:
				strOptionType = "nVibrateMode";
				m_clsOptionData.m_nVibrateMode = nValue;
				break;
			case 7:
				strOptionType = "nTipPlay";
				m_clsOptionData.m_nTipPlay = nValue;
				break;
			default:
				return;
		}
		
        XmlNodeList nodeList = m_xmlOptionDoc.GetElementsByTagName("Option");
		XmlAttributeCollection attributeCol = nodeList[0].Attributes;
		
		attributeCol[strOptionType].Value = nValue.ToString();
		
		SaveXMLData(m_szOptionFilePath, m_xmlOptionDoc, m_xmlOptionDoc.GetType());
    }

    // LastInputName 변경하기
    public static void SetLastInputName(string szName)
    {
        XmlNodeList nodeList = m_xmlOptionDoc.GetElementsByTagName("Option");
        XmlAttributeCollection attributeCol = nodeList[0].Attributes;

        attributeCol["szLastInputName"].Value = szName;
        m_clsOptionData.m_szLastInputName = szName;

        SaveXMLData(m_szOptionFilePath, m_xmlOptionDoc, m_xmlOptionDoc.GetType());
    }
	
	public static void SetIdentity(string szIdentity)
	{
		m_clsOptionData.m_szIdentity = szIdentity;
		XmlNodeList nodeList = m_xmlOptionDoc.GetElementsByTagName("Option");
        XmlAttributeCollection attributeCol = nodeList[0].Attributes;

        attributeCol["szIdentity"].Value = szIdentity;
		
		SaveXMLData(m_szOptionFilePath, m_xmlOptionDoc, m_xmlOptionDoc.GetType());
	}
	
	public static string GetIdentity()
	{
		return m_clsOptionData.m_szIdentity;
	}
	
	// 단말기 구분아이디(IMEI)
	public static string GetPhoneIdentity()
	{
		string strIdentity = string.Empty;
		
		// 내 기기일 때는 안 만든다.
		if(m_bMyDevice == 0)
		{
		#if UNITY_ANDROID
			strIdentity = AndroidManager.GetUniqueID();
		#endif
		}
		
		return strIdentity;
	}
	
	// 단말기 코드
	public static uint GetNationCode()
	{
		uint dwNationCode = Define.NATION_CODE_KR;
		
		#if UNITY_ANDROID
		dwNationCode = AndroidManager.GetNationCode();
		#endif
		
		return dwNationCode;
	}
	
	// 랭킹 데이터 만들기
    private static void CreateRankData()
    {
        XmlDocument xmlDoc = new XmlDocument();
		XmlElement wrapper = xmlDoc.CreateElement("SaveData");

        for (int i = 0; i < 15; i++)
        {
			// 한 레벨당 100개씩 저장한다.
			for(int subLoop = 0 ; subLoop < 100 ; subLoop++)
			{
	            string strCourseName = "Level_" + (i+1).ToString();
				XmlElement element = xmlDoc.CreateElement(strCourseName);

				element.SetAttribute("szName", string.Empty);
				element.SetAttribute("nRecord", "0");
				element.SetAttribute("nSpeed", "0");
				element.SetAttribute("nChkTime1", "0");
				element.SetAttribute("nChkTime2", "0");
				element.SetAttribute("nChkTime3", "0");
				element.SetAttribute("nGainStar", "0");
				element.SetAttribute("bBobKind", "0");
				
				wrapper.AppendChild(element);
			}
        }

        // 전체 Element를 xmlDoc에 첨부.
		xmlDoc.AppendChild(wrapper);
		
		SaveXMLData(m_szSaveFilePath, xmlDoc, xmlDoc.GetType());
    }

    // 등수 구하기
    public static int GetRank(int nCourseID, int nRecord)
    {
        int nRank = 1;

        string strCourseName = "Level_" + (nCourseID + 1).ToString();
        XmlNodeList nodeList = m_xmlRankDoc.GetElementsByTagName(strCourseName);

        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlAttributeCollection attributeCol = nodeList[i].Attributes;

            if (attributeCol == null)
            {
                Define.Log("xmlAttrc is null");
                continue;
            }
            int nTempRecord = int.Parse(attributeCol["nRecord"].Value);

            if ((nTempRecord == 0) || (nTempRecord >= nRecord))
            {
                nRank = i + 1;
                break;
            }
        }

        return nRank;
    }

    // 랭크에 맞는 개별 데이터를 추출한다.   
    public static CCourseRankData GetCourseRankData(int nCourseID, int nRank)
    {
		CCourseRankData data = new CCourseRankData();
		if(m_xmlRankDoc == null)
			return data;

        string strCourseName = "Level_" + (nCourseID + 1).ToString();
        XmlNodeList nodeList = m_xmlRankDoc.GetElementsByTagName(strCourseName);

        if (nodeList == null || nodeList.Count <= nRank)
            return data;

        XmlAttributeCollection attributeCol = nodeList[nRank].Attributes;
		
		if (attributeCol != null)
		{
			data.m_nCourseID = nCourseID;
			data.m_szName = attributeCol["szName"].Value;
			data.m_nRecord = int.Parse(attributeCol["nRecord"].Value);
			data.m_nSpeed = int.Parse(attributeCol["nSpeed"].Value);
			data.m_nGainStar = int.Parse(attributeCol["nGainStar"].Value);
			data.m_vecTime.Add(int.Parse(attributeCol["nChkTime1"].Value));
			data.m_vecTime.Add(int.Parse(attributeCol["nChkTime2"].Value));
			data.m_vecTime.Add(int.Parse(attributeCol["nChkTime3"].Value));
			data.m_bBobKind = byte.Parse(attributeCol["bBobKind"].Value);
		}
        
        return data;
    }
	
	// 랭킹 정보 리스트 가져오기
	public static ArrayList GetCourseRankGroup(int nCourseID, byte bRankKind)
	{
		ArrayList alRankData = new ArrayList();
		if(m_xmlRankDoc == null)
			return alRankData;

        string strCourseName = "Level_" + (nCourseID + 1).ToString();
        XmlNodeList nodeList = m_xmlRankDoc.GetElementsByTagName(strCourseName);

        if (nodeList == null)
            return alRankData;

		// 1~ 100등까지
		for(int nLoop = 0 ; nLoop < nodeList.Count ; nLoop++)
		{
			XmlAttributeCollection attributeCol = nodeList[nLoop].Attributes;
			if((attributeCol == null) || (int.Parse(attributeCol["nRecord"].Value) <= 0))
				break;
			
			if(bRankKind == byte.Parse(attributeCol["bBobKind"].Value) || bRankKind == 5) // 밥 종류 체크 or 오리지널
			{
				CCourseRankData data = new CCourseRankData();
				data.m_nCourseID = nCourseID;
				data.m_szName = attributeCol["szName"].Value;
				data.m_nRecord = int.Parse(attributeCol["nRecord"].Value);
				data.m_nSpeed = int.Parse(attributeCol["nSpeed"].Value);
				data.m_nGainStar = int.Parse(attributeCol["nGainStar"].Value);
				data.m_vecTime.Add(int.Parse(attributeCol["nChkTime1"].Value));
				data.m_vecTime.Add(int.Parse(attributeCol["nChkTime2"].Value));
				data.m_vecTime.Add(int.Parse(attributeCol["nChkTime3"].Value));
				data.m_bBobKind = byte.Parse(attributeCol["bBobKind"].Value);
				
				alRankData.Add(data);
			}
		}
        
        return alRankData;
	}

    // 현재 체크타임 랭킹 1위와의 차이점 출력
    public static int CheckLap(int nSelCourse, int nCheckNo, int nCheckTime)
    {
        int nValue = 0;
        CCourseRankData data = GetCourseRankData(nSelCourse, 0);

        if (data.m_nRecord != 0)
        {
            switch (nCheckNo)
            {
                case 1: // 1번 체크구간
                    nValue = nCheckTime - (int)data.m_vecTime[0];
                    break;
                case 2: // 2번 체크구간
                    nValue = nCheckTime - (int)data.m_vecTime[1];
                    break;
                case 3: // 3번 체크구간
                    nValue = nCheckTime - (int)data.m_vecTime[2];
                    break;
                case 4: // 골인
                    nValue = nCheckTime - data.m_nRecord;
                    break;
            }
        }

        return nValue;
    }

    // 랭크 데이터 저장하기
    public static bool SaveRank(CCourseRankData data)
    {
        string strCourseName = "Level_" + (data.m_nCourseID + 1).ToString();
        XmlNodeList nodeList = m_xmlRankDoc.GetElementsByTagName(strCourseName);

        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlAttributeCollection attributeCol = nodeList[i].Attributes;

            int nTempRecord = int.Parse(attributeCol["nRecord"].Value);

			if ((nTempRecord == 0) || (nTempRecord > data.m_nRecord) || (nTempRecord == data.m_nRecord))
            {
				XmlElement element = m_xmlRankDoc.CreateElement(strCourseName);
				
				element.SetAttribute("szName", data.m_szName);
				element.SetAttribute("nRecord", data.m_nRecord.ToString());
				element.SetAttribute("nSpeed", data.m_nSpeed.ToString());
				element.SetAttribute("nGainStar", data.m_nGainStar.ToString());
				element.SetAttribute("nChkTime1", ((int)data.m_vecTime[0]).ToString());
				element.SetAttribute("nChkTime2", ((int)data.m_vecTime[1]).ToString());
				element.SetAttribute("nChkTime3", ((int)data.m_vecTime[2]).ToString());
				element.SetAttribute("bBobKind", data.m_bBobKind.ToString());
				
				nodeList[i].ParentNode.InsertBefore(element, nodeList[i]);
				// 마지막 노드를 삭제
				nodeList[i].ParentNode.RemoveChild(nodeList[nodeList.Count-1]);
				
                break;
            }
        }		

		SaveXMLData(m_szSaveFilePath, m_xmlRankDoc, m_xmlRankDoc.GetType());
        
        return true;
    }
	
	// 기본 데이터 만들기
    private static void CreateBasicData()
    {
		XmlDocument xmlDoc = new XmlDocument();
		XmlElement wrapper = xmlDoc.CreateElement("OptionData2");
		XmlElement element = xmlDoc.CreateElement("ImportData");

		element.SetAttribute("Point", m_nCoinValue.ToString());
		element.SetAttribute("BobSelect", m_nBobSelect.ToString());
		element.SetAttribute("BobSlot", m_strSlotBob);
		element.SetAttribute("Membership", m_strMembership);
		element.SetAttribute("Ticket", m_nTicket.ToString());
		element.SetAttribute("EndTime", m_dbEndTime.ToString());
		element.SetAttribute("AutoStartBuy", m_bAutoStartBuy.ToString());
		element.SetAttribute("AutoStart", m_bAutoStart.ToString());
		element.SetAttribute("AdMob", m_bAdMob.ToString());
		element.SetAttribute("BobUpgrade", m_strBobUpgrade);
		
		wrapper.AppendChild(element);
		xmlDoc.AppendChild(wrapper);
		
		SaveXMLData(m_szBasicData, xmlDoc, xmlDoc.GetType());		
    }
	
	// 기본 데이터 불러오기
    private static bool LoadBasicXML()
    {
		bool	isLoad = false;
		
        XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
	        if (attributeCol != null)
			{
				isLoad = true;
				
				m_nCoinValue = int.Parse(attributeCol["Point"].Value);
	            m_nBobSelect = int.Parse(attributeCol["BobSelect"].Value);
	            m_nTicket = int.Parse(attributeCol["Ticket"].Value);
	            m_dbEndTime = double.Parse(attributeCol["EndTime"].Value);
	            m_bAutoStartBuy = byte.Parse(attributeCol["AutoStartBuy"].Value);
	            m_bAutoStart = byte.Parse(attributeCol["AutoStart"].Value);
	            m_bAdMob = byte.Parse(attributeCol["AdMob"].Value);
				// 밥
	            m_strSlotBob = attributeCol["BobSlot"].Value;
	            m_strMembership = attributeCol["Membership"].Value;
				m_strBobUpgrade = attributeCol["BobUpgrade"].Value;
			}
		}

		return isLoad;
    }
	
	// 보유 코인 체크
	public static int GetCoin()
	{
		return m_nCoinValue;
	}
	
	// 보유 코인 조작 Minus도 가능하다.
	public static void SetCoin(int nChangeCoin)
	{
		m_nCoinValue += nChangeCoin;
		
		if(m_nCoinValue < 0)
			m_nCoinValue = 0;
			
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["Point"].Value = m_nCoinValue.ToString();
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 선택된 탈것 체크
	public static int GetSelectBob()
	{
		return m_nBobSelect;
	}
	
	// 선택된 탈것 조작
	public static void SetSelectBob(int nBobSelect)
	{
		if(nBobSelect > 4)
			return;
		
		m_nBobSelect = nBobSelect;
			
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["BobSelect"].Value = m_nBobSelect.ToString();
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 밥 슬롯의 종류
	public static byte	GetSlotBobKind(byte nSlopNo)
	{
		string		strSlotBob = m_strSlotBob.Substring(nSlopNo, 1);		// 슬롯 번호에 해당하는 탈것 얻기
		byte		bBobKind = Convert.ToByte(strSlotBob);					// 문자열에서 바이트형 변환
		
		return bBobKind;
	}
	
	// 밥 종류(index+1)가 이미 슬롯에 있는지 체크
	public static bool IsExistsBob(byte bBobKind)
	{
		bool	isExists = false;
		
		for(byte nLoop = 1; nLoop < 5; nLoop++)
		{
			byte		bTempBobKind = GetSlotBobKind(nLoop);
			
			// 카드 기본값이 아니면서 같은 카드 종류인 경우
			if(bTempBobKind != 5 && bBobKind == bTempBobKind)
			{
				isExists = true;
				break;
			}		
		}
		
		return isExists;
	}
	
	// 밥 슬롯에 추가
	public static void SetSlotBob(byte bBobKind)
	{
		for(int nLoop = 0; nLoop < 5; nLoop++)
		{
			string		strSlotBob = m_strSlotBob.Substring(nLoop, 1);		// 슬롯 번호에 해당하는 탈것 얻기
			byte		bSlotBobKind = Convert.ToByte(strSlotBob);
			
			// 기본값이면
			if(bSlotBobKind == 5)
			{
				m_strSlotBob = m_strSlotBob.Remove(nLoop, 1);
				m_strSlotBob = m_strSlotBob.Insert(nLoop, bBobKind.ToString());
				
				break;
			}
		}
		
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["BobSlot"].Value = m_strSlotBob;
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 모든 밥 초회 구입한 경우
	public static void SetAllBob()
	{
		m_strSlotBob = "01234";
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["BobSlot"].Value = m_strSlotBob;
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 코스에 대한 밥 회원권 있는지 체크
	public static bool IsMembership(int nCourseNo)
	{
		string		strMembership = m_strMembership.Substring(nCourseNo, 1);	// 코스에 대한 밥 회원권 값 가져오기
		byte		bHaveMembership = Convert.ToByte(strMembership);			// 문자열에서 바이트형 변환

		return (bHaveMembership > 0) ? true : false;
	}
	
	// 밥 회원권 추가
	public static void SetMembership(int nCourseNo)
	{
		Define.Log("SetMembership before = " + m_strMembership);
		
		m_strMembership = m_strMembership.Remove(nCourseNo, 1);
		m_strMembership = m_strMembership.Insert(nCourseNo, "1");

		Define.Log("SetMembership after  = " + m_strMembership);
		
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["Membership"].Value = m_strMembership;
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 보유 티켓이 있는지 체크
	public static bool IsTicket()
	{
		return (m_nTicket > 0) ? true : false;
	}
	
	// 보유 티켓 장수
	public static int GetTicketNo()
	{
		return m_nTicket;
	}
	
	// 보유 티켓 조작
	public static void SetTicketValue(int nTicketNum)
	{
		m_nTicket += nTicketNum;
		
		if(m_nTicket < 0)
			m_nTicket = 0;
		
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["Ticket"].Value = m_nTicket.ToString();
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 티켓 무제한
	public static void SetUnlimitedTicket()
	{
		SetTicketValue(100000000);
	}
	
	// 무료
	public static void SetFreeTicket()
	{
		SetTicketValue(100000000);

		m_strMembership = "111111111111111";

		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["Membership"].Value = m_strMembership;
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 자동 티켓 충전 시간
	public static void SetEndTime()
	{
		DateTime tmpDate = DateTime.Now;
		m_dbEndTime = tmpDate.ToOADate();
		
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["EndTime"].Value = m_dbEndTime.ToString();
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 자동 티켓
	public static void AutoTicket()
	{
		if(m_nTicket < 5)
		{
			DateTime startDate = DateTime.FromOADate(m_dbEndTime);
			DateTime nowDate = DateTime.Now;
			
			TimeSpan diffTime = nowDate - startDate;
			
			// 초 높이기
			uint nSecond = (uint)diffTime.TotalSeconds;
			
			// 8분 충전 기준
			uint nIncTicket = nSecond / 480u;
			// 남은 초
			m_nAutoTicketSecond = (int)(nSecond % 480u);
			
			if(m_nTicket + nIncTicket >= 5u)
			{
				m_nTicket = 5;
				m_nAutoTicketSecond = 0;
				m_dbEndTime = nowDate.ToOADate();
			}
			else
			{
				m_nTicket += (int)nIncTicket;
				// The time toward the next ticket counts from the last one granted.
				m_dbEndTime = startDate.AddSeconds(nIncTicket * 480u).ToOADate();
			}
					
			XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
			if(nodeList.Count > 0)
			{
				XmlAttributeCollection attributeCol = nodeList[0].Attributes;
				
				attributeCol["Ticket"].Value = m_nTicket.ToString();
				attributeCol["EndTime"].Value = m_dbEndTime.ToString();
			}
			
			SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
		}
		else
		{
			m_nAutoTicketSecond = 0;
		}
	}
	
	// AdMob 보여주기 끄기
	public static void SetAdMob()
	{
		m_bAdMob = 0;
			
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["AdMob"].Value = m_bAdMob.ToString();
			Define.Log2("SetAdMob = " + m_bAdMob);
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	// 남은 초 리턴
	public static int GetRemainSecond()
	{
		return m_nAutoTicketSecond;
	}

    // 업그레이드 정보 가져오기
    public static int GetUpgradeLevel(byte bBobIndex, byte bUpgradeKind)
    {
        int nValue = 0;

        int nStringPos = (bBobIndex * 3) + bUpgradeKind;
        string strUpgradeLevel = m_strBobUpgrade.Substring(nStringPos, 1);
        nValue = System.Convert.ToInt32(strUpgradeLevel);

        return nValue;
    }

    // 업그레이드 설정하기
    public static void SetUpgradeLevel(byte bBobIndex, byte bUpgradeKind, int nUpgradeLevel)
    {
        int nStringPos = (bBobIndex * 3) + bUpgradeKind;

        m_strBobUpgrade = m_strBobUpgrade.Remove(nStringPos, 1);
        m_strBobUpgrade = m_strBobUpgrade.Insert(nStringPos, nUpgradeLevel.ToString());

        XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");

        if (nodeList.Count > 0)
        {
            XmlAttributeCollection attributeCol = nodeList[0].Attributes;
            attributeCol["BobUpgrade"].Value = m_strBobUpgrade;
        }

        SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
    }
	
	// 자동 출발 버튼 활성화 체크
	public static bool IsAutoStart()
	{
		bool	isAutoStart = false;
		
		if(m_bAutoStartBuy > 0 && m_bAutoStart == 1)
		{
			isAutoStart = true;
		}
		
		return isAutoStart;
	}
	
	// 자동 출발 체크
	public static bool IsAutoStartBuy()
	{
		bool	isAutoStart = false;
		
		if(m_bAutoStartBuy > 0)
		{
			isAutoStart = true;
		}
		
		return isAutoStart;
	}
	
	// 맥스 패키지 구입했는지 체크
	public static bool IsMaxPackageBuy()
	{
		bool	isMaxBuy = false;
		
		if(m_bAutoStartBuy == 2)
		{
			isMaxBuy = true;
		}
		
		return isMaxBuy;
	}
	
	// 자동 출발 버튼 구입 설정
	public static void SetAutoStartBuy(byte bAutoStart)
	{
		m_bAutoStartBuy = bAutoStart;

		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["AutoStartBuy"].Value = m_bAutoStartBuy.ToString();
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}

	// 자동 출발 버튼(게임 아이콘) 설정
	public static void SetAutoStart(bool isAutoStart)
	{
		if(m_bAutoStartBuy == 0)
			return;
		
		m_bAutoStart = isAutoStart ? (byte)1 : (byte)0;
			
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["AutoStart"].Value = m_bAutoStart.ToString();
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	public static void RewardData(ArrayList arrData)
	{
		Define.Log("RewardData");
		
		int		nCoin = (int)(uint)arrData[0];
		int		nTicketValue = (int)(uint)arrData[1];
		string	strBobSlot = (string)arrData[2];
		string	strMembership = (string)arrData[3];
		m_strServerMsg = (string)arrData[4];
		
		if(strMembership.Contains("AdMob"))
		{
			SetAdMob();
			Define.Log2("RewardData = " + m_bAdMob);
			return;
		}
		
		// 코인 변경
		if(nCoin > 0)
		{
			SetCoin(nCoin);
		}
		
		// 티켓 변경
		if(nTicketValue > 0)
		{
			SetTicketValue(nTicketValue);
		}
		
		// 밥 슬롯 변경
		if(strBobSlot.Length > 0)
		{
			if(strBobSlot.Length == 5)
			{
				m_strSlotBob = strBobSlot;
				
				XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
				if(nodeList.Count > 0)
				{
					XmlAttributeCollection attributeCol = nodeList[0].Attributes;
					
					attributeCol["BobSlot"].Value = m_strSlotBob;
				}
			}
			else if(strBobSlot == "AutoStart")
			{
				m_bAutoStartBuy = (byte)1;
				
				XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
				if(nodeList.Count > 0)
				{
					XmlAttributeCollection attributeCol = nodeList[0].Attributes;
					
					attributeCol["AutoStartBuy"].Value = m_bAutoStartBuy.ToString();
				}
			}
		}
		
		// 회원권 변경
		if(strMembership.Length > 0)
		{
			m_strMembership = strMembership;
			
			XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
			if(nodeList.Count > 0)
			{
				XmlAttributeCollection attributeCol = nodeList[0].Attributes;
				
				attributeCol["Membership"].Value = m_strMembership;
			}
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	public static void InitData(ArrayList arrData)
	{
		m_strServerMsg = (string)arrData[0];
		m_nCoinValue = 100;
		m_nTicket = 5;
		m_strSlotBob = "05555";
		m_strMembership = "100000000000000";
		m_bAutoStartBuy = 0;
		m_bAutoStart = 0;
		m_bAdMob = 1;
			
		XmlNodeList nodeList = m_xmlBasicDoc.GetElementsByTagName("ImportData");
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
			attributeCol["Point"].Value = m_nCoinValue.ToString();
			attributeCol["Ticket"].Value = m_nTicket.ToString();
			attributeCol["BobSlot"].Value = m_strSlotBob;
			attributeCol["Membership"].Value = m_strMembership;
			attributeCol["AutoStartBuy"].Value = m_bAutoStartBuy.ToString();
			attributeCol["AutoStart"].Value = m_bAutoStart.ToString();
			attributeCol["AdMob"].Value = m_bAdMob.ToString();
		}
		
		SaveXMLData(m_szBasicData, m_xmlBasicDoc, m_xmlBasicDoc.GetType());
	}
	
	#endregion
	
	// 레이싱 데이터 저장
	private static int		m_nRacingCourse = -1;
	private static int		m_nGhostID = -1;
	private static ArrayList	m_alRacingData = new ArrayList();
	
	public static bool IsRacingData(int nSelCourse, int nRacingKind)
	{
		bool	isRacingData = false;
		
		if(m_nRacingCourse == nSelCourse && m_nGhostID == nRacingKind)
		{
			isRacingData = true;
		}
		
		return isRacingData;
	}
	
	public static ArrayList GetRacingData()
	{
		return m_alRacingData;
	}
	
	public static void SetRacingData(int nSelCourse, int nRacingKind, ArrayList alRacingData)
	{
		m_nRacingCourse = nSelCourse;
		m_nGhostID = nRacingKind;
		m_alRacingData = alRacingData;
	}
	#region AdMob 광고
	
	// AdMob UnitID
	public static string m_strAdMobUnitID = "YOUR_ADMOB_UNIT_ID";
	// AdMob 서버에서 상태 체크
	public static byte		m_bAdMob = 1;
	public static bool		m_isShowAdMob = false;			// 풀 광고 표시 여부
	public static bool		m_isInitAdMob = false;			// 광고 info 가져온 상태
	public static byte		m_bMainStatus = 0;
	
	public static void InitAdMob()
	{
		// 에디터에서 구동중
		if(Application.isEditor)
		{
			return;
		}
		
		Define.Log2("InitAdMob = " + m_bAdMob + " " + m_isInitAdMob);
		
		#if UNITY_ANDROID
		if(m_isInitAdMob)
			return;
		
		AdMobAndroid.init(m_strAdMobUnitID);
		AdMobAndroid.createBanner(m_strAdMobUnitID, AdMobAndroidAd.smartBanner, AdMobAdPlacement.bottomCenter);
		#endif
	}
	
	public static void InitCallBaclAdMob()
	{
		if(m_isInitAdMob == false)
		{
			m_isInitAdMob = true;
			HideBanner();
		}
	}
	
	public static bool ShowBanner()
	{
		bool	isShow = false;
		
		// 에디터에서 구동중
		if(Application.isEditor || !m_isInitAdMob)
		{
			return isShow;
		}
		
		#if UNITY_ANDROID
		AdMobAndroid.hideBanner(false);
		
		isShow = true;
		#endif
		
		return isShow;
	}
	
	public static void HideBanner()
	{
		// 에디터에서 구동중
		if(Application.isEditor || !m_isInitAdMob)
		{
			return;
		}
		
		#if UNITY_ANDROID
		AdMobAndroid.hideBanner(true);
		#endif
	}
	
	public static void ShowFullScreenBanner()
	{
		Define.Log2("ShowAdMob = " + m_bAdMob);
		
		if(m_bAdMob == 0 || Application.isEditor)
		{
			return;
		}
		
		#if UNITY_ANDROID
		AdMobAndroid.displayInterstital();
		
		m_isShowAdMob = false;
		#endif
	}
	
	public static void LoadFullScreenBanner()
	{
		Define.Log2("LoadingAdMob = " + m_bAdMob);

		if(m_bAdMob == 0 || Application.isEditor)
		{
			return;
		}
		
		#if UNITY_ANDROID
		AdMobAndroid.requestInterstital(m_strAdMobUnitID);
		#endif
	}
	
	#endregion
	
	#region 이전버전 Data.dat 관련 함수
	/* 이전버전 Data.dat 관련 함수 */
	private static string LoadXmlFromEncryptFile(SymmetricAlgorithm key)
    {
        string xml = string.Empty;
        
		if(!File.Exists(m_szOldBasicData))
			return string.Empty;
		
        using (FileStream fileStream = File.Open(m_szOldBasicData, FileMode.Open))
        {
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, key.CreateDecryptor(), CryptoStreamMode.Read))
            {
                using (StreamReader reader = new StreamReader(cryptoStream, Encoding.UTF8))
                {
                    try
                    {
                        xml = reader.ReadToEnd();
                    }
                    catch (System.Exception e)
                    {
                        Define.LogWarning(e.ToString());
                    }
                    finally
                    {
                        reader.Close();
                        cryptoStream.Close();
                        fileStream.Close();
                    }
                }
            }
        }
		
		return xml;
    }

    private static void SerializeEncryptObject(object _obj, System.Type type, SymmetricAlgorithm key)
    {
		using (FileStream fileStream = File.Open(m_szOldBasicData, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, key.CreateEncryptor(), CryptoStreamMode.Write))
            {
                using (StreamWriter writer = new StreamWriter(cryptoStream, Encoding.UTF8))
                {
                    try
                    {
                        XmlSerializerNamespaces _ns = new XmlSerializerNamespaces();
                        _ns.Add("", "");

                        XmlSerializer serializer = new XmlSerializer(type);

                        serializer.Serialize(writer, _obj, _ns);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogWarning(e.ToString());
                    }
                    finally
                    {
                        writer.Close();
                        cryptoStream.Close();
                        fileStream.Close();
                    }
                }
            }
        }
    }
	
	// 로드 기본 데이터 (이전버전)
    private static bool LoadOldBasicData()
    {
		bool	isLoad = false;
		
        XmlNodeList nodeList = m_xmlOldBasicDoc.GetElementsByTagName("ImportData");
		
		if(nodeList.Count > 0)
		{
			XmlAttributeCollection attributeCol = nodeList[0].Attributes;
			
	        if (attributeCol != null)
			{
				isLoad = true;
				
	            m_nCoinValue = int.Parse(attributeCol["Point"].Value);
	            m_nBobSelect = int.Parse(attributeCol["BobSelect"].Value);

				// 밥 슬롯이 없으면 제거(버전 1.2 이전에는 Slot 없고, 해당 탈것 최초 1회 구입이 컨셉이었다.)
				if(attributeCol["BobSlot"] == null || attributeCol["Membership"] == null)
				{
					m_strSlotBob = "05555";
					m_nBobSelect = 0;
					m_strMembership = "000000000000000";

					return false;
				}
					
	            m_strSlotBob = attributeCol["BobSlot"].Value;
	            m_strMembership = attributeCol["Membership"].Value;
				
				// 이전 버전에는 Ticket, EndTime이 없었다.
				if(attributeCol["Ticket"] == null || attributeCol["EndTime"] == null)
				{
					m_nTicket = 5;
					m_dbEndTime = DateTime.Now.ToOADate();
					
					return false;
				}
				
				m_nTicket = int.Parse(attributeCol["Ticket"].Value);
	            m_dbEndTime = double.Parse(attributeCol["EndTime"].Value);
				
				// 이전 버전에는 AutoStart가 없었다.
				if(attributeCol["AutoStartBuy"] == null || attributeCol["AutoStart"] == null)
				{
					m_bAutoStartBuy = (byte)0;
					m_bAutoStart = (byte)0;
					
					return false;
				}
				
	            m_bAutoStartBuy = byte.Parse(attributeCol["AutoStartBuy"].Value);
	            m_bAutoStart = byte.Parse(attributeCol["AutoStart"].Value);
				
				// 이전 버전에는 AdMob가 없었다.
				if(attributeCol["AdMob"] == null)
				{
					m_bAdMob = (byte)1;
					
					return false;
				}
				
	            m_bAdMob = byte.Parse(attributeCol["AdMob"].Value);
			}
		}

		return isLoad;
    }
    #endregion
}
