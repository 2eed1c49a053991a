/*
 * Gives other code one scene object holding effect and UI references plus name constants; Awake
 * stores it in the static instance, replacing any earlier one.
 */
using UnityEngine;

public class MonoUtils : MonoBehaviour {

	public LineWord lineWord;
	public Transform textFlyTransform;
	public GameObject rubyFly;
	public GameObject cheer;
	public GameObject levelButton;
	public static MonoUtils instance;
    public const string POOL_UI = "UI";
    public const string WORD_ITEM = "WordItem";
	public const string CELL = "Cell";
    public const string LETTER_TEXT = "LetterText";
	// Use this for initialization
	void Awake () {
        instance = this;
	}
}
