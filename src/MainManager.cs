using UnityEngine;

public class MainManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Stops the screen from dimming or locking, so the avatar stays on view.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;  
    }
	
}
