using System;
using System.Collections.Generic;
using UnityEngine;
using static KeyInput;

// トリガー入力の判定に今のUnityの標準以外にも使えそうなframe単位で最新の値を保持するクラス
public class MyAxisUpdate : MonoBehaviour {
	/// <summary>
	/// Keeps, for a fixed set of input axes, the values read in the current frame and in the
	/// previous frame, so that callers can detect threshold crossings. The first instance persists
	/// across scenes, registers the axis names on Awake, and in each LateUpdate moves every current
	/// value into the last slot before reading Input.GetAxis again. isAxis compares the two stored
	/// values against a signed threshold according to the requested KeyPhase.
	/// </summary>
	private static Dictionary<string, float> AxisLastValues = new Dictionary<string, float>();
	private static Dictionary<string, float> AxisValues = new Dictionary<string, float>();
	private static MyAxisUpdate instance;

	static public bool IsAxisInput {
		get {
			var axisKeys = new List<string>(AxisValues.Keys);
			foreach (string axisKey in axisKeys) {
				// This reads Input.GetAxis live rather than the stored values, so it can differ
				// from isAxis within a frame.
				if (Input.GetAxis(axisKey) != 0f) {
					return true;
				}
			}
			return false;
		}
	}

	// Use this for initialization
	void Awake () {
		// A second copy would update the shared values twice a frame, so only the first one stays.
		if (instance != null) { Destroy(gameObject); return; }
		instance = this;
		DontDestroyOnLoad (gameObject);
		Initialize();
	}
	
	void Initialize() {
		AddAxis("XAxis");
		AddAxis("YAxis");
		AddAxis("4thAxis");
		AddAxis("5thAxis");
		AddAxis("6thAxis");
		AddAxis("7thAxis");
		AddAxis("9thAxis");
		AddAxis("10thAxis");
	}

	void AddAxis(string AxisName) {
		if (!AxisLastValues.ContainsKey(AxisName)) {
			AxisLastValues.Add(AxisName, 0.0f);
		}
		if (!AxisValues.ContainsKey(AxisName)) {
			AxisValues.Add(AxisName, 0.0f);
		}
	}

	void AxisUpdate () {
		var axisKeys = new List<string>(AxisValues.Keys);
		foreach (string axisKey in axisKeys) {
			AxisLastValues[axisKey] = AxisValues[axisKey];
			AxisValues[axisKey] = Input.GetAxis (axisKey);
		}
	}

	public static bool isAxis(string axisName, double threshold, KeyPhase phase = KeyPhase.Default) {
		// order flips the comparisons for negative thresholds. With threshold -0.5, old -0.2 and
		// new -0.7, Press is true because 0.7 >= 0.5 > 0.2. A threshold of 0 gives order 0, so
		// Default always returns true and Press always returns false. An unregistered axis name
		// returns false.
		int order = Math.Sign(threshold);
		float newValue=0.0f;
		float oldValue=0.0f;
		if (AxisValues.ContainsKey(axisName) && AxisLastValues.ContainsKey(axisName)) {
			newValue = AxisValues[axisName];
			oldValue = AxisLastValues[axisName];
		} else {
			return false;
		}
		switch(phase)
		{
		case KeyPhase.Press:
			return order * newValue >= order * threshold && order * threshold > order * oldValue;
		case KeyPhase.Release:
			return order * newValue < order * threshold && order * threshold <= order * oldValue;
		case KeyPhase.Default:
			return order * newValue >= order * threshold;
		case KeyPhase.Empty:
			return order * newValue < order * threshold;
		}
		return false;
	}

	void LateUpdate() {
		AxisUpdate ();
	}


}
