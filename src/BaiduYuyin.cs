/*
 * Drives speech recognition through the Android activity. It calls startRecord, stopRecord and
 * cancelRecord on the current UnityPlayer activity and handles the JSON strings that come back.
 * finishRecord and YuYinMag restore the record button when the error code is non-zero, and
 * GetValume drives the volume bars. YuYinMag also forwards a final result to the backend and to
 * BaiDuAI.GetAIText. Update mirrors BaiDuAI.isSaying so that the record controls are hidden while
 * the NPC speaks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class BaiduYuyin : MonoBehaviour
{
    public Text peopleSay;
    AndroidJavaClass jc;
    AndroidJavaObject jo;
    public bool isSaying;
    public BaiDuAI baiduAI;
    public GameObject _audio;
    public GameObject _audio1;
    public GameObject[] myVolume;
    public Text _volume;
    public GameObject StartRecord;
    public BaiDuVoice baiduVoice;
    string result_type;
    private string MicrophoneName = string.Empty;
    private bool isStartRecord = true;
    public string audioToString;
    // Use this for initialization
    void Start()
    {
        // The activity handle is set up in Start, so the record methods depend on Start having
        // run.
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    // Update is called once per frame
    void Update()
    {
        //如果说话合成就是true 否则就是false
        if (isSaying != baiduAI.isSaying)
        {
            isSaying = baiduAI.isSaying;
            CanSaying(isSaying);
        }
    }

    /// <summary>
    /// 取消说话 
    /// </summary>
    public void cancelRecord()
    {
        // Also clears the partial text shown from earlier results.
        jo.Call("cancelRecord");
        peopleSay.text = string.Empty;
    }
    /// <summary>
    /// 结束录音
    /// </summary>
    public void stopRecord()
    {
        jo.Call("stopRecord");
        Debug.Log("stopRecord ");
    }
    /// <summary>
    /// 开始录音
    /// </summary>
    public void startRecord()
    {
        // Hides the record button and shows both audio objects before asking the activity to
        // start.
        StartRecord.SetActive(false);
        _audio.SetActive(true);
        _audio1.SetActive(true);
        Debug.Log("startRecord");
        jo.Call("startRecord");
    }
    /// <summary>
    /// 结束录音的时候
    /// </summary>
    /// <param name="finish"></param>
    public void finishRecord(string finish)
    {
        Debug.Log("fiinish=" + finish);
        JsonData jd = JsonMapper.ToObject(finish);//JsonMapper框架解析包
        // Any non-zero error hides both audio objects and brings the record button back; a zero
        // error changes nothing.
        int err = int.Parse(jd["error"].ToString());
        if (err != 0)
        {
            _audio.SetActive(false);
            _audio1.SetActive(false);
            StartRecord.SetActive(true);
        }
    }
    private void GetValume(string myparams)
    {
        JsonData jd = JsonMapper.ToObject(myparams);//JsonMapper框架解析包
        // volume-percent feeds both the label and the bars; float.Parse throws if it is not
        // numeric.
        _volume.text = jd["volume-percent"].ToString();
        ShowVolume(float.Parse(jd["volume-percent"].ToString()));
    }
    private void YuYinMag(string msg)//最后识别到的语音
    {
        isStartRecord = true;
        Debug.Log("msg=====" + msg);//返回json数据
        // Partial results only update the label. The text is passed on only when result_type
        // contains final_result, and best_result is read again for it.
        JsonData jd = JsonMapper.ToObject(msg);//JsonMapper框架解析包
        int err = int.Parse(jd["error"].ToString());
        if (err == 0)
        {
            peopleSay.text = jd["best_result"].ToString();
            result_type = jd["result_type"].ToString();//判断是否结束
            if (result_type.Contains("final_result"))
            {
                audioToString = jd["best_result"].ToString();
                StartCoroutine(UpLoadAudioToString(audioToString));
                // When BaiDuVoice is disabled, GetAIText reads audioToString from this component,
                // so it is assigned first.
                baiduAI.GetAIText();
            }
        }
        else
        {
            _audio.SetActive(false);
            _audio1.SetActive(false);
            StartRecord.SetActive(true);
            Debug.Log("EvveTra's speak Error=" + msg);
        }
    }

    public void CanSaying(bool isSaying)
    {
        if (isSaying)//如果npc还在说话
        {
            StartRecord.SetActive(false);
            _audio.SetActive(false);
        }
        else
        {
            StartRecord.SetActive(true);
            _audio.SetActive(true);
        }
    }
    #region 显示波浪形状
    /// <summary>
    /// 根据音量大小来显示声波的高度
    /// </summary>
    /// <param name="volume">录音的音量</param>
    public void ShowVolume(float volume)
    {
        // Uses the same prefix-of-bars mapping as BaiDuVoice.ShowVolume, except that one bar
        // lights for any level above 0. For example, 25 lights bars 0 to 2.
        if (volume > 60)
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                myVolume[i].gameObject.SetActive(true);
            }
        }
        else if (volume > 50)
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                if (i == 0 || i == 1 || i == 2 || i == 3 || i == 4 || i == 5)
                {
                    myVolume[i].gameObject.SetActive(true);
                }
                else
                {
                    myVolume[i].gameObject.SetActive(false);
                }
            }
        }
        else if (volume > 40)
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                if (i == 0 || i == 1 || i == 2 || i == 3 || i == 4)
                {
                    myVolume[i].gameObject.SetActive(true);
                }
                else
                {
                    myVolume[i].gameObject.SetActive(false);
                }
            }
        }
        else if (volume > 30)
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                if (i == 0 || i == 1 || i == 2 || i == 3)
                {
                    myVolume[i].gameObject.SetActive(true);
                }
                else
                {
                    myVolume[i].gameObject.SetActive(false);
                }
            }
        }
        else if (volume > 20)
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                if (i == 0 || i == 1 || i == 2)
                {
                    myVolume[i].gameObject.SetActive(true);
                }
                else
                {
                    myVolume[i].gameObject.SetActive(false);
                }
            }
        }
        else if (volume > 10)
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                if (i == 0 || i == 1)
                {
                    myVolume[i].gameObject.SetActive(true);
                }
                else
                {
                    myVolume[i].gameObject.SetActive(false);
                }
            }
        }
        else if (volume > 0)
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                if (i == 0)
                {
                    myVolume[i].gameObject.SetActive(true);
                }
                else
                {
                    myVolume[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < myVolume.Length; i++)
            {
                myVolume[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
    /// <summary>
    /// 将识别到的文本上传到服务器
    /// </summary>
    public IEnumerator UpLoadAudioToString(string Peoplesay)
    {
        // Sends the robot uid, the escaped text, device type 3 and the robot number to the
        // backend; the reply is not read.
        WWW www = new WWW(GameContrl.address_s[0] + "/Index/Member/appspeak_content?uid=" + GameContrl.myRobotid + "&speak_content=" + WWW.EscapeURL(Peoplesay) + "&deviceType=3&number=" + GameContrl.Robotid);
        yield return www;
    }
}
