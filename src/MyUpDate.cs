/*
 * Checks a server for a newer app build and, when one is offered, drives the update screens
 * through download and install. Start reads the stored robot ID, hashes it with a salt and
 * launches UpdateApp, which posts the app ID, current version and both ID values; SetValue parses
 * the JSON reply into shared fields and may show updateUI. The YES button starts DownLoadNewApk,
 * which reuses an existing file of the same name or downloads apk_url and saves it under apkPath;
 * OK then hands that file to Android's package installer through InstallAPK. SetValue must have
 * filled apk_url and apkName before YES and OK are used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.IO;
using System.Text;
using LitJson;

public class MyUpDate : MonoBehaviour
{
    public GameObject updateUI;
    public GameObject finishUpdate;
    public GameObject DownLoading;
    public SaveFiles saveFiles;
    public GameObject showApkPath;
    //保存版本码信息
    private string myVersion;
    private string RobotID;
    private string RobotID_Md5;
    //APK存储路径
    private string apkPath;
    //apkname
    private string apkName;
    private string code;
    private string msg;
    private string type;
    private string version_code;
    private string upgrade_point;
    private string apk_url;
    private string is_upload;

    void Start()
    {
        // 获取机器人ID
        RobotID = PlayerPrefs.GetString("robotID");
        //计算md5值
        RobotID_Md5 = Md5.Md5Sum(RobotID + "SECRET_SALT");
        // 获取版本信息
        myVersion = Application.version;
        //检查更新
        StartCoroutine(UpdateApp());
        // Assigned after StartCoroutine, but the coroutine pauses at its request first, so this is
        // set before any reply reaches SetValue.
        apkPath = Application.persistentDataPath + "/../apk";
    }
    public IEnumerator UpdateApp()
    {
        //传值
        WWWForm form = new WWWForm();
        form.AddField("app_id", 5);
        form.AddField("version_code", myVersion);
        form.AddField("did", RobotID);
        form.AddField("encrypt_did", RobotID_Md5);

        //返回值
        WWW www = new WWW(GameContrl.address_s[0] + "/Index/Member/app_update_version", form);

        yield return www;
        Debug.Log("更新返回=" + www.text);
        // Only a reply with no error and a non-empty body other than the literal "null" is parsed;
        // otherwise nothing is shown.
        if (www.error == string.Empty || www.error == null)
        { 
            if (www.text != "null" && www.text != string.Empty && www.text != null)
            {
                SetValue(www.text);
            }
        }
    }

    public void SetValue(string myValue)
    {
        //解析返回值,设置相关信息
        JsonData jd = JsonMapper.ToObject(myValue);
        code = jd["code"].ToString();
        msg = jd["msg"].ToString();
        // Contains rather than equality, so any code string holding "200" counts as success.
        if (code.Contains("200"))
        {
            type = jd["data"]["type"].ToString();
            version_code = jd["data"]["version_code"].ToString();
            upgrade_point = jd["data"]["upgrade_point"].ToString();
            apk_url = jd["data"]["apk_url"].ToString();
            is_upload = jd["data"]["is_upload"].ToString();
            // apk_name is optional; if absent, apkName keeps whatever value it already had.
            if (jd["data"]["apk_name"] != null)
            {
                string name = jd["data"]["apk_name"].ToString();
                // A rejected name returns before the is_upload check, so the update screen stays
                // hidden.
                if (!IsPlainFileName(name))
                {
                    Debug.Log("Invalid apk_name = " + name);
                    return;
                }
                apkName = name;
                Debug.Log("保存的APPName = " + apkName);
            }
            // Also a Contains check, so for example both "1" and "10" pass.
            if (is_upload.Contains("1"))
            {
                Debug.Log("APK_URL=" + apk_url);
                if (apk_url != string.Empty && apk_url != null)
                {
                    //显示更新界面
                    updateUI.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Accepts only a bare file name: "app.apk" passes, while "../app.apk" or "a\b.apk" fail on the
    /// separator checks, and the Path.GetFileName comparison rejects any other separator the
    /// platform recognises.
    /// </summary>
    private static bool IsPlainFileName(string name)
    {
        return !string.IsNullOrEmpty(name)
            && name != "." && name != ".."
            && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0
            && Path.GetFileName(name) == name;
    }

    public void NO()
    {
        //不更新
        updateUI.gameObject.SetActive(false);
    }
    //更新
    public void YES()
    {
        // The download runs as a coroutine, so these panels switch at once and DownLoadNewApk
        // swaps them again when it ends.
        StartCoroutine(DownLoadNewApk());
        updateUI.SetActive(false);
        DownLoading.SetActive(true);
    }
    public void OK()
    {
        finishUpdate.SetActive(false);
        // The path joins apkPath and the apkName from SetValue, matching where DownLoadNewApk
        // saved the file.
        showApkPath.SetActive(true);
        //执行升级
        InstallAPK(apkPath + "/" + apkName);
    }

    public IEnumerator DownLoadNewApk()
    {
        // A file already at the target path is taken as the finished download, so no request is
        // made.
        if (saveFiles.Exists(apkPath + "/" + apkName))
        {
            Debug.Log("There is a same name Apk");
            DownLoading.SetActive(false);
            finishUpdate.SetActive(true);
        }
        else
        {
            //开始下载
            Debug.Log("Begain DownLoadNewApk====");
            WWW www = new WWW(apk_url);
            yield return www;
            Debug.Log("Finish DownLoadNewApk====");
            // On failure the update prompt reappears, letting the user start again through YES.
            if (www.error != null && www.error != string.Empty)
            {
                Debug.Log("DownLoadNewApk error ==" + www.error);
                DownLoading.SetActive(false);
                updateUI.SetActive(true);
                yield break;
            }
            //APK输出到本地
            saveFiles.SaveAllFiles(apkPath, www.bytes, apkName);
            DownLoading.SetActive(false);
            finishUpdate.SetActive(true);
        }
    }
    /// <summary>
    /// Builds an ACTION_VIEW intent with the APK MIME type and a file URI, then starts it from
    /// Unity's current activity; any exception is logged and gives false.
    /// </summary>
    public bool InstallAPK(string path)
    {
        try
        {
            AndroidJavaClass intent = new AndroidJavaClass("android.content.Intent");
            string ACTION_VIEW = intent.GetStatic<string>("ACTION_VIEW");
            int FLAG_ACTIVITY_NEW_TASK = intent.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);

            AndroidJavaObject file = new AndroidJavaObject("java.io.File", path);
            AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject urifile = uri.CallStatic<AndroidJavaObject>("fromFile", file);
            intentObject.Call<AndroidJavaObject>("setDataAndType", urifile, "application/vnd.android.package-archive");

            // 添加flag，在新任务中打开安装界面
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("startActivity", intentObject);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Error:" + e.Message + " -- " + e.StackTrace);
            return false;
        }
    }
}
