/*
 * Show and Done rescan the scene for Guide objects before acting on every match of the type;
 * IsShowing reuses the last scan and returns false before any scan.
 */
using UnityEngine;

public class GuideController : MonoBehaviour {
	private Guide[] guides;

	public static GuideController instance;

	void Awake () {
		instance = this;
	}

	void UpdateList() {
		guides = FindObjectsOfType<Guide>();
	}

	public void Show(Guide.Type type) {
		UpdateList ();
		foreach (Guide guide in guides) {
			if (type == guide.type) 
				guide.Show();
		}
	}

	public bool IsShowing(Guide.Type type) {
		if (guides == null)
			return false;
		foreach (Guide guide in guides) {
			// Only the first guide of the type is checked.
			if (type == guide.type) 
				return guide.content.activeSelf;
		}
		return false;
	}

	public void Done(Guide.Type type) {
		UpdateList ();
		foreach (Guide guide in guides) {
			if (type == guide.type) 
				guide.Done();
		}
	}
}
