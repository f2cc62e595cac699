/*
 * Mutes or unmutes the robot's voice source and swaps which of two toggle buttons is shown.
 */
using UnityEngine;

public class CloseVoice : MonoBehaviour {
 
	public AudioSource AiSayVoice;//机器人说话声音
    public GameObject closeAiSay;
    public GameObject openAiSay;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void CloseAiSayVoice(int _volume)
    {
        AiSayVoice.volume = _volume;
        // Volume 0 hides the close button and shows the open one; any other value does the
        // reverse.
        if (_volume == 0)
        {
            closeAiSay.SetActive(false);
            openAiSay.SetActive(true);
        }
        else
        {
            closeAiSay.SetActive(true);
            openAiSay.SetActive(false);
        }
    }
}
