/*
 * Runs one conversational turn for the NPC. At Awake it fetches an access token, then sends the
 * recognised speech text to Baidu's UNIT dialogue service, picks a reply and an animation, and
 * speaks the reply through Baidu text-to-speech. getAIText reads the text from whichever
 * recogniser component is enabled. For built-in FAQ intents it uses UNIT's own answer; otherwise
 * it asks the app backend through GetVerbalTrickAndAnim. PlayVoice downloads the audio, swaps the
 * NPC face, plays the clip and holds isSaying true until playback ends. The intent, word_slot,
 * original_word and npcAnim fields carry one turn's result from getAIText to the backend request
 * and to the animation that plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class BaiDuAI : MonoBehaviour
{
    /// <summary>
    /// Shared by every UNIT and text-to-speech request built here. getAccessToken overwrites it
    /// once the OAuth reply arrives, so requests made before that use the initial value.
    /// </summary>
    public static string TOKEN = "YOUR_ACCESS_TOKEN";

    static string clientId = "YOUR_CLIENT_ID";
    static string clientSecret = "YOUR_CLIENT_SECRET";
    public static bool startTalk = true;
    /// <summary>
    /// Empty on the first turn. After each satisfied reply it holds the session id UNIT returned,
    /// so later queries continue the same dialogue.
    /// </summary>
    string session_id = string.Empty;
    public AudioSource playAiSay;
    public Text yitu1;
    public Text yitu;//意图
    public Text cicao;//词槽
    public Text cicaoneirong;//词槽内容
    public Text fanhuihuashu;//返回话术
    /// <summary>
    /// noIntentionLenth and noIntentionNum drive the round-robin over noIntention in NoIntention.
    /// </summary>
    int noIntentionLenth;
    int noIntentionNum;
    string[] noIntention = { "我忘记了，你说的什么，能告诉我吗？", "对不起，我还没有记起来。", "我的记忆正在慢慢回来，等一下行吗？", "你是谁，希望你不要嫌弃我" };//没有意图默认回复这4句话
    public BaiduYuyin baiduVoice;
    public BaiDuVoice baiduVoice0;
    public string say;
    public string intent;
    public string word_slot;//词槽
    public string original_word;
    /// <summary>
    /// Animation for the next spoken reply. PlayVoice plays it and clears it, but only after a
    /// successful download.
    /// </summary>
    public string npcAnim;
    public AcquireRole acq;
    public LoadModels loadModels;
    private string url;
    private float sayLength = 0;
    /// <summary>
    /// True from the start of PlayVoice until its end, including the download. BaiDuVoice and
    /// BaiduYuyin compare it every frame to toggle their record controls.
    /// </summary>
    public bool isSaying = false;
    public Image SR_UI_02;
    public Text aiSay;
    public Transform npc;
    public NPCFace npcFace;
    public GameObject StartRecord;
    public int faceLenth = 0;
    private void Awake()
    {
        GetAccessToken();
    }
    public void GetAccessToken()
    {
        StartCoroutine(getAccessToken());
    }

    /// <summary>
    /// 获取token
    /// </summary>
    public IEnumerator getAccessToken()
    {
        // Posts the client-credentials form and copies access_token from the JSON reply into the
        // static TOKEN.
        string authHost = "https://aip.baidubce.com/oauth/2.0/token";
        WWWForm f = new WWWForm();
        f.AddField("grant_type", "client_credentials");
        f.AddField("client_id", clientId);
        f.AddField("client_secret", clientSecret);
        WWW w = new WWW(authHost, f);
        yield return w;
        MyJsonClass json0 = JsonUtility.FromJson<MyJsonClass>(w.text);
        TOKEN = json0.access_token;
    }
    public void GetAIText()
    {
        StartCoroutine(getAIText());
    }
    public void Test()
    {
        StartCoroutine(getAIText());
    }
    /// <summary>
    /// 获取识别到的语音文本
    /// </summary>
    public IEnumerator getAIText()
    {

        // The text comes from the recogniser in use: BaiDuVoice while it is enabled, else BaiduYuyin.
        string query = baiduVoice0.enabled ? baiduVoice0.audioToString : baiduVoice.audioToString;
        // The token travels in the query string. The body is MyAIJsonClass serialised to JSON and
        // sent as UTF-8 with a matching Content-Type.
        string AiHost = "https://aip.baidubce.com/rpc/2.0/solution/v1/unit_utterance?access_token=" + TOKEN;
        MyAIJsonClass myAijson = new MyAIJsonClass();
        myAijson.scene_id = 16361;
        myAijson.query = query;
        myAijson.session_id = session_id;
        byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(myAijson));
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["Content-Type"] = "application/json;charset=UTF-8";
        WWW w = new WWW(AiHost, postBytes, header);
        yield return w;
        // Set only after the reply arrives, so a parse failure below sends the backend nointention
        // unless the real intent was already read.
        intent = "nointention";
        Debug.Log("getAIText===" + w.text);
        try
        {
            JsonData data = JsonMapper.ToObject(w.text);//JsonMapper框架解析包
            // act_type under result.action_list[0] picks the branch, and
            // result.qu_res.intent_candidates[0] holds the intent and its slots. Any missing key
            // or unexpected shape raises an exception, which the catch turns into a backend
            // request.
            if (data["result"]["action_list"][0]["action_type"]["act_type"].ToString() == "satisfy")//判断该句话是否有人家限定的意图
            {
                // With no slots, word_slot and original_word are cleared, so no slot of an earlier
                // reply reaches the backend.
                if (data["result"]["qu_res"]["intent_candidates"][0]["slots"].Count > 0)
                {
                    // Only the first slot is kept; any further slots are ignored.
                    word_slot = data["result"]["qu_res"]["intent_candidates"][0]["slots"][0]["type"].ToString();
                    original_word = data["result"]["qu_res"]["intent_candidates"][0]["slots"][0]["original_word"].ToString();
                    cicao.text = word_slot;
                    cicaoneirong.text = original_word;
                    yitu1.text = "意图完成,有词槽";
                    Debug.Log("意图完成,有词槽");
                }
                else
                {
                    word_slot = string.Empty;
                    original_word = string.Empty;
                    yitu1.text = "意图完成,没有词槽";
                    Debug.Log("意图完成,没有词槽");
                }
                intent = data["result"]["qu_res"]["intent_candidates"][0]["intent"].ToString();
                // Stored only on a satisfied reply; the other branches keep the previous session
                // id.
                session_id = data["result"]["session_id"].ToString();
                // FAQ, PUA and joke intents are answered with UNIT's own say text. Every other
                // satisfied intent is looked up on the backend by its intent name.
                if (intent.Contains("BUILT_FAQ") || intent.Contains("FAQ_PUA") || intent.Contains("FAQ_DUANZI"))//如果意图是百度自带的这三种，就调用百度的回复话术
                {
                    say = data["result"]["action_list"][0]["say"].ToString();
                    // Checked in this order with Contains. Bye and hello share zhaoshou, and
                    // FAQ_PUA, FAQ_DUANZI or other BUILT_FAQ intents leave npcAnim as it was.
                    if (intent.Contains("BUILT_FAQ_BYE"))
                    {
                        npcAnim = "zhaoshou";
                    }
                    else if (intent.Contains("BUILT_FAQ_CURSE"))
                    {
                        npcAnim = "wanshouzhi";
                    }
                    else if (intent.Contains("BUILT_FAQ_HELLO"))
                    {
                        npcAnim = "zhaoshou";
                    }
                    else if (intent.Contains("BUILT_FAQ_PRAISE"))
                    {
                        npcAnim = "yuanqimanman";
                    }
                    else if (intent.Contains("BUILT_FAQ_THANKS"))
                    {
                        npcAnim = "bixin";
                    }
                    StartCoroutine(PlayVoice(say));
                }
                else//否则意图完成调用自己的话术
                {
                    StartCoroutine(GetVerbalTrickAndAnim());
                }
                yitu.text = intent;
            }
            else if (data["result"]["action_list"][0]["action_type"]["act_type"].ToString() == "charify")//判断该句话是无意图，还是意图不完成
            {
                Debug.Log("意图未完成 1");
                yitu1.text = "意图未完成 1";
                intent = "nointention";//如果意图不完成，将意图定为无意图
                StartCoroutine(GetVerbalTrickAndAnim());
            }
            else
            {
                Debug.Log("意图未完成 2");
                yitu1.text = "意图未完成 2";
                intent = "nointention";//如果意图不完成，将意图定为无意图
                StartCoroutine(GetVerbalTrickAndAnim());
            }
        }
        catch (Exception e)
        {
            Debug.Log("BaiduAI Exception=" + e);
            // A parsing failure still ends in a spoken reply through the backend path.
            StartCoroutine(GetVerbalTrickAndAnim());
        }
    }
    public void NoIntention()//无意图
    {
        if (noIntentionNum >= noIntentionLenth)
        {
            noIntentionNum = 0;
        }
        noIntentionLenth = noIntention.Length;
        string notxt = noIntention[noIntentionNum];
        noIntentionNum += 1;
        Debug.Log(notxt);
        StartCoroutine(PlayVoice(notxt));
    }
    void Start()
    {
    }
    /// <summary>
    /// 获得对应的话术 和动作
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetVerbalTrickAndAnim()
    {
        // Looks the reply up by robot uid and intent; only original_word is URL-escaped. The JSON
        // reply gives query_speak (the line), act_name (the animation), and optionally change_role
        // and change_action.
        WWW www = new WWW(GameContrl.address_s[0] + "/Index/Index/appchat_speak?uid=" + GameContrl.myRobotid + "&query_key=" + intent + "&word_slot=" + word_slot + "&original_word=" + WWW.EscapeURL(original_word));
        yield return www;
        Debug.Log("获取的话术="+ www.text);
        JsonData jd = JsonMapper.ToObject(www.text);//JsonMapper框架解析包
        // An empty query_speak means nothing is set up for this intent, so the round-robin
        // fallback line is spoken instead.
        if (jd["query_speak"].ToString() != string.Empty)
        {
            npcAnim = jd["act_name"].ToString();
            Debug.Log("npcAnim=" + npcAnim + "   query_speak=" + jd["query_speak"].ToString());
            fanhuihuashu.text = jd["query_speak"].ToString();
            // Waiting here keeps the role change below from starting until the line has finished
            // playing.
            yield return StartCoroutine(PlayVoice(jd["query_speak"].ToString()));
        }
        else
        {
            NoIntention();
            fanhuihuashu.text = "获取话术失败，请在后台配置";
        }
        // All four conditions must hold: both keys are present, and neither value is null or
        // empty.
        if (jd.ContainsKey("change_role") && jd.ContainsKey("change_action") && jd["change_role"] != null && jd["change_action"] != null && jd["change_role"].ToString() != string.Empty && jd["change_action"].ToString() != string.Empty)
        {
            // The action is stored before the avatar load starts, with loadModels.LoadNPC passed
            // as the callback.
            GameContrl.lastss[1] = jd["change_action"].ToString();
            acq.GetAvatarGameObject(jd["change_role"].ToString(), loadModels.LoadNPC);//把npc换习惯和服装
        }
    }
    /// <summary>
    /// 调用百度接口播放语音
    /// </summary>
    /// <param name="saytext">语音内容</param>
    public IEnumerator PlayVoice(string saytext)
    {
        // Line breaks, spaces and <br> tags are removed before the text is escaped into the TTS
        // request and shown in the bubble.
        saytext = saytext.Replace("\r", string.Empty);
        saytext = saytext.Replace("\n", string.Empty);
        saytext = saytext.Replace(" ", string.Empty);
        saytext = saytext.Replace("<br>", string.Empty);
        // Looked up once from the NPC's first child, then cached.
        if (npcFace == null)
        {
            npcFace = npc.GetChild(0).GetComponent<NPCFace>();
        }
        faceLenth = npcFace.face.Length;
        isSaying = true;
        // Voice parameters are fixed for every reply; only the escaped text and TOKEN vary.
        url = "http://tsn.baidu.com/text2audio?tex=" + WWW.EscapeURL(saytext) + "&lan=zh&per=4&pit=6&spd=6&cuid=08-11-96-CA-E8-98&ctp=1&tok=" + TOKEN;
        var w = new WWW(url);
        yield return w;
        // On a request error nothing plays, and the cleanup at the end still hides the bubble and
        // clears isSaying.
        if (w.error == string.Empty || w.error == null)
        {
            if (w.isDone)
            {
                // Decoded as MPEG. The first flag asks for a 3D clip and the second turns
                // streaming off.
                AudioClip clip = w.GetAudioClip(true, false, AudioType.MPEG);

                // Face index 1 is shown while speaking and every other face is hidden; after
                // playback index 0 is restored the same way.
                for (int i = 0; i < faceLenth; i++)
                {
                    if (i == 1)
                    {
                        npcFace.face[i].SetActive(true);
                    }
                    else
                    {
                        npcFace.face[i].SetActive(false);
                    }
                }
                SR_UI_02.gameObject.SetActive(true);
                aiSay.text = saytext;
                if (npcAnim != null && npcAnim != string.Empty)
                {
                    npc.GetChild(0).GetComponent<NPCAnimManager>().Play(npcAnim);
                    npcAnim = string.Empty;
                }
                if (clip != null)
                {
                    playAiSay.clip = clip;
                    playAiSay.Play();
                    // The wait below uses this length in seconds. When clip is null, sayLength
                    // keeps the value from an earlier reply.
                    sayLength = playAiSay.clip.length;
                }
                yield return new WaitForSeconds(sayLength);//把这个协程停下来等待声音播放完
                for (int i = 0; i < faceLenth; i++)
                {
                    if (i == 0)
                    {
                        npcFace.face[i].SetActive(true);
                    }
                    else
                    {
                        npcFace.face[i].SetActive(false);
                    }
                }
            }
        }
        // Runs on every path, so isSaying returns to false even when the download failed.
        SR_UI_02.gameObject.SetActive(false);
        aiSay.text = string.Empty;
        isSaying = false;
    }
}
