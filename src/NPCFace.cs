using UnityEngine;

public class NPCFace : MonoBehaviour {
	/// <summary>
	/// Only holds face objects set in the Inspector; the script has no behaviour.
	/// </summary>
	public GameObject[] face;
	// Use this for initialization
	void Start() {
	}	
}
