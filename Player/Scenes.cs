/*
 * Builds the objects of each scene Engine loads and of each avatar asset, and wires their
 * components together through fields, as a saved scene would. Start hands Build and Avatar to
 * Engine and asks for the start scene. Build then makes the start scene, HS1, or one empty object
 * named after any other scene. The static fields publish the components that Commands drives; each
 * is set when its scene is built and replaced when that scene is built again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part that Unity's scene files hold: the objects of the start scene and HS1 with
/// their components and the fields a scene sets, and the avatar placeholder that an avatar bundle
/// holds (missing art: blank objects). Other scenes from bundles are one blank object each.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set by BuildStart; null until the start scene has been built.
    /// </summary>
    public static ButtonScript buttonScript;
    /// <summary>
    /// This field and the ones below are set by BuildHS1 and stay null until HS1 has been built.
    /// </summary>
    public static GameContrl gameContrl;
    public static AcquireRole acquireRole;
    public static LoadModels loadModels;
    public static GetVerbalTrick getVerbalTrick;
    public static BaiDuAI baiduAI;
    public static BaiduYuyin baiduYuyin;
    public static BaiDuVoice baiduVoice;
    public static CloseVoice closeVoice;
    public static MyUpDate myUpDate;
    public static Statistics statistics;

    /// <summary>Starts the app anew with its data under persistentDataPath: the start scene loads in the first frame.</summary>
    public static void Start(string persistentDataPath)
    {
        // Reset points Engine at the data folder. The two builders are handed over before the load
        // is asked for, so the start scene comes from BuildStart.
        Engine.Reset(persistentDataPath);
        Engine.sceneBuilder = Build;
        Engine.assetBuilder = Avatar;
        Engine.LoadScene("Start", false);
    }

    private static void Build(string sceneName)
    {
        if (sceneName == "Start")
        {
            BuildStart();
        }
        else if (sceneName == "HS1")
        {
            BuildHS1();
        }
        else
        {
            // Any other scene, such as one from a bundle, is a single empty object carrying the
            // scene's name.
            new GameObject(sceneName);
        }
    }

    private static void BuildStart()
    {
        GameObject canvas = new GameObject("Canvas");
        new GameObject("MainManager").AddComponent<MainManager>();
        GetConfig getConfig = new GameObject("GetConfig").AddComponent<GetConfig>();
        // GetConfig starts disabled; the button script reaches it through its getConfig field.
        getConfig.enabled = false;
        buttonScript = Child("MeetLove", canvas, true).AddComponent<ButtonScript>();
        buttonScript.getConfig = getConfig;
        // The start scene's loading overlay starts hidden, unlike HS1's, which starts shown.
        buttonScript.loadingUI = Loading(canvas, false);
        buttonScript.parentGoImg = Child("ParentGoImg", canvas, true);
    }

    private static void BuildHS1()
    {
        GameObject canvas = new GameObject("Canvas");
        GameObject manager = new GameObject("GameManager");
        Transform npcPos = new GameObject("NpcPos").transform;
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        // The camera sits at z = -10, away from the row of part colliders that Avatar lays out on
        // z = 0.
        camera.transform.position = new Vector3(0, 0, -10);

        gameContrl = manager.AddComponent<GameContrl>();
        gameContrl.versionManager = manager.AddComponent<VersionManager>();
        // Each chained assignment sets both GameContrl's field and the static one, so they hold
        // the same AcquireRole, and likewise the same LoadModels.
        gameContrl.acq = acquireRole = manager.AddComponent<AcquireRole>();
        gameContrl.loadModels = loadModels = manager.AddComponent<LoadModels>();
        getVerbalTrick = manager.AddComponent<GetVerbalTrick>();
        baiduAI = new GameObject("BaiDuAI").AddComponent<BaiDuAI>();
        baiduYuyin = new GameObject("BaiduYuyin").AddComponent<BaiduYuyin>();
        baiduVoice = new GameObject("BaiDuVoice").AddComponent<BaiDuVoice>();

        loadModels.acq = acquireRole;
        loadModels.npcPos = npcPos;
        loadModels.npcForward = new GameObject("NpcForward").transform;
        loadModels.loading = Loading(canvas, true);
        loadModels.getVerbalTrick = getVerbalTrick;
        loadModels.baiduAi = baiduAI;

        GameObject startRecord = Child("StartRecord", canvas, true);
        GameObject wave = Child("Audio", canvas, false);
        // Seven bars, Volume1 to Volume7, go under the Audio wave object, which starts hidden;
        // BaiduYuyin and BaiDuVoice are given this same array.
        GameObject[] volumeBars = new GameObject[7];
        for (int i = 0; i < volumeBars.Length; i++)
        {
            volumeBars[i] = Child("Volume" + (i + 1), wave, false);
        }
        // Both recogniser components are given these same two labels.
        Text peopleSay = Label("PeopleSay", canvas);
        Text volume = Label("VolumeText", canvas);

        // This AudioSource must exist before CloseVoice is wired below, because CloseVoice reads
        // baiduAI.playAiSay; created later, CloseVoice would get null.
        baiduAI.playAiSay = baiduAI.gameObject.AddComponent<AudioSource>();
        baiduAI.yitu1 = Label("Yitu1", canvas);
        baiduAI.yitu = Label("Yitu", canvas);
        baiduAI.cicao = Label("Cicao", canvas);
        baiduAI.cicaoneirong = Label("CicaoNeirong", canvas);
        baiduAI.fanhuihuashu = Label("Fanhuihuashu", canvas);
        // BaiDuAI reaches both recognisers: baiduVoice is the BaiduYuyin and baiduVoice0 is the
        // BaiDuVoice.
        baiduAI.baiduVoice = baiduYuyin;
        baiduAI.baiduVoice0 = baiduVoice;
        baiduAI.acq = acquireRole;
        baiduAI.loadModels = loadModels;
        baiduAI.SR_UI_02 = Child("SR_UI_02", canvas, false).AddComponent<Image>();
        // The AI's reply label is a child of SR_UI_02, which starts hidden.
        baiduAI.aiSay = Label("AiSay", baiduAI.SR_UI_02.gameObject);
        baiduAI.npc = npcPos;
        baiduAI.StartRecord = startRecord;

        baiduYuyin.peopleSay = peopleSay;
        baiduYuyin.baiduAI = baiduAI;
        baiduYuyin._audio = wave;
        baiduYuyin._audio1 = Child("Audio1", canvas, false);
        baiduYuyin.myVolume = volumeBars;
        baiduYuyin._volume = volume;
        baiduYuyin.StartRecord = startRecord;
        baiduYuyin.baiduVoice = baiduVoice;

        baiduVoice.pepleSay = peopleSay;
        baiduVoice.baiduAI = baiduAI;
        baiduVoice._volume = volume;
        baiduVoice.myVolume = volumeBars;
        baiduVoice._audio = wave;
        baiduVoice.StartRecord = startRecord;

        // With a microphone (STANDIN_MIC_WAV) this is the desktop scene: no VoiceManager, so BaiDuVoice listens.
        if (Environment.GetEnvironmentVariable("STANDIN_MIC_WAV") == null)
        {
            VoiceManager voiceManager = manager.AddComponent<VoiceManager>();
            voiceManager.baiduVoice = baiduVoice;
            voiceManager.baiduYuYin = baiduYuyin;
        }

        MyRayCast myRayCast = manager.AddComponent<MyRayCast>();
        myRayCast.getVerbalTrick = getVerbalTrick;
        myRayCast.npc = npcPos;
        myRayCast.mainCamer = camera;
        myRayCast.baiduAI = baiduAI;

        closeVoice = manager.AddComponent<CloseVoice>();
        closeVoice.AiSayVoice = baiduAI.playAiSay;
        // Of the two toggle buttons, CloseAiSay starts shown and OpenAiSay hidden.
        closeVoice.closeAiSay = Child("CloseAiSay", canvas, true);
        closeVoice.openAiSay = Child("OpenAiSay", canvas, false);

        statistics = manager.AddComponent<Statistics>();
        // Statistics and its NowTime share the GameManager object.
        statistics.nowTime = manager.AddComponent<NowTime>();

        myUpDate = manager.AddComponent<MyUpDate>();
        // The update panels all start hidden under the canvas.
        myUpDate.updateUI = Child("UpdateUI", canvas, false);
        myUpDate.finishUpdate = Child("FinishUpdate", canvas, false);
        myUpDate.DownLoading = Child("DownLoading", canvas, false);
        myUpDate.saveFiles = manager.AddComponent<SaveFiles>();
        myUpDate.showApkPath = Child("ShowApkPath", canvas, false);
        // ShowApkPath and the Text it writes to, myHint, sit on the same ShowApkPath object.
        myUpDate.showApkPath.AddComponent<ShowApkPath>().myHint = myUpDate.showApkPath.AddComponent<Text>();

        manager.AddComponent<UnityAnalyticsIntegration>();
        manager.AddComponent<NPCManager>();
    }

    /// <summary>The avatar an avatar bundle holds: an Animator, the two faces (mouth closed, mouth open) and a collider for each body part, at x = the part's number.</summary>
    public static GameObject Avatar(string assetName)
    {
        GameObject avatar = new GameObject(assetName);
        avatar.AddComponent<Animator>();
        // face[0] is the closed mouth, shown at first; face[1] is the open mouth, hidden.
        avatar.AddComponent<NPCFace>().face = new[] { Child("MouthClosed", avatar, true), Child("MouthOpen", avatar, false) };
        foreach (TriggerName part in Enum.GetValues(typeof(TriggerName)))
        {
            GameObject body = Child(part.ToString(), avatar, true);
            // A part whose enum value is 3 sits at (3, 0, 0), the point that "tap" with that
            // part's name sends to Engine.Tap.
            body.transform.position = new Vector3((int)part, 0, 0);
            body.AddComponent<Collider>();
            body.AddComponent<TriggerInfo>()._triggerName = part;
        }
        return avatar;
    }

    private static GameObject Loading(GameObject canvas, bool active)
    {
        GameObject loading = Child("Loading", canvas, active);
        // The circle child is always created active; only the Loading parent takes the given
        // active flag.
        loading.AddComponent<LoadingCircle>().loadingCircle = Child("LoadingCircle", loading, true).transform;
        return loading;
    }

    private static GameObject Child(string name, GameObject parent, bool active)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return child;
    }

    private static Text Label(string name, GameObject parent)
    {
        // Labels are always active children with a Text component.
        return Child(name, parent, true).AddComponent<Text>();
    }
}
