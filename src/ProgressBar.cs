/*
 * Draws a progress bar by resizing the Progress element's width against its parent's size.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	
	public GameObject ProgressParent;
	public GameObject Progress;
	private float totalWidth;
	private float height;
	private float progress;
	public float minProgressWidth=22;

	// Use this for initialization
	void Start () {
		totalWidth = ProgressParent.GetComponent<RectTransform>().sizeDelta.x;
		height = ProgressParent.GetComponent<RectTransform>().sizeDelta.y;
		// Reapplies any value set before Start, when totalWidth was still zero and the bar drew at
		// width zero.
		setProgress (progress);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void setProgress(float percent) {
		progress = percent;
		float width = percent * totalWidth;
		// With totalWidth 400, percent 0.02 gives 8, raised to 22; exactly zero stays empty.
		width = width==0||width >= minProgressWidth ? width:minProgressWidth;
		Progress.GetComponent<RectTransform>().sizeDelta = new Vector2(width,height);
	}

	public float getProgress() {
		return this.progress;
	}
}
