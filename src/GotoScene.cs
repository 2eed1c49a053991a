/*
 * Loads the scene at sceneIndex through CUtils. This happens when LoadScene is called, or when
 * keyCode is pressed while useKeyCode is set and no dialog is showing.
 */
using UnityEngine;

public class GotoScene : MonoBehaviour
{

    public int sceneIndex;
    public bool useScreenFader = false;
    public bool useKeyCode = false;
    public KeyCode keyCode;

    public virtual void LoadScene()
    {
        CUtils.LoadScene(sceneIndex, useScreenFader);
    }

    private void Update()
    {
        if (useKeyCode && Input.GetKeyDown(keyCode) && !DialogController.instance.IsDialogShowing())
        {
            LoadScene();
        }
    }
}
