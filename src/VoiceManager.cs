/*
 * Picks the recogniser at Awake by disabling BaiDuVoice and enabling BaiduYuyin, so BaiDuAI reads
 * its text from BaiduYuyin.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class VoiceManager : MonoBehaviour//用来在识别在线 还是离线
{
    public BaiDuVoice baiduVoice;
    public BaiduYuyin baiduYuYin;
    void Awake()
    {
        baiduVoice.enabled = false;
        baiduYuYin.enabled = true;
    }
}
