using UnityEngine;

public class TriggerInfo: MonoBehaviour {
	/// <summary>
	/// Only carries a TriggerName value set in the Inspector.
	/// </summary>
	public TriggerName _triggerName;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
