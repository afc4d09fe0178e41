/*
 * Loads a recorded replay from an XML file into a list of ReplayData frames. LoadFileData builds a
 * path for the current platform. LoadXMLData reads the text from Resources on Android and from
 * disk elsewhere. The private LoadFileData then turns the ReplayData count and each Data_i element
 * into frames. Parse errors are logged, not thrown, so the list returned may be empty or hold only
 * the frames parsed before the error.
 */
using UnityEngine;
using System.IO;
using System.Collections;                   // ArrayList
using System.Xml;
using System.Globalization;              // CultureInfo

public class EventPlayData
{
    public EventPlayData()
    {
    }

    /// <summary>
    /// On iOS the last five characters of dataPath and then its last path segment are removed, and
    /// Documents/&lt;name&gt;.xml is used under what remains. On Android the bare name is returned,
    /// because Resources.Load takes a name without an extension. Elsewhere the result is
    /// &lt;dataPath&gt;/Resources/&lt;name&gt;.xml: the LastIndexOf step cuts the trailing slash
    /// before Path.Combine.
    /// </summary>
    public string PathForDocumentsFile(string fileName)
    {
        string filePath = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            filePath = filePath.Substring(0, filePath.LastIndexOf("/"));
            filePath = Path.Combine(Path.Combine(filePath, "Documents"), fileName);
            filePath += ".xml";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            filePath = fileName;
        }
        else
        {
            filePath = Application.dataPath + "/Resources/";
            filePath = filePath.Substring(0, filePath.LastIndexOf("/"));
            filePath = Path.Combine(filePath, fileName);
            filePath += ".xml";
        }
        return filePath;
    }

    public ArrayList LoadFileData(string strFileName)
    {
        string filePath = string.Empty;
        filePath = PathForDocumentsFile(strFileName);
        return LoadXMLData(filePath, 1000u);
    }

    public ArrayList LoadXMLData(string strPath, uint dwLoadKind)
    {
        ArrayList alXMLData = new ArrayList();

        if (Application.platform == RuntimePlatform.Android)
        {
            // Resources.Load returns null when no such asset exists, and the list then stays
            // empty.
            TextAsset textAssetObj = Resources.Load(strPath, typeof(TextAsset)) as TextAsset;
            if (textAssetObj != null)
            {
                string strXml = textAssetObj.text;
                if (strXml.Length > 0)
                {
                    // The asset text is encoded back to UTF-8 bytes so XmlDocument.Load can read
                    // it from a stream.
                    byte[] byData = System.Text.Encoding.UTF8.GetBytes(strXml);
                    MemoryStream stream = new MemoryStream(byData);

                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver set, external references in the file, such as a DTD, are
                    // not fetched.
                    xmlDoc.XmlResolver = null;

                    try
                    {
                        xmlDoc.Load(stream);
                        LoadFileData(xmlDoc, alXMLData);
                    }
                    catch (System.Exception e)
                    {
                        Define.LogWarning(e.ToString());
                    }
                    finally
                    {
                        stream.Close();
                    }
                }
            }
        }
        else
        {
            // A missing file is not treated as an error: the caller gets an empty list.
            if (!File.Exists(strPath))
            {
                return alXMLData;
            }

            FileStream fsObj = File.Open(strPath, FileMode.Open);
            if (fsObj != null)
            {
                StreamReader srObj = new StreamReader(fsObj, System.Text.Encoding.UTF8);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                try
                {
                    xmlDoc.LoadXml(srObj.ReadToEnd());
                    LoadFileData(xmlDoc, alXMLData);
                }
                catch (System.Exception e)
                {
                    Define.LogWarning(e.ToString());
                }
                finally
                {
                    // Closed in finally so the file is released even when parsing fails.
                    srObj.Close();
                    fsObj.Close();
                }
            }
        }
        return alXMLData;
    }

    // 파일읽기
    private static bool LoadFileData(XmlDocument xmlDoc, ArrayList alXMLData)
    {
        // Only the first ReplayData element is read. Its Count attribute sets how many Data_i
        // elements follow: Count="3" reads Data_0, Data_1 and Data_2. Frames are appended as they
        // are parsed. A missing element or attribute, or a malformed number, raises an exception
        // that the caller logs, and the frames read before it stay in the list.
        XmlNodeList nodeList = xmlDoc.GetElementsByTagName("ReplayData");
        if (nodeList == null)
        {
            return false;
        }

        XmlAttributeCollection attrCollection = nodeList[0].Attributes;
        if (attrCollection == null)
        {
            return false;
        }

        int nCount = int.Parse(attrCollection["Count"].Value);

        for (int i = 0; i < nCount; i++)
        {
            string strData = "Data_" + i.ToString();
            XmlNodeList subNodeList = null;
            subNodeList = xmlDoc.GetElementsByTagName(strData);
            if (subNodeList == null)
            {
                break;
            }

            XmlAttributeCollection subAttrCollection = subNodeList[0].Attributes;
            if (subAttrCollection == null)
            {
                break;
            }

            ReplayData playData = new ReplayData();
            playData.m_nRecordTime = int.Parse(subAttrCollection["RecordTime"].Value);
            // Floats are parsed with the invariant culture, so a '.' decimal point still parses on
            // devices whose locale uses a comma.
            Vector3 v3Position = new Vector3(float.Parse(subAttrCollection["PositionX"].Value, CultureInfo.InvariantCulture), float.Parse(subAttrCollection["PositionY"].Value, CultureInfo.InvariantCulture), float.Parse(subAttrCollection["PositionZ"].Value, CultureInfo.InvariantCulture));
            playData.m_v3ReplayPosition = v3Position;
            // RotationA becomes the w component of the quaternion.
            Quaternion rotQuaternion = new Quaternion(float.Parse(subAttrCollection["RotationX"].Value, CultureInfo.InvariantCulture), float.Parse(subAttrCollection["RotationY"].Value, CultureInfo.InvariantCulture), float.Parse(subAttrCollection["RotationZ"].Value, CultureInfo.InvariantCulture), float.Parse(subAttrCollection["RotationA"].Value, CultureInfo.InvariantCulture));
            playData.m_rotReplayRotation = rotQuaternion;
            playData.m_fSpeed = float.Parse(subAttrCollection["Speed"].Value, CultureInfo.InvariantCulture);
            playData.m_strReplayAniName = subAttrCollection["AniName"].Value;
            playData.m_nReplayAniFrame = int.Parse(subAttrCollection["ReplayAniFrame"].Value);
            playData.m_dwKeyInput = uint.Parse(subAttrCollection["KeyInput"].Value);
            playData.m_dwEffecOn = uint.Parse(subAttrCollection["EffecOn"].Value);
            playData.m_fCharAngle = float.Parse(subAttrCollection["CharAngle"].Value, CultureInfo.InvariantCulture);
            playData.m_fDistance = float.Parse(subAttrCollection["Distance"].Value, CultureInfo.InvariantCulture);
            // GameState is stored in the file as the enum's integer value.
            playData.m_eGameState = (GAME_STATE)(int.Parse(subAttrCollection["GameState"].Value));

            alXMLData.Add(playData);
        }

        Define.Log("LoadXML EventData Count = " + alXMLData.Count);
        // True when at least one frame was read.
        return alXMLData.Count > 0 ? true : false;
    }
}
