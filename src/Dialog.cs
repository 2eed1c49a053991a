using UnityEngine;

public class Dialog : MonoBehaviour
{
    public DialogType dialogType;
    [SerializeField] protected internal string from;
    private bool closed;
    private static int escapeFrame = -1;

    protected virtual void Start()
    {
        // A dialog placed in the scene without the controller still counts as showing.
        if (!closed && DialogController.live != null)
        {
            DialogController.live.Register(this);
        }
    }

    public virtual void Show()
    {
        closed = false;
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        if (closed)
        {
            return;
        }
        closed = true;
        Debug.Log("Dialog closed: " + dialogType);
        if (DialogController.live != null)
        {
            DialogController.live.OnDialogClosed(this);
        }
        if (this != null)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void Update()
    {
        // The back key closes the top dialog only, one per press.
        if (Input.GetKeyDown(KeyCode.Escape) && escapeFrame != Time.frameCount
            && (DialogController.live == null || DialogController.live.current == this))
        {
            escapeFrame = Time.frameCount;
            Close();
        }
    }
}
