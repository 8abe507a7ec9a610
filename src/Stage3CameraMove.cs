using UnityEngine;

/// <summary>
/// Holds only empty Start and Update methods.
/// </summary>
public class Stage3CameraMove : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
