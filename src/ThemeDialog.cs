/*
 * Builds a theme picker: opening it marks the theme hints as seen, then one item is spawned per
 * sprite, the first ones mapped to the three skins and the last left as a disabled item. Clicking
 * a skin item logs the choice, moves the check mark and switches the theme behind a screen fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThemeDialog : Dialog {
	public RectTransform content;
	public GameObject item;
	public ScrollRect scrollRect;

	public Sprite[] itemSprites;

	private ThemeItem[] themeItems;

	protected override void Start() {
		base.Start();
		CUtils.SetThemeDialogShown();
		CUtils.SetPauseThemeDotShown();
		MainController.CloseRedDot();
		int count = itemSprites.Length;
		Skin[] targetSkin = {Skin.Classic, Skin.Ancient, Skin.Cosy};
		// Expects exactly one extra sprite for the final placeholder item, e.g. 4 sprites for 3
		// skins; a mismatch only logs a warning.
		if (count - targetSkin.Length != 1) {
			Debug.LogWarning("Error! Sprites must one more than Skins");
		}
		themeItems = new ThemeItem[targetSkin.Length];
		for (int i = 0; i < count; i++) {
			GameObject go = Object.Instantiate(item);
			go.transform.SetParent(content);
			go.transform.localScale = Vector3.one;
			go.SetActive(true);
			ThemeItem ti = go.GetComponent<ThemeItem>();
			ti.SetItemSprite(itemSprites[i]);
			ti.SetClickListener(onThemeClick);
			if (i == count - 1) {
				ti.SetChecked(false);
				ti.Setinteractable(false);
			} else if(i < targetSkin.Length) {
				themeItems[i] = ti;
				ti.skin = targetSkin[i];
				if (targetSkin[i] == BaseSkin.GetTargetSkin()) {
					ti.SetChecked(true);
				} else {
					ti.SetChecked(false);
				}
			}
		}
		// Scroll the list back to its top.
		scrollRect.verticalNormalizedPosition = 1;
	}

	private void onThemeClick(Skin skin) {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("Theme", skin.ToString());
		parameters.Add("From", BaseSkin.GetTargetSkin().ToString());
		FacebookUtil.LogAppEvent("Theme_List_click", parameters: parameters);
		for (int i = 0; i < themeItems.Length; i++) {
			if (skin == themeItems[i].skin) {
				themeItems[i].SetChecked(true);
			} else {
				themeItems[i].SetChecked(false);
			}
		}
		// The theme is swapped while the screen is faded out, so the switch is hidden; the dialog
		// closes first.
		ScreenFader.instance.FadeOut(delegate {
			Close();
			BaseSkin.ChangeTheme(skin);
			ScreenFader.instance.FadeIn();
		});
	}
}
