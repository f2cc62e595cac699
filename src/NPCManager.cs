using UnityEngine;

/// <summary>
/// Both methods are empty, so attaching this changes nothing at runtime.
/// </summary>
public class NPCManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
