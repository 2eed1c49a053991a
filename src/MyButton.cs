using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MyButton : MonoBehaviour
{
    private Vector3 originScale = Vector3.one;

    protected virtual void Start()
    {
        originScale = transform.localScale;
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnButtonClick);
        }
    }

    /// <summary>
    /// The press feedback only; each button plays its own sound when the click goes through.
    /// </summary>
    public virtual void OnButtonClick()
    {
        DOTween.Sequence()
            .Append(transform.DOScale(originScale * 0.9f, 0.05f))
            .Append(transform.DOScale(originScale, 0.05f));
    }
}
