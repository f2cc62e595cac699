/*
 * Downloads a JSON map of resource ids to version numbers for this robot and answers version
 * lookups from it. The static accessor returns the instance set in Start. DownVersion must finish,
 * which isLoad signals, before GetVersion can find anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class VersionManager : MonoBehaviour {
    private JsonData versonInfo;
    public bool isLoad;
    private static VersionManager versionManager;

    public static VersionManager GetVersionManager() {
        return versionManager;
    }

    // Use this for initialization
    void Start() {
        // Only the last instance to start is kept, and GetVersionManager returns null until a
        // Start has run.
        versionManager = this;
    }

    // Update is called once per frame
    void Update() {

    }
    public IEnumerator DownVersion() {
        WWW www = new WWW(GameContrl.address_s[0] + "/Index/Member/appresource_version?uid=" + GameContrl.myRobotid);
        Debug.Log("版本号地址： \n" + www.url);
        yield return www;
        string ConfigurationFile = www.text;//获取PHP返回的字符串

        // Carriage returns, newlines and spaces are all stripped, including any inside JSON string
        // values.
        ConfigurationFile = ConfigurationFile.Replace("\r", string.Empty);
        ConfigurationFile = ConfigurationFile.Replace("\n", string.Empty);
        ConfigurationFile = ConfigurationFile.Replace(" ", string.Empty);
        Debug.Log("版本号=" + ConfigurationFile);
        if (ConfigurationFile != null && ConfigurationFile != string.Empty) {
            // Malformed JSON makes ToObject throw, which ends the coroutine with isLoad still
            // false.
            versonInfo = JsonMapper.ToObject(ConfigurationFile);
            isLoad = true;

        }

    }

    public int GetVersion(string ID) {
        // Returns -1 for an empty id, a missing or empty entry, a value int.Parse rejects, or data
        // not yet loaded; e.g. with {"7":"3"}, "7" gives 3 and "8" gives -1.
        int result = -1;
        if (ID == null || ID == string.Empty) {
            Debug.Log("获取版本号时ID为空");
        }
        else {

            try {
                if (versonInfo[ID] != null && versonInfo[ID].ToString() != string.Empty) {

                    result = int.Parse(versonInfo[ID].ToString());
                    return result;
                }
                else {
                    Debug.Log("versonInfo[" + ID + "]中值为空");
                }

            }
            catch (Exception e) {
                Debug.Log(e.Message);
                Debug.Log("JSON中不存在版本号为" + ID + "的值");

            }
        }
        return result;


    }

}
