using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Act;
using Act.Extensions;
using XML.Extensions;

/// <summary>
/// Xmlの読み込みを行う
/// </summary>

using UnityEngine;
public class LoadXmlUtility
{
    #region Events
    public delegate void SetSettings(XmlDocument document);
    public delegate void FaildSettings(string err);
    public static event System.Action OnLoadTimeout;
    #endregion

    #region Variable
    //XML
    static XmlDocument doc;

    public static bool IsLoadComplete { get; private set; }
    public static bool IsTimeout { get; private set; }
    #endregion

    #region Method

    public static IEnumerator ILoad(bool ischeck)
    {
        if (ischeck)
        {
            System.DateTime nowtime = System.DateTime.Now;
            string str = PlayerPrefs.GetString("getSettingXmlTime", "01/01/2000 00:00:00");
            System.DateTime lasttime = System.DateTime.Parse(str);
            int result = System.DateTime.Compare(System.DateTime.Now.AddMinutes(-1), lasttime);
            if (result < 0)
            {
                XMLDebug.Log("LoadXml:dont update");
                yield break;
            }
            else
            {
                XMLDebug.Log("LoadXml:start update");
                PlayerPrefs.SetString("getSettingXmlTime", nowtime.ToString());
            }
        }

        //動的XMLファイルへのパス規約
        if (doc == null)
        {
            doc = new XmlDocument();
        }

        var xmlurl = "init_and.php";

        string url = ServerExamination.BaseURL + xmlurl + "?version=" + Constans.バージョン;
        XMLDebug.Log("XMLFilePath------------>" + url);

        //動的XMLファイルの読み込み
        using (WWW www = new WWW(url))
        {
            //Load時間を計測し、タイムアウト値を超えていたら強制終了
            yield return ResponceCheckForTimeOutWWW(www, 10);
            if (www.isDone)
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    XMLAnalysis(www.text);
                }
                else
                {
                    XMLDebug.LogError(www.error);
                }
            }
            else
            {
                XMLDebug.LogError("File Not Found");
            }
        }
        yield return null;
    }

    public static IEnumerator ILoad()
    {
        yield return ILoad(false);
        yield break;
    }

    static IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
    {
        float requestTime = Time.time;
        IsTimeout = false;
        while (www.isDone == false)
        {
            if (Time.time - requestTime < timeout)
                yield return null;
            else
            {
                IsTimeout = true;
                XMLDebug.LogWarning("XML Timeout: " + www.url);
                if (OnLoadTimeout != null)
                {
                    OnLoadTimeout();
                }
                break;
            }
        }
        yield return null;
    }

    /// <summary>
    /// XML解析
    /// </summary>
    /// <param name="data"></param>
    private static void XMLAnalysis(string data)
    {
        try
        {
            doc.LoadXml(data);

            //設定読み込み成功のトリガー
#if UNITY_EDITOR
            Debug.Log("XML--->Succeed!!");
#endif
            Success(doc);
        }
        catch (IOException exception)
        {
            Faild(XMLExtension.StringBuild("LoadXML Err!!!\n", exception.Message));
        }
        catch (System.Exception exception)
        {
            Faild(XMLExtension.StringBuild("LoadXML Err!!!\n", exception.Message));
        }
    }

    /// <summary>
    /// 成功
    /// </summary>
    /// <param name="document"></param>
    private static void Success(XmlDocument document)
    {
        var datas = ActDataUtility.GetAssetData.GetDatas;

        for (int i = 0; i < datas.Length; i++)
        {
            if (doc == null)
            {
                continue;
            }
            Data data = datas[i];

            if (data.LoadType == LOAD_TYPE.OFF || data.Key == "None")
            {
                continue;
            }

            if (data.DeviceType == DEVICE_TYPE.IOS)
            {
                continue;
            }

            string hierarchy = data.DataType == DATA_TYPE.APPLI ? "settings/" : "settings/game/";
            var path = PublicMethod.StringBuild(hierarchy, data.Key);

            var result = string.Empty;

            try
            {
                result = XMLExtension.StringParse(doc, path);
            }
            catch(XmlException exception)
            {
                Faild(XMLExtension.StringBuild("SetValue Err!!!\n", exception.Message));
            }

            //結果が空出ない場合値をセットする
            if(!string.IsNullOrEmpty(result))
                data.SetValue(result);
        }
    }

    private static void Faild(string err)
    {
        Debug.LogWarning(err);
    }
#endregion
}
