/*
 * Downloads the app's speech lines, then picks one line at random for each greeting and each
 * touched body area, along with an animation name per area. Start runs GetFixation, which fetches
 * base_appspeech from the first entry of GameContrl.address_s and passes non-empty text to
 * SetFixationValue. The picked strings sit in public fields that MyRayCast reads when a body part
 * is touched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using LitJson;

/// <summary>
///获取欢迎语、换装语及点击各部位时说的话和动作
/// </summary>
public class GetVerbalTrick : MonoBehaviour {

    public string FirstOpenApp;//初次进入游戏说的话
    public string OtherOpenApp;//之后进来说的话
    public string ChangeCloth;//换装时说的话
    public string TouchHead;
    public string TouchHeadAnim;
    public string TouchFace;
    public string TouchFaceAnim;
    public string TouchArm;
    public string TouchArmAnim;
    public string TouchHand;
    public string TouchHandAnim;
    public string TouchBreast;
    public string TouchBreastAnim;
    public string TouchTummy;
    public string TouchTummyAnim;
    public string TouchWaist;
    public string TouchWaistAnim;
    public string TouchLeg;
    public string TouchLegAnim;

    void Start() {
        StartCoroutine(GetFixation());
    }

    public IEnumerator GetFixation() {
        WWW www = new WWW(GameContrl.address_s[0] + "/Index/Index/base_appspeech");
        yield return www;
        // Only non-empty text is parsed; otherwise every field keeps its previous or inspector
        // value.
        if (www.text != string.Empty && www.text != null) {
            SetFixationValue(www.text);
        }

    }

    /// <summary>
    /// Each line is picked once per download, so the same line is spoken again until GetFixation
    /// runs again.
    /// </summary>
    public void SetFixationValue(string FixationInfo) {
        Debug.Log("点击谋部位说的话=" + FixationInfo);
        // Element 0 must hold the greeting groups and element 1 the touch areas; a missing index
        // or key throws, leaving the fields after that point unset.
        JsonData itemInfo = JsonMapper.ToObject(FixationInfo);//对获取的字符串解析

        JsonData welcome = itemInfo[0];
        // Index 1 of each greeting group is the list of candidate lines; index 0 is not read.
        JsonData welcomeSpeek = welcome[0][1];
        // The integer Random.Range excludes its maximum, so for 3 lines it returns 0, 1 or 2; an
        // empty list gives Range(0,0), which returns 0, and the lookup then throws.
        FirstOpenApp = (welcomeSpeek[UnityEngine.Random.Range(0, welcomeSpeek.Count)]).ToString();

        JsonData weclomeBackSpeek = welcome[1][1];
        OtherOpenApp = (weclomeBackSpeek[UnityEngine.Random.Range(0, weclomeBackSpeek.Count)]).ToString();

        JsonData changeCloth = welcome[2][1];
        ChangeCloth = (changeCloth[UnityEngine.Random.Range(0, changeCloth.Count)]).ToString();

        JsonData query_speak = itemInfo[1];

        // Areas are matched by position, not by name: 0 leg, 1 breast, 2 tummy, 3 hand, 4 arm, 5
        // face, 6 head, each with act_name for the animation and query_speak for the lines.
        TouchLegAnim = query_speak[0]["act_name"].ToString();
        JsonData leg = query_speak[0]["query_speak"];
        TouchLeg = (leg[UnityEngine.Random.Range(0, leg.Count)]).ToString();

        TouchBreastAnim = query_speak[1]["act_name"].ToString();
        JsonData breast = query_speak[1]["query_speak"];
        TouchBreast = (breast[UnityEngine.Random.Range(0, breast.Count)]).ToString();

        TouchTummyAnim = query_speak[2]["act_name"].ToString();
        JsonData tummy = query_speak[2]["query_speak"];
        TouchTummy = (tummy[UnityEngine.Random.Range(0, tummy.Count)]).ToString();

        TouchHandAnim = query_speak[3]["act_name"].ToString();
        JsonData hand = query_speak[3]["query_speak"];
        TouchHand = (hand[UnityEngine.Random.Range(0, hand.Count)]).ToString();

        TouchArmAnim = query_speak[4]["act_name"].ToString();
        JsonData arm = query_speak[4]["query_speak"];
        TouchArm = (arm[UnityEngine.Random.Range(0, arm.Count)]).ToString();

        TouchFaceAnim = query_speak[5]["act_name"].ToString();
        JsonData face = query_speak[5]["query_speak"];
        TouchFace = (face[UnityEngine.Random.Range(0, face.Count)]).ToString();

        TouchHeadAnim = query_speak[6]["act_name"].ToString();
        JsonData head = query_speak[6]["query_speak"];
        TouchHead = (head[UnityEngine.Random.Range(0, head.Count)]).ToString();

    }
}
