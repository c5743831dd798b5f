/*
 * Forwards this camera's pre- and post-render callbacks to the ViewController found at Start.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
	ViewController controller;
	void Start () {	controller = GameObject.Find ("ViewController").GetComponent<ViewController> ();
	}
		
	void Update () {			
    }
    void OnPostRender () {
		controller.OnPostRender ();
	}
	void OnPreRender () {
		controller.OnPreRender ();
	}
}
