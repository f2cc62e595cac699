/*
 * Returns the current UTC Unix time in whole seconds as a string, with Convert.ToInt64 rounding to
 * the nearest second.
 */
using UnityEngine;

public class NowTime : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
    public string MyNowTime()
    {
        return System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }
   
}
