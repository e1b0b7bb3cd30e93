using UnityEngine;

/// <summary>
/// Its Start and Update bodies are empty, so attaching it changes nothing at run time.
/// </summary>
public class PointFilter : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
