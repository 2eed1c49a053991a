/*
 * Shows and sizes four cover bars around the UI when its virtual size is larger than the screen
 * size times 200. The sizes are recomputed at Start, after every scene load, and on each screen
 * size change that UICamera reports.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cover : MonoBehaviour {

	public RectTransform left, right, above, below;

	// Use this for initialization
	void Start () {
		UpdateCover ();
		UICamera.instance.onScreenSizeChanged += UpdateCover;
			
	}

	void OnEnable () {
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}
	
	void OnDisable () {
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}
	
	void OnLevelFinishedLoading (Scene scene, LoadSceneMode mode) {
		UpdateCover ();
		// Removing before adding keeps a single subscription, as Start may already have added this
		// handler.
		UICamera.instance.onScreenSizeChanged -= UpdateCover;
		UICamera.instance.onScreenSizeChanged += UpdateCover;
	}

	void OnDestroy () {
		// Looked up first, as UICamera.instance would make a camera when none is left.
		if (FindObjectsOfType<UICamera> ().Length > 0)
			UICamera.instance.onScreenSizeChanged -= UpdateCover;
	}

	private void UpdateCover(){
		float scrWidth = UICamera.instance.GetWidth ();
		float scrHeight = UICamera.instance.GetHeight ();
		float uiWidth = UICamera.instance.virtualWidth;
		float uiHeight = UICamera.instance.virtualHeight;
		// Half of the surplus width, one share per side; for a virtual width of 1000 and a screen
		// width of 4, w is (1000 - 800) / 2 = 100.
		float w = (uiWidth - scrWidth * 200) / 2;
		float h = (uiHeight - scrHeight * 200) / 2;

		// The small positive tolerance hides the bars when the gap is zero or negative.
		left.gameObject.SetActive (w > 0.0001f);
		right.gameObject.SetActive (w > 0.0001f);
		above.gameObject.SetActive (h > 0.0001f);
		below.gameObject.SetActive (h > 0.0001f);

		float def_x = UICamera.instance.landscape ? 400 : 800;
		float def_y = UICamera.instance.landscape ? 800 : 400;

		// Where the orientation default is smaller than the gap, the bar is exactly w; otherwise it
		// is the default.
		if (def_x < w) {
			left.sizeDelta = new Vector2 (w, left.sizeDelta.y);
			right.sizeDelta = new Vector2 (w, right.sizeDelta.y);
		} else {
			left.sizeDelta = new Vector2 (def_x, left.sizeDelta.y);
			right.sizeDelta = new Vector2 (def_x, right.sizeDelta.y);
		}
		
		if (def_y < h) {
			above.sizeDelta = new Vector2 (above.sizeDelta.x, h);
			below.sizeDelta = new Vector2 (below.sizeDelta.x, h);
		} else {
			above.sizeDelta = new Vector2 (above.sizeDelta.x, def_y);
			below.sizeDelta = new Vector2 (below.sizeDelta.x, def_y);
		}
	}
}
