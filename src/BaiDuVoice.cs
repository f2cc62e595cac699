/*
 * Records speech from the default microphone, detects the end of an utterance by volume, and sends
 * the recording to Baidu speech recognition. Update samples the level each frame through Volume. A
 * level above 10 marks speech; after that, more than five consecutive frames at 1 or below call
 * EndMic, while two seconds without speech stop the microphone. EndMic converts the clip to 16-bit
 * PCM and base64. GetToken then fetches a token and chains into GetAudioString, which posts the
 * audio and, on a usable result, uploads the text and calls BaiDuAI.GetAIText. BaiDuAI.isSaying
 * hides the record controls and filters out results heard while the NPC talks.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class BaiDuVoice : MonoBehaviour
{
    private string token;
    /// <summary>
    /// speech and len are filled by EndMic and read by GetAudioString: the base64 PCM and the raw
    /// byte count before encoding.
    /// </summary>
    private string speech;
    private int len;
    private byte[] clipByte;
    public string audioToString;
    public StringBuilder peopleSay;

    string cuid = "9344220";
    string format = "wav";
    /// <summary>
    /// Sample rate for both recording and the request: 8000 per second, so the 6-second loop holds
    /// 48000 samples.
    /// </summary>
    int rate = 8000;
    int channel = 1;
    string grant_Type = "client_credentials";
    string client_ID = "YOUR_CLIENT_ID";
    string client_Secret = "YOUR_CLIENT_SECRET";
    private AudioSource aud;
    private int audioLength;
    public float volume;
    string baiduAPI = "http://vop.baidu.com/server_api";
    string getTokenAPIPath = "https://openapi.baidu.com/oauth/2.0/token";
    public string audioToString0 = string.Empty;
    public Text pepleSay;
    public BaiDuAI baiduAI;
    /// <summary>
    /// Awake splits this into orderWord. A result containing any keyword is forwarded even while
    /// the NPC is speaking.
    /// </summary>
    string orderWords;//特殊关键词
    string[] orderWord;
    /// <summary>
    /// Set when a keyword is found and cleared when that result is forwarded.
    /// </summary>
    bool m_order;
    /// <summary>
    /// count tallies consecutive quiet frames once speech has been heard; lastPos is the recording
    /// position read in EndMic.
    /// </summary>
    int lastPos, startPos, count = 0;
    /// <summary>
    /// An empty name selects the default device in Unity's Microphone API.
    /// </summary>
    private string MicrophoneName = string.Empty;
    public Text _volume;
    float baginTime;
    /// <summary>
    /// isEnd turns true once speech above the threshold has been heard. isSaying mirrors
    /// BaiDuAI.isSaying so that CanSaying runs only on a change.
    /// </summary>
    private bool isEnd = false, isSaying = false;
    /// <summary>
    /// Seconds of silence counted before speech starts; reaching 2 stops the microphone.
    /// </summary>
    private float openMicTime;//打开麦克风时间
    public GameObject[] myVolume;
    public GameObject _audio;
    public GameObject StartRecord;
    /// <summary>
    /// Fetches a fresh OAuth token for every utterance and starts GetAudioString only on success.
    /// On a token error the chain ends after logging, and the microphone is not restarted on that
    /// path.
    /// </summary>
    private IEnumerator GetToken(string url)
    {
        WWWForm getTForm = new WWWForm();
        getTForm.AddField("grant_type", grant_Type);
        getTForm.AddField("client_id", client_ID);
        getTForm.AddField("client_secret", client_Secret);
        var getTW = new WWW(url, getTForm);
        yield return getTW;
        if (getTW.isDone)
        {
            if (getTW.error == string.Empty || getTW.error == null)
            {
                token = JsonMapper.ToObject(getTW.text)["access_token"].ToString();
                StartCoroutine(GetAudioString(baiduAPI));
            }
            else
            {
                Debug.LogError(getTW.error);
            }
        }
    }

    private IEnumerator GetAudioString(string url)
    {
        // Request body fields: format wav, rate 8000, mono, the token, cuid, the PCM byte count,
        // and the base64 audio.
        JsonWriter jw = new JsonWriter();
        jw.WriteObjectStart();
        jw.WritePropertyName("format");
        jw.Write(format);
        jw.WritePropertyName("rate");
        jw.Write(rate);
        jw.WritePropertyName("channel");
        jw.Write(channel);
        jw.WritePropertyName("token");
        jw.Write(token);
        jw.WritePropertyName("cuid");
        jw.Write(cuid);
        jw.WritePropertyName("len");
        jw.Write(len);
        jw.WritePropertyName("speech");
        jw.Write(speech);
        jw.WriteObjectEnd();
        var getASW = new WWW(url, Encoding.Default.GetBytes(jw.ToString()));
        yield return getASW;
        if (getASW.isDone)
        {
            if (getASW.error == string.Empty || getASW.error == null)
            {
                JsonData m_jd = JsonMapper.ToObject(getASW.text);
                // Counts as success only when err_msg is exactly "success."; the first entry of
                // result is taken as the text.
                if (m_jd["err_msg"].ToString() == "success.")
                {
                    audioToString = m_jd["result"][0].ToString();
                    // Removes one trailing full-width comma; the Length check keeps Substring off
                    // an empty string.
                    if (audioToString.Length > 0 && audioToString.Substring(audioToString.Length - 1) == "，")//防止百度识别的文字后面还有句号
                    {
                        audioToString = audioToString.Substring(0, audioToString.Length - 1);
                    }
                    // Stops at the first keyword found; for example, any text containing 跳舞 sets
                    // m_order.
                    for (int i = 0; i < orderWord.Length; i++)//判断是否包含特殊关键词
                    {
                        if (audioToString.Contains(orderWord[i]))
                        {
                            m_order = true;
                            break;
                        }
                    }
                    // A non-empty result is forwarded only while the NPC is silent. A keyword
                    // match forwards it regardless, and m_order is reset here so it applies to
                    // this result only.
                    if ((audioToString != null && audioToString != string.Empty && !baiduAI.isSaying) || m_order)
                    {
                        m_order = false;
                        audioToString0 = audioToString;
                        pepleSay.text = audioToString;
                        StartCoroutine(UpLoadAudioToString(audioToString));
                        // When this component is enabled, GetAIText reads the text back from its
                        // audioToString, so that field must be set before this call.
                        baiduAI.GetAIText();
                    }
                }
            }
            else
            {
                Debug.LogError(getASW.error);
            }
        }
        // StartMic cleared audioToString before recording. As a result, an empty result, a failed
        // request or a non-success reply all restart the microphone here, while a result dropped
        // because the NPC was speaking does not.
        if (audioToString == string.Empty || audioToString == null)
        {
            Debug.Log("声音转化为文字失败");
            StartMic();
        }
    }

    /// <summary>
    /// Splits the keywords on ASCII commas into six entries and reuses or adds the AudioSource that
    /// holds the microphone clip. The single Volume read gives 0 unless the microphone is already
    /// recording.
    /// </summary>
    private void Awake()
    {
        orderWords = "停,别说了,跳舞,唱歌,跳个舞,唱首歌";//Shut up 停  don't spek 别说了 dance to me
        orderWord = orderWords.Split(",".ToCharArray());
        if (GetComponent<AudioSource>() == null)
        {
            aud = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            aud = gameObject.GetComponent<AudioSource>();
        }
        aud.playOnAwake = false;
        volume = Volume;
    }
    void Start()
    {
    }

    /// <summary>
    /// 开启麦克风
    /// </summary>
    public void StartMic()
    {
        // Clears the previous result and label before recording. With no microphone device it
        // returns with aud.clip null, which both Volume and EndMic check.
        openMicTime = 0;
        audioToString = string.Empty;
        pepleSay.text = string.Empty;
        aud.clip = null;
        if (Microphone.devices.Length == 0) return;
        Debug.Log("Start        ");
        // Looping 6-second clip at 8000 Hz. Volume restarts recording after 5 seconds, so the
        // write position stays short of the loop end as long as Volume is read every frame.
        aud.clip = Microphone.Start(MicrophoneName, true, 6, rate);//开始录音
    }
    /// <summary>
    /// 关闭麦克风
    /// </summary>
    public void EndMic()
    {
        #region 计算文件长度
        // Read before Microphone.End stops the device.
        lastPos = Microphone.GetPosition(MicrophoneName);
        if (Microphone.IsRecording(MicrophoneName))
        {
            // Whole seconds by integer division; for example, position 20000 at 8000 Hz gives 2.
            // The value 3 is used when the device is no longer recording.
            audioLength = lastPos / rate;//记录总共录取音频是多长
        }
        else
        {
            audioLength = 3;
        }
        #endregion
        Microphone.End(MicrophoneName);//关闭录音
        Debug.Log("Stop");
        if (aud.clip != null)
        {
            // Converts the whole clip buffer, not only up to lastPos: a 6-second clip gives 48000
            // samples, so len is 96000 bytes.
            clipByte = this.GetClipData();
            len = clipByte.Length;
            speech = Convert.ToBase64String(clipByte);
            // The token fetch and recognition run as chained coroutines; EndMic returns before
            // either finishes.
            StartCoroutine(GetToken(getTokenAPIPath));//获取语音string
        }
    }
    /// <summary>
    /// 将识别到的文本上传到服务器
    /// </summary>
    public IEnumerator UpLoadAudioToString(string Peoplesay)
    {
        // Records the recognised text on the backend for this robot; the reply is not read.
        WWW www = new WWW(GameContrl.address_s[0] + "/Index/Member/appspeak_content?uid=" + GameContrl.myRobotid + "&speak_content=" + WWW.EscapeURL(Peoplesay) + "&deviceType=3&number=" + GameContrl.Robotid);
        yield return www;
    }
    //------------音频只能导出为wav格式的文件-------------(导出的文件是wav，通过格式工厂转化为mp3格式)（经百度解析识别率并没有mp3文件的识别率高）
    /// <summary>
    /// 写头文件
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="clip"></param>
    void WriteHeader(FileStream stream, AudioClip clip)
    {
        // Fills the 44-byte RIFF/WAVE header for 16-bit PCM at the start of a stream whose data is
        // already written. Because the RIFF size is stream.Length - 8, CreateEmpty and
        // ConvertAndWrite must run first. For 8000 Hz mono, the byte rate is 16000 and the block
        // align is 2.
        int hz = clip.frequency;
        int channels = clip.channels;
        int samples = clip.samples;
        stream.Seek(0, SeekOrigin.Begin);//将当前位置设置为起始位置

        Byte[] riff = Encoding.UTF8.GetBytes("RIFF");
        stream.Write(riff, 0, 4);

        Byte[] chunkSize = BitConverter.GetBytes(stream.Length - 8);
        stream.Write(chunkSize, 0, 4);

        Byte[] wave = Encoding.UTF8.GetBytes("WAVE");
        stream.Write(wave, 0, 4);

        Byte[] fmt = Encoding.UTF8.GetBytes("fmt ");
        stream.Write(fmt, 0, 4);

        Byte[] subChunk1 = BitConverter.GetBytes(16);
        stream.Write(subChunk1, 0, 4);

        UInt16 pcmFormat = 1;
        Byte[] audioFormat = BitConverter.GetBytes(pcmFormat);
        stream.Write(audioFormat, 0, 2);

        // GetBytes on an int yields four bytes. Only the first two are written, which hold the low
        // 16 bits on little-endian machines.
        Byte[] numChannels = BitConverter.GetBytes(channels);
        stream.Write(numChannels, 0, 2);

        Byte[] sampleRate = BitConverter.GetBytes(hz);
        stream.Write(sampleRate, 0, 4);

        Byte[] byteRate = BitConverter.GetBytes(hz * channels * 2); // sampleRate * bytesPerSample*number of channels
        stream.Write(byteRate, 0, 4);

        UInt16 blockAlign = (ushort)(channels * 2);
        stream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

        UInt16 bps = 16;
        Byte[] bitsPerSample = BitConverter.GetBytes(bps);
        stream.Write(bitsPerSample, 0, 2);

        Byte[] dataString = Encoding.UTF8.GetBytes("data");
        stream.Write(dataString, 0, 4);

        // Data size in bytes is samples × channels × 2; for example, 48000 × 1 × 2 = 96000.
        Byte[] subChunk2 = BitConverter.GetBytes(samples * channels * 2);
        stream.Write(subChunk2, 0, 4);
    }

    /// <summary>
    /// Creates or truncates the file and writes 44 zero bytes as room for the header that
    /// WriteHeader fills later. The caller owns and must close the returned stream.
    /// </summary>
    FileStream CreateEmpty(string filepath)
    {
        FileStream fileStream = new FileStream(filepath, FileMode.Create);
        byte emptyByte = new byte();

        for (int i = 0; i < 44; i++)
        {
            fileStream.WriteByte(emptyByte);
        }
        return fileStream;
    }

    /// <summary>
    /// Appends the clip after the placeholder header as 16-bit samples, two bytes each in the
    /// machine's byte order.
    /// </summary>
    void ConvertAndWrite(FileStream fileStream, AudioClip clip)
    {
        float[] samples = new float[clip.samples];
        clip.GetData(samples, 0);
        Int16[] intData = new Int16[samples.Length];
        //converting in 2 float[] steps to Int16[], //then Int16[] to Byte[]
        Byte[] bytesData = new Byte[samples.Length * 2];
        //bytesData array is twice the size of
        //dataSource array because a float converted in Int16 is 2 bytes.
        int rescaleFactor = 32767; //to convert float to Int16
        for (int i = 0; i < samples.Length; i++)
        {
            intData[i] = (short)(samples[i] * rescaleFactor);
            Byte[] byteArr = BitConverter.GetBytes(intData[i]);
            byteArr.CopyTo(bytesData, i * 2);
        }
        fileStream.Write(bytesData, 0, bytesData.Length);
    }

    /// <summary>
    /// Returns the clip as 16-bit PCM bytes by scaling each float in [-1, 1] by 32767 and
    /// truncating: 0.5 becomes 16383 and -1.0 becomes -32767. Returns null when there is no clip.
    /// </summary>
    public byte[] GetClipData()
    {
        if (aud.clip == null)
        {
            Debug.LogError("录音数据为空");
            return null;
        }
        float[] samples = new float[aud.clip.samples];

        aud.clip.GetData(samples, 0);

        byte[] outData = new byte[samples.Length * 2];

        int rescaleFactor = 32767;//转换的int类型

        for (int i = 0; i < samples.Length; i++)
        {
            short temshort = (short)(samples[i] * rescaleFactor);
            byte[] temdata = BitConverter.GetBytes(temshort);
            outData[i * 2] = temdata[0];
            outData[i * 2 + 1] = temdata[1];
        }
        // Only a clip with zero samples reaches this branch.
        if (outData == null || outData.Length <= 0)
        {
            Debug.LogError("录音数据为空");
            return null;
        }

        return outData;
    }
    void Update()
    {
        if (_volume.gameObject.activeInHierarchy)
        {
            _volume.text = Volume.ToString();
        }

        // ShowVolume, the label and the checks below each read Volume again, and any of those
        // reads can restart the microphone.
        ShowVolume(Volume);

        #region 自定义断句     根据声音的大小来判断是否还在说话
        // Runs CanSaying only when BaiDuAI.isSaying changes, not every frame.
        if (isSaying != baiduAI.isSaying)
        {
            isSaying = baiduAI.isSaying;
            CanSaying(isSaying);
        }

        if (isEnd)//停止录音，将录音转化为文字
        {
            // Requires more than five consecutive frames at 1 or below, so short pauses between
            // syllables do not end the recording; any louder frame resets the count.
            if (Volume <= 1f)//等录音音量小于1时结束录音（为了抓取后面的几个音节）
            {
                count++;
                if (count > 5)
                {
                    count = 0;
                    isEnd = false;
                    EndMic();
                }
            }
            else
            {
                count = 0;
            }
        }
        else
        {
            // Crossing 10 marks the start of speech and arms the end-of-speech check above.
            if (Volume > 10f)//当音量大于10时，将计时器置为0
            {
                openMicTime = 0;
                count = 0;
                isEnd = true;
            }
            else
            {
                openMicTime += Time.deltaTime;
                // Two seconds with no level above 10 stops recording and shows the record controls
                // again, without sending anything.
                if (openMicTime >= 2)
                {
                    openMicTime = 0;
                    Microphone.End(MicrophoneName);
                    CanSaying(false);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// 根据音量大小来显示声波的高度
    /// </summary>
    /// <param name="volume">录音的音量</param>
    public void ShowVolume(float volume)
    {
        // Lights a prefix of the bars by level: above 60 all of them, above 50 six, then one fewer
        // per step of 10, down to one bar above 5. For example, 45 lights bars 0 to 4. Bars past
        // index 5 light only above 60.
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
        else if (volume > 5)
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
    /// <summary>
    /// Hides the record button and the audio object while the NPC speaks, and shows both when it
    /// stops.
    /// </summary>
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
    /// <summary>
    /// Peak of the last 128 recorded samples scaled by 99; for example, a peak of 0.2 gives 19.8.
    /// Returns 0 when not recording, when there is no clip, or when fewer than 130 samples have
    /// been recorded.
    /// </summary>
    float Volume//判断音量大小（通过声音大小判断是否说话结束）
    {
        get
        {
            if (!Microphone.IsRecording(MicrophoneName))
            {//是否正在录音
                return 0;
            }
            int sampleWindow = 128;
            float[] data = new float[sampleWindow];
            // Past 5 seconds (40000 samples at 8000 Hz) recording restarts through StartMic, which
            // also clears audioToString and the label; this read then returns 0.
            if (Microphone.GetPosition(MicrophoneName) > rate * 5)
            {
                StartMic();
            }
            else if (Microphone.GetPosition(MicrophoneName) > sampleWindow + 1)
            {
                // The window ends one sample before the write position. maxValues starts at 0, so
                // only positive sample values raise the peak.
                int writePos = Microphone.GetPosition(MicrophoneName) - (sampleWindow + 1);
                if (this.gameObject.GetComponent<AudioSource>().clip == null)
                    return 0; //防止意外空指针
                this.gameObject.GetComponent<AudioSource>().clip.GetData(data, writePos);
                float maxValues = 0;
                for (int index = 0; index < sampleWindow; ++index)
                {
                    float eachValues = data[index];
                    if (maxValues < eachValues)
                    {
                        maxValues = eachValues;
                    }
                }
                return maxValues * 99;
            }
            return 0;
        }
    }
}
