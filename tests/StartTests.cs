using UnityEngine;
using Xunit;

/// <summary>Start-up and registration, the main scene and welcome, the speech lines.</summary>
public class StartTests
{
    [Fact]
    public void FirstStartRegistersTheDeviceOnMeetLoveAndLoadsHS1()
    {
        Host.Start();
        Host.RunUntil(() => false, 1);
        // Without MeetLove a first start does not load HS1 even after a second; == null keeps
        // Unity-style null comparison.
        Assert.True(Scenes.gameContrl == null);

        Commands.Run("MeetLove");
        Assert.True(Host.RunUntil(() => Scenes.gameContrl != null));
        // Registration leaves a numeric robot id, an open count of 1, FirstOpen set to 1, and an
        // address list starting with the api base followed by a comma. The quit record request
        // carries both ids.
        string number = PlayerPrefs.GetString("myRobotId");
        Assert.Matches("^[0-9]+$", number);
        Assert.Equal(1, PlayerPrefs.GetInt("openAppTimes"));
        Assert.Equal(1, PlayerPrefs.GetFloat("FirstOpen"));
        Assert.StartsWith("http://api.example,", PlayerPrefs.GetString("address"));
        Assert.Contains(Host.Requests("quit_record"), r => r.Contains("uid=" + number + "&number=" + PlayerPrefs.GetString("robotID")));
    }

    [Fact]
    public void FailedRegistrationIsTriedAgainAfterAMinute()
    {
        Host.Start();
        Host.server.down = true;
        try
        {
            Commands.Run("MeetLove");
            Host.RunUntil(() => false, 5);
        }
        finally
        {
            Host.server.down = false;
        }
        Assert.True(Scenes.gameContrl == null);
        Assert.Contains("GetConfig error ==503", Host.Screen);
        Assert.True(Host.RunUntil(() => Scenes.gameContrl != null, 60));
    }

    [Fact]
    public void FirstStartWelcomesWithTheAvatarLoadedUnderNpcPos()
    {
        Host.Welcome();
        Transform npcPos = Scenes.loadModels.npcPos;
        // Exactly one avatar, a016, sits under npcPos with its NPCAnimManager.
        Assert.Equal(1, npcPos.childCount);
        Assert.Equal("a016", npcPos.GetChild(0).name);
        Assert.NotNull(npcPos.GetChild(0).GetComponent<NPCAnimManager>());
        Assert.NotNull(GameObject.Find("c011"));
        string screen = Host.Screen;
        Assert.Contains("a016 animator controller a016anim00", screen);
        Assert.Contains("Loading hidden", screen);
        Assert.Contains("text2audio?tex=" + Scenes.getVerbalTrick.FirstOpenApp, screen);
        // Comparing positions in the console checks that the mouth opens before the line's text is
        // shown.
        Assert.True(screen.IndexOf("MouthOpen shown") < screen.IndexOf("AiSay text: " + Scenes.getVerbalTrick.FirstOpenApp));
        NPCFace face = npcPos.GetChild(0).GetComponent<NPCFace>();
        // When the welcome ends face[0] is the face shown and aiSay has been cleared.
        Assert.True(face.face[0].activeInHierarchy && !face.face[1].activeInHierarchy);
        Assert.Equal(string.Empty, Scenes.baiduAI.aiSay.text);
    }

    [Fact]
    public void LaterStartGoesOnByItselfAndWelcomesBack()
    {
        string folder = Host.Welcome();
        // Host.Start clears the console, so lines from the first start cannot match below. The
        // second start needs no MeetLove and counts a second open.
        Host.Start(folder);
        Assert.True(Host.RunUntil(() => Host.Screen.Contains("SR_UI_02 hidden")), Host.Screen);
        Assert.Equal(2, PlayerPrefs.GetInt("openAppTimes"));
        Assert.Contains("AiSay text: " + Scenes.getVerbalTrick.OtherOpenApp, Host.Screen);
        Assert.DoesNotContain("AiSay text: " + Scenes.getVerbalTrick.FirstOpenApp, Host.Screen);
    }

    [Fact]
    public void SpeechLinesArePickedFromTheBackendReply()
    {
        Host.Welcome();
        GetVerbalTrick lines = Scenes.getVerbalTrick;
        Assert.Equal("你好，我是你的虚拟伙伴，很高兴认识你！", lines.FirstOpenApp);
        Assert.Equal("欢迎回来，我好想你呀！", lines.OtherOpenApp);
        Assert.Equal("我换好新衣服啦，好看吗？", lines.ChangeCloth);
        Assert.Equal("不要碰我的腿啦。", lines.TouchLeg);
        Assert.Equal("tiaowu", lines.TouchLegAnim);
        Assert.Equal("好痒，哈哈哈。", lines.TouchTummy);
        Assert.Equal("摸摸头，我会更聪明哦。", lines.TouchHead);
        Assert.Equal("diantou", lines.TouchHeadAnim);
    }

    [Fact]
    public void VersionOfAnIdOrMinusOne()
    {
        Host.Welcome();
        VersionManager versions = VersionManager.GetVersionManager();
        Assert.Equal(1, versions.GetVersion("a016"));
        // GetVersion gives -1 for an empty id, an unknown id and also t004.
        Assert.Equal(-1, versions.GetVersion(string.Empty));
        Assert.Equal(-1, versions.GetVersion("missing"));
        Assert.Equal(-1, versions.GetVersion("t004"));
    }
}
