using UnityEngine;

public class CopyCamera : MonoBehaviour {
	public Camera target;
	public bool copySize;

	private Camera cam;
	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Copied every frame, so the target's zoom changes show up on this camera at once.
		if(copySize){
			cam.orthographicSize = target.orthographicSize;
		}
	}
}
