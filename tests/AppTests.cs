using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>App update, close time, asset loaders, files, scene bookkeeping, small behaviours.</summary>
public class AppTests
{
    /// <summary>
    /// After the welcome the update panel is open. NO closes it, and YES still starts the download,
    /// which must end with finishUpdate shown and an apk under the device folder equal, byte for
    /// byte, to the copy in the test assets.
    /// </summary>
    [Fact]
    public void UpdatePanelDownloadsTheApkAndSendsTheInstallIntent()
    {
        string folder = Host.Welcome();
        MyUpDate update = Scenes.myUpDate;
        Assert.True(update.updateUI.activeInHierarchy);
        Commands.Run("NO");
        Assert.False(update.updateUI.activeInHierarchy);

        Commands.Run("YES");
        Assert.True(Host.RunUntil(() => update.finishUpdate.activeInHierarchy));
        string apk = Path.Combine(folder, "apk", "app-1.1.apk");
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "assets", "apk", "app-1.1.apk")), File.ReadAllBytes(apk));

        // OK shows showApkPath and logs the install call. Its file path is the data folder that
        // Host.Start passes (folder/files) followed by /../apk, so it names the same apk checked
        // above.
        Commands.Run("OK");
        Engine.Frame(0.1f);
        Assert.True(update.showApkPath.activeInHierarchy);
        Assert.Contains("currentActivity.startActivity(android.content.Intent(android.intent.action.VIEW).setDataAndType(android.net.Uri.fromFile(java.io.File(" + Path.Combine(folder, "files") + "/../apk/app-1.1.apk)), application/vnd.android.package-archive).addFlags(268435456))", Host.Screen);
        // The condition is never true, so this only runs about 2.5 s of frames. The panel is still
        // up about 2.6 s after OK and gone by about 3.6 s, which brackets how long it stays.
        Host.RunUntil(() => false, 2.5f);
        Assert.True(update.showApkPath.activeInHierarchy);
        Host.RunUntil(() => false, 1);
        Assert.False(update.showApkPath.activeInHierarchy);
    }

    [Fact]
    public void UpdateRefusesAnApkNameWithAPath()
    {
        Host.Welcome();
        Commands.Run("NO");
        // An apk_name holding a relative path part is refused with a log line, and the panel stays
        // closed.
        Scenes.myUpDate.SetValue("{\"code\":\"200\",\"msg\":\"\",\"data\":{\"type\":\"1\",\"version_code\":\"1.2\",\"upgrade_point\":\"\",\"apk_url\":\"http://x/a.apk\",\"is_upload\":\"1\",\"apk_name\":\"../a.apk\"}}");
        Assert.Contains("Invalid apk_name = ../a.apk", Host.Screen);
        Assert.False(Scenes.myUpDate.updateUI.activeInHierarchy);
    }

    [Fact]
    public void FailedApkDownloadSavesNothingAndOffersTheUpdateAgain()
    {
        string folder = Host.Welcome();
        MyUpDate update = Scenes.myUpDate;
        Commands.Run("NO");
        update.SetValue("{\"code\":\"200\",\"msg\":\"\",\"data\":{\"type\":\"1\",\"version_code\":\"1.2\",\"upgrade_point\":\"\",\"apk_url\":\"http://assets.example/AppAssetBundleBuilder/apk/app-1.2.apk\",\"is_upload\":\"1\",\"apk_name\":\"app-1.2.apk\"}}");
        Commands.Run("YES");
        // After the failed download the panel is offered again within 5 s. Neither the progress
        // view nor the finish view is open, and no file is left under the apk name.
        Assert.True(Host.RunUntil(() => update.updateUI.activeInHierarchy, 5));
        Assert.False(update.DownLoading.activeInHierarchy || update.finishUpdate.activeInHierarchy);
        Assert.False(File.Exists(Path.Combine(folder, "apk", "app-1.2.apk")));
    }

    [Fact]
    public void UpdateReusesAnApkOfTheSameNameWithoutADownload()
    {
        string folder = Host.Welcome();
        Directory.CreateDirectory(Path.Combine(folder, "apk"));
        // A file already in place under the apk name is taken as the download: its contents stay
        // "kept" and no request is made for it.
        File.WriteAllText(Path.Combine(folder, "apk", "app-1.1.apk"), "kept");
        // The server log is shared by all tests, so the download count is taken before YES and
        // compared after, rather than expected to be zero.
        int downloads = Host.Requests("/apk/app-1.1.apk").Length;
        Commands.Run("YES");
        Assert.True(Host.RunUntil(() => Scenes.myUpDate.finishUpdate.activeInHierarchy));
        Assert.Equal(downloads, Host.Requests("/apk/app-1.1.apk").Length);
        Assert.Equal("kept", File.ReadAllText(Path.Combine(folder, "apk", "app-1.1.apk")));
    }

    [Fact]
    public void CloseTimeIsStoredEveryMinuteAndSentOnTheNextStart()
    {
        string folder = Host.Welcome();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The close time is written at start in Unix seconds, checked against a window from 5 s
        // before now to 1 s after.
        Assert.InRange(long.Parse(PlayerPrefs.GetString("lastCloseAppTime")), now - 5, now + 1);
        PlayerPrefs.SetString("lastCloseAppTime", "0");
        // After the reset to 0 the value is unchanged at 55 s of game time and rewritten by 65 s.
        Host.RunUntil(() => false, 55);
        Assert.Equal("0", PlayerPrefs.GetString("lastCloseAppTime"));
        Host.RunUntil(() => false, 10);
        string stored = PlayerPrefs.GetString("lastCloseAppTime");
        Assert.NotEqual("0", stored);

        Host.Start(folder);
        Assert.True(Host.RunUntil(() => Scenes.gameContrl != null));
        // Restarting on the same folder sends the stored value as quittime. The expected text ends
        // in a space because each logged request keeps a body field after the url, empty for this
        // one.
        Assert.EndsWith("&quittime=" + stored + " ", Host.Requests("quit_record").Last());
    }

    [Fact]
    public void AssetLoadersHandTheirAssetsToTheCallbacks()
    {
        Host.Welcome();
        AcquireRole acq = Scenes.acquireRole;
        TextAsset text = null;
        Texture2D texture = null;
        AudioClip music = null;
        RuntimeAnimatorController controller = null;
        string scene = null;
        GameObject avatar = null;
        acq.GetTextInformation("t003", t => text = t);
        acq.GetTextureInformation("b013", t => texture = t);
        acq.GetMusic("audio03", "01", m => music = m);
        acq.GetAnimInformation("a017anim00", (c, name) => controller = c);
        acq.GetSceneInformation("c011", id => scene = id);
        acq.GetAvatarGameObject("a017", (g, id) => avatar = g);
        // Waiting only for the scene and avatar callbacks assumes the other four have run by then.
        // If one has not, its variable is still null and the checks below throw.
        Assert.True(Host.RunUntil(() => scene != null && avatar != null));
        Assert.Equal("placeholder text t003\n", text.text);
        Assert.Equal(3, texture.width);
        Assert.Equal(2, texture.height);
        // The clip name joins the two GetMusic arguments with an underscore: "audio03" and "01"
        // give "audio03_01".
        Assert.Equal("audio03_01", music.name);
        Assert.Equal("a017anim00", controller.name);
        Assert.Equal("c011", scene);
        Assert.Equal("a017", avatar.name);
    }

    [Fact]
    public void FailedBundleDownloadOnlyLogs()
    {
        Host.Welcome();
        bool called = false;
        Scenes.acquireRole.GetTextInformation("t999", t => called = true);
        Scenes.acquireRole.GetAvatarGameObject("a999", (g, id) => called = true);
        // The server lacks t999 and a999 and answers 404. In 2 s neither callback runs, and the
        // console only shows the requested url and the status line.
        Host.RunUntil(() => false, 2);
        Assert.False(called);
        Assert.Contains("HS####http://assets.example/AppAssetBundleBuilder/AssetText/t999.oy=", Host.Screen);
        Assert.Contains("HS####==404 Not Found=", Host.Screen);
    }

    [Fact]
    public void FilesAreSavedInNewFoldersAndAPngLoadsBackAtItsSize()
    {
        Host.Welcome();
        SaveFiles files = Scenes.myUpDate.saveFiles;
        string folder = Path.Combine(Host.NewFolder(), "a", "b");
        // The target folder is two levels below a new one, so SaveAllFiles must create both levels
        // before writing.
        files.SaveAllFiles(folder, new byte[] { 1, 2, 3 }, "data.bin");
        Assert.True(files.Exists(folder + "/data.bin"));
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(folder + "/data.bin"));

        string pictures = Path.Combine(Host.NewFolder(), "pictures");
        files.SaveTexture(pictures, new Texture2D(5, 4), "p.png");
        Texture loaded = files.LoadByIO(pictures, "p.png");
        Assert.Equal(5, loaded.width);
        Assert.Equal(4, loaded.height);
    }

    [Fact]
    public void SceneBookkeepingUnloadsDestroysAndCaches()
    {
        Host.Welcome();
        GameContrl game = Scenes.gameContrl;
        // ChangeScene records the new scene id before any frame runs, while the old scene c011
        // stays until a later frame; 1.2 s is allowed for it to be unloaded.
        game.StartCoroutine(game.ChangeScene("c012", "c011"));
        Assert.Equal("c012", game.lastsceneID);
        Assert.NotNull(GameObject.Find("c011"));
        Host.RunUntil(() => false, 1.2f);
        // Using Assert.True with == null rather than Assert.Null relies on destroyed objects
        // comparing equal to null, as Unity's Object equality does. The same holds for gone,
        // customer and stray below.
        Assert.True(GameObject.Find("c011") == null);

        GameObject hidden = new GameObject("npc-hidden");
        GameObject gone = new GameObject("npc-gone");
        GameContrl.Add("npc-hidden", hidden);
        GameContrl.Add("npc-gone", gone);
        Assert.True(GameContrl.ContainsKey("npc-hidden"));
        // With true, DeleteNPC keeps the object as cacheNpc and hides it; with false it destroys
        // it. Either way the key leaves the table once a frame has run.
        game.DeleteNPC("npc-hidden", true);
        game.DeleteNPC("npc-gone", false);
        Engine.Frame(0.1f);
        Assert.Same(hidden, game.cacheNpc);
        Assert.False(hidden.activeInHierarchy);
        Assert.True(gone == null);
        Assert.False(GameContrl.ContainsKey("npc-hidden") || GameContrl.ContainsKey("npc-gone"));
        // An unknown key changes nothing, and the cached object stays the same.
        game.DeleteNPC("npc-missing", true);
        Assert.Same(hidden, game.cacheNpc);

        GameObject shown = new GameObject("npc-shown");
        GameContrl.Add("npc-shown", shown);
        // ChangeNPC brings the cached object back: after a second of frames it is active and
        // registered again.
        game.StartCoroutine(game.ChangeNPC("npc-hidden", "npc-shown", true, "idle"));
        Host.RunUntil(() => false, 1);
        Assert.True(hidden.activeInHierarchy);
        Assert.True(GameContrl.ContainsKey("npc-hidden"));

        GameObject customer = new GameObject("customer-in-table");
        GameObject stray = new GameObject("customer-by-name");
        GameContrl.Add("customer-in-table", customer);
        // Customers are destroyed whether they are in the table or only found by name;
        // customer-by-name was never added.
        game.DeletCustomer(new string[0], new[] { "customer-in-table", "customer-by-name" });
        Engine.Frame(0.1f);
        Assert.True(customer == null && stray == null);
        Assert.False(GameContrl.ContainsKey("customer-in-table"));
    }

    [Fact]
    public void SmallBehaviours()
    {
        // The sleep timeout is set to the system setting first, so NeverSleep afterwards can only
        // come from the app.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Host.Start();
        Commands.Run("MeetLove");
        Engine.Frame(0.1f);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Transform circle = Scenes.buttonScript.loadingUI.GetComponent<LoadingCircle>().loadingCircle;
        // Each 0.1 s frame lowers the loading circle's z angle by 5, from a to a - 5.
        float angle = circle.localEulerAngles.z;
        Engine.Frame(0.1f);
        Assert.Equal(angle - 5, circle.localEulerAngles.z);

        Assert.True(Host.RunUntil(() => Host.Screen.Contains("Analytics event gameOver: potions=5, coins=100, activeWeapon=Weapon_102")));
        // The expected value is the standard MD5 of empty input in lowercase hex.
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Md5.Md5Sum(string.Empty));
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // MyNowTime gives the current Unix time in seconds as a string, allowed 1 s either way.
        Assert.InRange(long.Parse(Scenes.statistics.nowTime.MyNowTime()), now - 1, now + 1);

        GameObject prop = new GameObject("prop");
        // ChangeProp parents the object under the given transform and sets its tag.
        Scenes.loadModels.ChangeProp(prop, Scenes.loadModels.npcPos, "Prop");
        Assert.Same(Scenes.loadModels.npcPos, prop.transform.parent);
        Assert.Equal("Prop", prop.tag);
    }

    [Fact]
    public void ServerNameFilePicksTheConfigName()
    {
        // Engine.dataPath is static, so it is saved here and restored in finally. This keeps the
        // real asset folder for later tests even when a check fails.
        string assets = Engine.dataPath;
        try
        {
            foreach (string choice in new[] { "0", "1" })
            {
                Engine.dataPath = Host.NewFolder();
                Directory.CreateDirectory(Engine.dataPath + "/StreamingAssets");
                // For each choice a fresh data folder holds StreamingAssets/ServerName.txt with
                // just that digit, and GetSeverName must log the server it picked, with the digit
                // after "=".
                File.WriteAllText(Engine.dataPath + "/StreamingAssets/ServerName.txt", choice);
                Host.Start();
                Commands.Run("MeetLove");
                Engine.Frame(0.1f);
                GetConfig getConfig = Scenes.buttonScript.getConfig;
                getConfig.StartCoroutine(getConfig.GetSeverName());
                Engine.Frame(0.1f);
                Assert.Contains(choice == "0" ? "选择的服务器为安卓测试服=0" : "选择的服务器为安卓正式服=1", Host.Screen);
            }
        }
        finally
        {
            Engine.dataPath = assets;
        }
    }
}
