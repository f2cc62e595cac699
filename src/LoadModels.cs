/*
 * Places the avatar into the scene after loading. Init("first") asks AcquireRole for scene
 * information, and its callback LoadScene requests the avatar object. LoadNPC then parents that
 * object under npcPos in a coroutine and adds an NPCAnimManager wired with this component's
 * references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 布置场景和NPC
/// </summary>
public class LoadModels : MonoBehaviour {

    public AcquireRole acq;
    public Transform npcPos;//npc的父物体位置
    public Transform npcBirthPoint;
    public Transform npcForward;

    private GameObject sceneObj;
    public GameObject loading;
    public GetVerbalTrick getVerbalTrick;
    public BaiDuAI baiduAi;



    private bool isChangeCloth;

    private void Start() {
    }

    /// <summary>
    /// 由加载场景调用此方法
    /// </summary>
    /// <param name="s"></param>
    public void Init(string s) {

        // Any other value, including null or empty, does nothing.
        if (s != null && s != string.Empty && s == "first") {
            // GameContrl.lastss supplies the ids: entry 2 the scene, entry 0 the avatar and entry
            // 1 the animation name.
            acq.GetSceneInformation(GameContrl.lastss[2], LoadScene);
        }

    }

    /// <summary>
    /// 加载npc，调用此方法
    /// </summary>
    public void LoadNPC(GameObject npc, string npcName) {
        StartCoroutine(NPCMoveOut(npc, npcName));

    }
    public IEnumerator NPCMoveOut(GameObject npc, string npcName) {
        yield return new WaitForSeconds(0);
        // An avatar already under npcPos means a role swap: it goes, and the new one says the
        // change-clothes line.
        if (npcPos.childCount > 0) {
            isChangeCloth = true;
            // Destroy takes effect only at the end of the frame, so the old child still sits under
            // npcPos for now; only child 0 is removed.
            Destroy(npcPos.GetChild(0).gameObject);
        }
        npc.transform.parent = npcPos;
        NPCAnimManager npcAnimManager = npc.AddComponent<NPCAnimManager>();
        npcAnimManager.npcTargetPos = npcPos;
        npcAnimManager.npcForward = npcForward;
        npcAnimManager.npcAnimName = GameContrl.lastss[1];

        npcAnimManager.acq = acq;
        npcAnimManager.loading = loading;
        npcAnimManager.baiduAi = baiduAi;
        npcAnimManager.getVerbalTrick = getVerbalTrick;
        if (isChangeCloth) {

            npcAnimManager.isChangeCloth = isChangeCloth;
        }

    }

    /// <summary>
    /// Reparents the prop and sets its tag; Unity throws if that tag is not defined in the project.
    /// </summary>
    public void ChangeProp(GameObject propModel, Transform parent, string modelTagName) {
        propModel.transform.parent = parent;
        propModel.tag = modelTagName;
    }

    //载入场景
    public void LoadScene(string sceneId) {
        acq.GetAvatarGameObject(GameContrl.lastss[0],LoadNPC);
    }
}
