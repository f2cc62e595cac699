using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>Talking through the desktop microphone (BaiDuVoice, in HS1 without VoiceManager).</summary>
public class MicrophoneTests : IDisposable
{
    public void Dispose()
    {
        Environment.SetEnvironmentVariable("STANDIN_MIC_WAV", null);
    }

    /// <summary>Welcomes with the microphone hearing the WAV file, then presses StartMic.</summary>
    private static void Listen(string wav)
    {
        Environment.SetEnvironmentVariable("STANDIN_MIC_WAV", wav);
        Host.Welcome();
        Commands.Run("StartMic");
    }

    /// <summary>A 16-bit mono WAV at 8000 Hz: a 440 Hz tone at half scale for the given seconds, then a second of silence.</summary>
    private static string Tone(float seconds)
    {
        // The array holds seconds + 1 s of samples, and the loop fills only the first seconds *
        // 8000, leaving the last 8000 as zeros. Tone(0) gives 8000 zero samples; Tone(7) gives
        // 64000, of which 56000 are tone.
        short[] samples = new short[(int)((seconds + 1) * 8000)];
        for (int i = 0; i < seconds * 8000; i++)
        {
            samples[i] = (short)(16000 * Math.Sin(i * 2 * Math.PI * 440 / 8000));
        }
        string path = Path.Combine(Host.NewFolder(), "tone.wav");
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            // Tags are written as char arrays, one byte per char under BinaryWriter's UTF-8
            // default, because Write(string) would add a length prefix.
            writer.Write("RIFF".ToCharArray());
            // The RIFF size is the 36 header bytes after this field plus the data bytes, e.g. 36 +
            // 16000 = 16036 for Tone(0).
            writer.Write(36 + samples.Length * 2);
            writer.Write("WAVEfmt ".ToCharArray());
            // The fmt chunk holds size 16; 0x10001 packs format 1 (PCM) and 1 channel as two
            // 16-bit halves; then 8000 Hz and 16000 bytes per second; 0x100002 packs block align 2
            // and 16 bits per sample. BitConverter uses the machine's byte order, and WAV expects
            // little-endian.
            writer.Write(new int[] { 16, 0x10001, 8000, 16000, 0x100002 }.SelectMany(BitConverter.GetBytes).ToArray());
            writer.Write("data".ToCharArray());
            writer.Write(samples.Length * 2);
            // Write(short) stores each sample as two little-endian bytes.
            samples.ToList().ForEach(writer.Write);
        }
        return path;
    }

    [Fact]
    public void HeardPhraseIsRecognisedShownUploadedAndAnswered()
    {
        Listen(Path.Combine(AppContext.BaseDirectory, "data", "speech.wav"));
        Assert.True(Host.RunUntil(() => Host.Screen.Contains("AiSay text: 一闪一闪亮晶晶，满天都是小星星。")), Host.Screen);
        // A log entry splits at its first two spaces, and the third part is the request body. Here
        // that is JSON with the base64 speech, its byte length and the sample rate.
        JsonElement recognition = JsonDocument.Parse(Host.Requests("/server_api").Last().Split(' ', 3)[2]).RootElement;
        Assert.Equal(recognition.GetProperty("len").GetInt32(), Convert.FromBase64String(recognition.GetProperty("speech").GetString()).Length);
        Assert.Equal(8000, recognition.GetProperty("rate").GetInt32());
        Assert.Contains("PeopleSay text: 给我唱一首小星星", Host.Screen);
        // Exactly one upload carries this device's uid together with the recognised text.
        Assert.Single(Host.Requests("appspeak_content?uid=" + GameContrl.myRobotid + "&speak_content=给我唱一首小星星&"));
        Assert.Contains("\"query\":\"给我唱一首小星星\"", Host.Requests("unit_utterance").Last());
    }

    [Fact]
    public void SilenceClosesTheMicrophoneAndSendsNothing()
    {
        int recognitions = Host.Requests("/server_api").Length;
        // Tone(0) is one second of silence. Within 3 s the microphone stops, the StartRecord
        // button is back, and no recognition has been uploaded.
        Listen(Tone(0));
        Assert.True(Microphone.IsRecording(null));
        Host.RunUntil(() => false, 3);
        Assert.False(Microphone.IsRecording(null));
        Assert.True(Scenes.baiduVoice.StartRecord.activeInHierarchy);
        Assert.Equal(recognitions, Host.Requests("/server_api").Length);
    }

    [Fact]
    public void FailedRecognitionReopensTheMicrophone()
    {
        int dialogues = Host.Requests("unit_utterance").Length;
        // About 0.1 s of tone yields no text. The failure message shows, listening resumes and no
        // dialogue request is sent.
        Listen(Tone(0.1f));
        Assert.True(Host.RunUntil(() => Host.Screen.Contains("声音转化为文字失败")), Host.Screen);
        Assert.True(Microphone.IsRecording(null));
        Assert.Equal(dialogues, Host.Requests("unit_utterance").Length);
    }

    [Fact]
    public void EmptyRecognitionReopensTheMicrophone()
    {
        string transcript = (string)Host.server.data["transcript"];
        // The server's transcript is blanked so the phrase comes back empty. It is restored in
        // finally so later tests still get text even if the wait fails.
        Host.server.data["transcript"] = string.Empty;
        try
        {
            Listen(Path.Combine(AppContext.BaseDirectory, "data", "speech.wav"));
            Assert.True(Host.RunUntil(() => Host.Screen.Contains("声音转化为文字失败")), Host.Screen);
        }
        finally
        {
            Host.server.data["transcript"] = transcript;
        }
        Assert.True(Microphone.IsRecording(null));
    }

    [Fact]
    public void LongPhraseRestartsTheRecordingBeforeItsBufferWraps()
    {
        int recognitions = Host.Requests("/server_api").Length;
        // Seven seconds of tone is long enough to make the app restart its recording; up to 12 s
        // are allowed for the upload.
        Listen(Tone(7));
        Assert.True(Host.RunUntil(() => Host.Requests("/server_api").Length > recognitions, 12), Host.Screen);
        byte[] speech = Convert.FromBase64String(JsonDocument.Parse(Host.Requests("/server_api").Last().Split(' ', 3)[2]).RootElement.GetProperty("speech").GetString());
        // In time order the tone comes first and the end of the buffer is never written.
        Assert.All(Enumerable.Range(speech.Length / 2 - 800, 800), i => Assert.Equal(0, BitConverter.ToInt16(speech, i * 2)));
    }

    [Fact]
    public void WhileTheAvatarSpeaksTextWithoutACommandWordIsDropped()
    {
        int recognitions = Host.Requests("/server_api").Length;
        Listen(Path.Combine(AppContext.BaseDirectory, "data", "speech.wav"));
        // isSaying is set after the welcome has ended, so the avatar counts as speaking while the
        // phrase is heard. The waits cover recognition plus a second for any upload, and neither
        // the upload nor the shown text may appear.
        Scenes.baiduAI.isSaying = true;
        int uploads = Host.Requests("appspeak_content").Length;
        Assert.True(Host.RunUntil(() => Host.Requests("/server_api").Length > recognitions && Scenes.baiduVoice.audioToString != string.Empty));
        Host.RunUntil(() => false, 1);
        Assert.Equal(uploads, Host.Requests("appspeak_content").Length);
        Assert.Equal(string.Empty, Scenes.baiduVoice.pepleSay.text);
    }
}
