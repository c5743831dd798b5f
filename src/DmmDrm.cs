/*
 * Calls the native plugin's executeAPI entry point once at startup and logs any exception instead
 * of letting it propagate.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class DmmDrm : MonoBehaviour {
	[DllImport ("plugin", EntryPoint = "executeAPI",SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	private static extern void executeAPI(string a);
	
	// Use this for initialization
	void Start () {
		try{
		executeAPI("YOUR_APP_ID");
		} catch (Exception e) {
			Debug.Log("drm error " + e.ToString());
			
		}
	}
}
