/*
 * Tests of the talk flow, driven through a harness. Each test first calls Host.Welcome, then feeds
 * input with Host.Say or Commands.Run. It checks three things: the log text returned or shown on
 * Host.Screen, the request URLs and bodies from Host.Requests, and scene objects reached through
 * Scenes. Host.RunUntil advances the game until a condition holds or a time limit passes, and its
 * boolean result serves as an assertion where the wait itself is the check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Talking through the Android recogniser, dialogue and reply, role swap, touch, mute.</summary>
public class TalkTests
{
    /// <summary>
    /// Expected fallback replies, cycled in order. The unclear-query test indexes this array with i
    /// % 4, so its fifth query wraps back to the first line.
    /// </summary>
    private static readonly string[] fallback = { "我忘记了，你说的什么，能告诉我吗？", "对不起，我还没有记起来。", "我的记忆正在慢慢回来，等一下行吗？", "你是谁，希望你不要嫌弃我" };

    [Fact]
    public void RecognisedTextIsShownUploadedAndAnswered()
    {
        Host.Welcome();
        string shown = Host.Say("你好");
        Assert.Contains("Volume4 shown", shown);
        // Carriage returns are stripped so the check holds under either line ending. It expects
        // the first character of the query followed by a line break, not the whole phrase on one
        // line.
        Assert.Contains("PeopleSay text: 你\n", shown.Replace("\r", string.Empty));
        // Exactly one upload of the recognised text is expected per utterance, keyed by the robot
        // id.
        Assert.Single(Host.Requests("appspeak_content?uid=" + GameContrl.myRobotid + "&speak_content=你好&"));
        Assert.Contains("\"query\":\"你好\"", Host.Requests("unit_utterance").Last());
        Assert.Contains("AiSay text: 你好呀，今天过得怎么样？", shown);
    }

    [Fact]
    public void RecordButtonHidesWhileSpeakingAndComesBackOnARecogniserError()
    {
        Host.Welcome();
        Commands.Run("say 谢谢");
        // Waits up to 5 for the reply to start, at which point the record button must already be
        // hidden.
        Host.RunUntil(() => Scenes.baiduAI.isSaying && !Scenes.baiduYuyin.StartRecord.activeInHierarchy, 5);
        Assert.False(Scenes.baiduYuyin.StartRecord.activeInHierarchy);
        Host.RunUntil(() => !Scenes.baiduAI.isSaying);
        // A short extra wait after speaking ends lets the button reappear before it is checked.
        Host.RunUntil(() => false, 0.2f);
        Assert.True(Scenes.baiduYuyin.StartRecord.activeInHierarchy);

        // A say command with no text is the case the test name calls a recogniser error. The
        // record button must stay visible and _audio1 hidden.
        Commands.Run("say");
        Assert.True(Scenes.baiduYuyin.StartRecord.activeInHierarchy);
        Assert.False(Scenes.baiduYuyin._audio1.activeInHierarchy);
        Assert.Contains("Android: com.unity3d.player.UnityPlayer.currentActivity.startRecord()", Host.Screen);
        Commands.Run("stopRecord");
        Commands.Run("cancelRecord");
        Assert.Contains("currentActivity.stopRecord()", Host.Screen);
        Assert.Contains("currentActivity.cancelRecord()", Host.Screen);
    }

    [Fact]
    public void FaqIntentsSpeakTheServiceReplyWithTheirGesture()
    {
        Host.Welcome();
        string[][] cases =
        {
            new[] { "你好", "你好呀，今天过得怎么样？", "zhaoshou" },
            new[] { "再见", "再见，记得早点回来看我哦。", "zhaoshou" },
            new[] { "你这个笨蛋", "你这样说我会难过的。", "wanshouzhi" },
            new[] { "你真棒", "被你夸得我都不好意思了。", "yuanqimanman" },
            new[] { "谢谢你", "不客气，能帮到你我很开心。", "bixin" },
        };
        foreach (string[] c in cases)
        {
            string shown = Host.Say(c[0]);
            Assert.Contains("AiSay text: " + c[1], shown);
            Assert.Contains("a016 plays animation " + c[2], shown);
            // FAQ replies must come from the dialogue service alone, so no backend chat request
            // may appear.
            Assert.DoesNotContain("appchat_speak", shown);
        }
    }

    [Fact]
    public void OwnIntentWithItsSlotSpeaksTheBackendLineAndGesture()
    {
        Host.Welcome();
        string shown = Host.Say("给我唱一首小星星");
        Assert.Contains("appchat_speak?uid=" + GameContrl.myRobotid + "&query_key=SING&word_slot=user_song&original_word=小星星", shown);
        Assert.Contains("AiSay text: 一闪一闪亮晶晶，满天都是小星星。", shown);
        Assert.Contains("a016 plays animation yuanqimanman", shown);
        // The recognised intent key is also written to the yitu text field.
        Assert.Equal("SING", Scenes.baiduAI.yitu.text);
    }

    [Fact]
    public void UnclearAndUnknownQueriesAskWithNoIntentionAndSpeakTheFallbackLinesInTurn()
    {
        Host.Welcome();
        string[] queries = { "唱首歌吧", "今天天气怎么样", "现在几点了", "你吃饭了吗", "外面下雨了" };
        for (int i = 0; i < queries.Length; i++)
        {
            string shown = Host.Say(queries[i]);
            Assert.Contains("query_key=nointention", shown);
            Assert.Contains("AiSay text: " + fallback[i % 4], shown);
        }
    }

    [Fact]
    public void RoleSwapReplacesTheAvatarWhichSaysTheChangeClothesLine()
    {
        Host.Welcome();
        string shown = Host.Say("换衣服吧");
        Assert.Contains("AiSay text: 好呀，我去换一套衣服，等我一下。", shown);
        // Passing Host.Screen as the message puts the whole log in the failure output if the
        // change-clothes line never appears.
        Assert.True(Host.RunUntil(() => Host.Screen.Contains("AiSay text: " + Scenes.getVerbalTrick.ChangeCloth)), Host.Screen);
        Assert.Contains("a017 animator controller a017anim00", Host.Screen);
        Transform npcPos = Scenes.loadModels.npcPos;
        // Exactly one child must remain under npcPos, so the old avatar has been removed rather
        // than kept beside the new one.
        Assert.Equal(1, npcPos.childCount);
        Assert.Equal("a017", npcPos.GetChild(0).name);
        // The dialogue side must point at the new avatar's NPCFace, otherwise later gestures would
        // target the removed model.
        Assert.Same(npcPos.GetChild(0).GetComponent<NPCFace>(), Scenes.baiduAI.npcFace);
    }

    [Fact]
    public void TapOnABodyPartSpeaksItsLineWithItsGesture()
    {
        Host.Welcome();
        Commands.Run("tap head");
        Assert.True(Host.RunUntil(() => Host.Screen.Contains("AiSay text: 摸摸头，我会更聪明哦。")));
        Assert.Contains("a016 plays animation diantou", Host.Screen);
        Host.RunUntil(() => !Scenes.baiduAI.isSaying);

        Commands.Run("tap waist");
        Assert.True(Host.RunUntil(() => Host.Screen.Contains("AiSay text: 好痒，哈哈哈。")));
        Assert.Contains("a016 plays animation xiaohua", Host.Screen);
        Host.RunUntil(() => !Scenes.baiduAI.isSaying);

        // The text2audio request count is taken before tapping empty space. An unchanged count
        // after a one-second wait means no line was synthesised.
        int requests = Host.Requests("text2audio").Length;
        Commands.Run("tap nothing");
        Host.RunUntil(() => false, 1);
        Assert.Equal(requests, Host.Requests("text2audio").Length);
    }

    [Fact]
    public void MuteSetsTheReplyVolumeAndSwapsTheButtons()
    {
        Host.Welcome();
        CloseVoice closeVoice = Scenes.closeVoice;
        // Argument 0 mutes the reply and shows the open button; 1 restores full volume and shows
        // the close button.
        Commands.Run("CloseAiSayVoice 0");
        Assert.Equal(0, Scenes.baiduAI.playAiSay.volume);
        Assert.False(closeVoice.closeAiSay.activeInHierarchy);
        Assert.True(closeVoice.openAiSay.activeInHierarchy);
        Commands.Run("CloseAiSayVoice 1");
        Assert.Equal(1, Scenes.baiduAI.playAiSay.volume);
        Assert.True(closeVoice.closeAiSay.activeInHierarchy);
        Assert.False(closeVoice.openAiSay.activeInHierarchy);
    }
}
