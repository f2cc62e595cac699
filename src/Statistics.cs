/*
 * Every 60 seconds stores the current Unix time under lastCloseAppTime in PlayerPrefs, so the
 * saved value trails the moment the app stopped by at most about a minute.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Statistics : MonoBehaviour {

    // Use this for initialization
    void Start () {
        StartCoroutine(StatisticsTime());
    }
    public NowTime nowTime;
    public string lastCloseAppTime;
    // Update is called once per frame
    void Update () {
		
	}
    public IEnumerator StatisticsTime()
    {
        lastCloseAppTime = nowTime.MyNowTime();
        PlayerPrefs.SetString("lastCloseAppTime", lastCloseAppTime);
        yield return new WaitForSeconds(60f);
        // Each pass starts the next one after its wait, so a single chain keeps running until this
        // GameObject is deactivated or destroyed.
        StartCoroutine(StatisticsTime());
    }
}
