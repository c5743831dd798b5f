using UnityEngine;

public class FollowFade : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Alpha();
	}
	
	// Update is called once per frame
	void Update () {

		Alpha();
	}

	/// <summary>
	/// Copies the parent's colour every frame, so fades applied to the parent also show on this
	/// object.
	/// </summary>
	void Alpha()
	{
		var parent = this.gameObject.transform.parent;
		gameObject.SetColor(parent.gameObject.GetColor());

		// The material colour is copied only when the parent and this object both have a Renderer.
		if(parent.GetComponent<Renderer>() != null && this.gameObject.GetComponent<Renderer>() != null)
			this.gameObject.GetComponent<Renderer>().material.color = parent.GetComponent<Renderer>().material.color;

		

	}
}
