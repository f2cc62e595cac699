/*
 * Shows a fixed hint text on start and hides it after waitTime seconds, 3 by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2019.2.27 展示更新包保存路径，一闪而过
/// </summary>
public class ShowApkPath : MonoBehaviour {

    public Text myHint;
    public string tip = "更新包保存(内部存储/Android/data/com.ixdalix.HappyShoot/apk)";
    public float waitTime = 3;

    void Start() {
        myHint.text = tip;
        StartCoroutine(HintSavePath());
    }

    public IEnumerator HintSavePath() {
        myHint.gameObject.SetActive(true);
        // WaitForSeconds uses scaled time, so a timeScale of 0 keeps the hint shown.
        yield return new WaitForSeconds(waitTime);
        myHint.gameObject.SetActive(false);
    }
}
