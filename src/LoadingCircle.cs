/*
 * Turns the loading icon 5 degrees about Z every frame, so spin speed follows frame rate.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour {
    public Transform loadingCircle;

    private void Update() {
        Loading();
    }
    public void Loading() {
        loadingCircle.localEulerAngles -= new Vector3(0f, 0f, 5f);

    }
}
