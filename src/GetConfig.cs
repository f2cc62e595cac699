/*
 * Builds the server address list, registers the device with the API and, on a valid reply, stores
 * its ids in PlayerPrefs and loads scene HS1. Start sets the FirstOpen flag and runs LoadConfig,
 * which splits a fixed comma-separated string into config and waits 60 s and starts itself again
 * while the network is unreachable. GetRobotID sends the device id, camera count, app version and
 * OS to get_configs. It passes the reply to SaveSomeConfig, reports the last close time to
 * quit_record and then loads the scene. A request error leads back to LoadConfig after 60 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

/// <summary>
///获取配置信息，包含如下
///1.该机器人服务器地址
///2.该机器人ID，若服务器端没有，就向服务器注册，让服务器返回ID
///3.包含服务器资源包地址
/// </summary>
public class GetConfig : MonoBehaviour {

    /// <summary>
    /// Filled from log_number by SaveSomeConfig, then saved under openAppTimes.
    /// </summary>
    private int openAppTimes;//APP累计启动次数
    private string streamingPath;

    private string allConfig;
    private string[] config;

    private string operatingSystem;    //操作系统类型
    private string robotID; //机器人id
    /// <summary>
    /// Holds the raw reply text at first, then the number field once SaveSomeConfig has parsed it.
    /// </summary>
    private string myRobotID; //机器人id
    private string serverName;

    /// <summary>
    /// Sent as deviceType in both the registration and quit_record queries.
    /// </summary>
    private string deviceType = "3";//设备类型---机器人






    private void Start() {
        PlayerPrefs.SetFloat("FirstOpen", 1);

        streamingPath = Application.streamingAssetsPath;
        StartCoroutine(LoadConfig());
    }



    /// <summary>
    /// 读取启动APP时服务器的选择
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetSeverName() {

        // Only the text "0" or "1" sets serverName; any other content leaves it unchanged.
        WWW www = new WWW(streamingPath + "/ServerName.txt");
        yield return www;
        string chooseServer = www.text;
        if (chooseServer != null && chooseServer != string.Empty) {

            if (chooseServer == "0") //安卓测试服
            {

                Debug.Log("选择的服务器为安卓测试服=" + chooseServer);
                serverName = "AndroidCeShiConfig.txt";
            }

            else if (chooseServer == "1")//安卓正式服
            {
                Debug.Log("选择的服务器为安卓正式服=" + chooseServer);
                serverName = "AndroidConfig.txt";
            }
        }

    }
    public IEnumerator LoadConfig() {

        allConfig = "http://api.example,http://assets.example/AppAssetBundleBuilder/,0";
        // The split gives three entries, and only config[0], the API base, is used in this class.
        config = allConfig.Split(",".ToCharArray());
        // Written before the reachability check, so every retry writes it again.
        PlayerPrefs.SetString("address", allConfig);

        //第一行为url,第二行为素材包地址
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Debug.Log("启动时网络连接失败，60s后尝试重新连接");
            // After the wait a fresh LoadConfig coroutine starts, and this one then ends.
            yield return new WaitForSeconds(60);
            StartCoroutine(LoadConfig());
        }
        else {

            StartCoroutine(GetRobotID());
        }
    }


    /// <summary>
    /// 获取机器ID
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetRobotID() {
        operatingSystem = SystemInfo.operatingSystem;
        robotID = SystemInfo.deviceUniqueIdentifier;//从设备获取id
        // Hyphens are removed, e.g. a-b-c becomes abc, and that value is sent as uid and stored as
        // robotID.
        robotID = robotID.Replace("-", string.Empty);

        Debug.Log("robotID=" + robotID);
        Debug.Log("机器系统类型=" + operatingSystem);

        string version = Application.version;//获取版本号
        WebCamDevice[] devices = WebCamTexture.devices;
        //将机器人ID存储到本地以便查错
        PlayerPrefs.SetString("robotID", robotID);

        string lastCloseAppTime = PlayerPrefs.GetString("lastCloseAppTime");
        Debug.Log("lastCloseAppTime=" + lastCloseAppTime);



        // Only the OS string is URL-escaped; Time.time is appended as time, so URLs from separate
        // attempts differ.
        WWW wwwRegister = new WWW(config[0] + "/Index/Member/get_configs?uid=" + robotID + "&deviceType=" + deviceType + "&cameraNum=" + devices.Length + "&MicNum=1&sversion=" + version + "&operatingSystem=" + WWW.EscapeURL(operatingSystem)+"&time="+ Time.time);
        yield return wwwRegister;

        // Only a null or empty error counts as success; any other error takes the 60 s retry path.
        if (wwwRegister.error == null || wwwRegister.error == string.Empty) {
            myRobotID = wwwRegister.text;
            Debug.Log("注册URL=" + wwwRegister.url);
            Debug.Log("myRobotID=" + myRobotID);
            // A reply that is empty or contains the marker phrase ends the coroutine without
            // saving, retrying or loading a scene.
            if (!myRobotID.Contains("请勿非法操作") && myRobotID.Length > 0) {
                // SaveSomeConfig replaces myRobotID with the parsed number field, so the stored
                // myRobotId and the quit_record uid use that value, not the raw JSON.
                SaveSomeConfig(myRobotID);
                PlayerPrefs.SetInt("openAppTimes", openAppTimes);
                PlayerPrefs.SetString("myRobotId", myRobotID);
                //开机登陆时进行判断，上次关机时间和退出服务的时间
                WWW www0 = new WWW(config[0] + "/Index/Member/quit_record?uid=" + myRobotID + "&number=" + robotID + "&deviceType=" + deviceType + "&quittime=" + lastCloseAppTime);
                // The scene load waits for quit_record to finish, but its response is not checked.
                yield return www0;
                SceneManager.LoadSceneAsync("HS1");//初始化完毕进入游戏
            }

        }
        else {
            Debug.Log("GetConfig error ==" + wwwRegister.error + "  Url=" + wwwRegister.url);
            // A failed registration is tried again after 60 s, as an offline start is.
            yield return new WaitForSeconds(60);
            StartCoroutine(LoadConfig());

        }
    }


    /// <summary>
    /// 将服务器端获取要使用的信息保存
    /// </summary>
    /// <param name="config"></param>
    public void SaveSomeConfig(string config) {

        // E.g. {"number":"42","log_number":"7"} gives myRobotID 42 and openAppTimes 7; a
        // non-integer log_number makes int.Parse throw, which ends GetRobotID before anything is
        // saved or a scene loads.
        JsonData itemData = JsonMapper.ToObject(config);
        myRobotID = itemData["number"].ToString();
        openAppTimes = int.Parse(itemData["log_number"].ToString());
        Debug.Log("openAppTimes=" + openAppTimes);
    }
}
