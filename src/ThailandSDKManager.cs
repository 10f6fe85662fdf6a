/*
 * Sets up the Android account flow. On Awake it adds a ThailandFaceBook to the same object and
 * keeps both across scene loads. It builds the account request from saved credentials and the
 * device info that ThailandFaceBook holds, and it configures AppsFlyer tracking.
 */
using System.Text;
using UnityEngine;

public class ThailandSDKManager : MonoBehaviour
{

    public static ThailandSDKManager instance = null;
    /// <summary>
    /// 创建的时候创建
    /// </summary>
    void Awake()
    {
        instance = this;
        // Adding the component here makes ThailandFaceBook.instance available before getAccoutMsg
        // reads its device fields.
        gameObject.AddComponent<ThailandFaceBook>();
        DontDestroyOnLoad(gameObject);
    }

    public CGAccountNamePassword getAccoutMsg()
    {
        string name = PlayerPrefs.GetString(E_LOCAL_DATA.th_name.ToString());
        if (string.IsNullOrEmpty(name))
        {
            name = string.Empty;
        }
        string psw = PlayerPrefs.GetString(E_LOCAL_DATA.th_psw.ToString());
        if (string.IsNullOrEmpty(psw))
        {
            psw = string.Empty;
        }
        // A missing saved name or password becomes an empty string; the device fields stay empty
        // until SetAndroidInfo has run.
        return new CGAccountNamePassword()
        {
            name = name,
            password = psw,
            diveceID = ThailandFaceBook.instance.AndroidIMEI,
            clientVersion = ThailandFaceBook.instance.AndroidVersion,
            model = ThailandFaceBook.instance.AndroidModeol
        };
    }

    /// <summary>
    /// 初始化AppsFlyer
    /// </summary>
    public void initAppsFlyer()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("");
        AppsFlyer.setIsDebug(true);
        AppsFlyer.getConversionData();
        AppsFlyer.setIsSandbox(true);
        AppsFlyer.trackAppLaunch();
    }

    public void switchAppsFlyerSet(string content)
    {
        // Bit 0 sets debug and bit 1 sets sandbox, so "3" turns both on and "2" only sandbox;
        // non-numeric text makes int.Parse throw.
        int num = int.Parse(content);
        AppsFlyer.setIsDebug((num & 1) == 1);
        AppsFlyer.setIsSandbox((num & 2) >= 2);
    }

    /// <summary>
    /// 设置游戏的参数
    /// </summary>
    public void setGameParams()
    {
        using (var javaPackage = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = javaPackage.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            string ver = PlayerPrefs.GetInt(E_LOCAL_DATA.ver.ToString()).ToString();
            activity.Call<string>("setGameParams", ver, MyPlayerInfo.Instance().Account, " Level:" + GameInfo.Instance().LevelID);
        }
    }
}
