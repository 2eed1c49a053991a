/*
 * Keeps the dialogs on screen as a list whose last entry is the top one. Dialogs are built from
 * prefabs named after their DialogType, parented under dialogParent, and kept hidden until
 * ShowDialog adds them. Dialog.Start registers dialogs placed directly in the scene, and
 * Dialog.Close removes them through OnDialogClosed. When a dialog is already up, the show option
 * decides what happens: DONT_SHOW_IF_OTHERS_SHOWING drops the new one, REPLACE_CURRENT closes the
 * top one first, and any other option stacks the new one above.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogController : MonoBehaviour
{
    private static DialogController _instance;
    public static DialogController instance { get { return Singleton.Get(ref _instance); } }
    /// <summary>
    /// Skips Singleton.Get; a destroyed controller compares equal to null under Unity's operator,
    /// so this yields a plain null for it.
    /// </summary>
    internal static DialogController live { get { return _instance != null ? _instance : null; } }

    public GameObject[] baseDialogs;
    public Transform dialogParent;

    private readonly List<Dialog> dialogs = new List<Dialog>();

    public Dialog current
    {
        get
        {
            // Destroyed dialogs compare equal to null in Unity, so they drop out here before the
            // top one is picked.
            dialogs.RemoveAll(x => x == null);
            return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : null;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        // The use timer asks for the rating dialog; it waits until no other dialog is showing.
        if (CommentDialog.isNeedShow && !CommentDialog.isCommentShow && !IsDialogShowing())
        {
            CommentDialog.isNeedShow = false;
            ShowDialog(DialogType.Comment, DialogShow.DONT_SHOW_IF_OTHERS_SHOWING);
        }
    }

    public void ShowDialog(DialogType type, DialogShow option = DialogShow.DONT_SHOW_IF_OTHERS_SHOWING, string from = null)
    {
        // Checked before GetDialog, so no dialog object is built just to be thrown away.
        if (option == DialogShow.DONT_SHOW_IF_OTHERS_SHOWING && IsDialogShowing())
        {
            return;
        }
        ShowDialog(GetDialog(type, from), option);
    }

    public void ShowDialog(Dialog dialog, DialogShow option)
    {
        if (dialog == null) return;
        Dialog top = current;
        if (top != null)
        {
            switch (option)
            {
                case DialogShow.DONT_SHOW_IF_OTHERS_SHOWING:
                    Destroy(dialog.gameObject);
                    return;
                case DialogShow.REPLACE_CURRENT:
                    top.Close();
                    break;
            }
        }
        // Removing first moves a dialog that is already listed to the top instead of listing it
        // twice.
        dialogs.Remove(dialog);
        dialogs.Add(dialog);
        dialog.Show();
        Debug.Log("Dialog shown: " + dialog.dialogType);
    }

    /// <summary>
    /// Makes the dialog from the prefab named after its type, hidden until shown. Without such a
    /// prefab it is a plain Dialog.
    /// </summary>
    public bool HasPrefab(DialogType type)
    {
        return FindPrefab(type.ToString()) != null;
    }

    private GameObject FindPrefab(string name)
    {
        return baseDialogs == null ? null : Array.Find(baseDialogs, x => x != null && x.name == name);
    }

    public Dialog GetDialog(DialogType type, string from)
    {
        string name = type.ToString();
        GameObject prefab = FindPrefab(name);
        GameObject go;
        if (prefab != null)
        {
            go = Instantiate(prefab);
        }
        else
        {
            Debug.LogWarning("No dialog prefab " + name + ", showing a plain dialog");
            go = new GameObject();
        }
        go.name = name;
        go.SetActive(false);
        go.transform.SetParent(dialogParent != null ? dialogParent : transform);
        Dialog dialog = go.GetComponent<Dialog>();
        // A prefab without a Dialog component, or the bare object, gets a plain Dialog.
        if (dialog == null) dialog = go.AddComponent<Dialog>();
        dialog.dialogType = type;
        dialog.from = from;
        return dialog;
    }

    public void CloseDialog(DialogType type)
    {
        // Iterates over a copy because Close calls OnDialogClosed, which removes entries from this
        // list.
        foreach (Dialog dialog in dialogs.ToArray())
        {
            if (dialog != null && dialog.dialogType == type) dialog.Close();
        }
    }

    public bool IsDialogShowing()
    {
        return current != null;
    }

    internal void Register(Dialog dialog)
    {
        if (!dialogs.Contains(dialog)) dialogs.Add(dialog);
    }

    internal void OnDialogClosed(Dialog dialog)
    {
        dialogs.Remove(dialog);
    }
}
