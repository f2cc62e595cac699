/*
 * Hides the image panel, shows the loading UI and enables GetConfig, either from Start or from
 * MeetLove.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonScript : MonoBehaviour {
    public GetConfig getConfig;
    public GameObject loadingUI;
    public GameObject parentGoImg;

    public float firstOpen;
    // Use this for initialization
    void Start() {
        firstOpen = PlayerPrefs.GetFloat("FirstOpen");
        // GetConfig.Start stores 1 here, so once it has run, later launches skip the wait for
        // MeetLove.
        if (firstOpen == 1) {
            getConfig.enabled = true;

            loadingUI.SetActive(true);
            parentGoImg.SetActive(false);
        }
    }

    public void MeetLove() {
        getConfig.enabled = true;

        loadingUI.SetActive(true);
        parentGoImg.SetActive(false);
    }
}
