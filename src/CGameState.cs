/*
 * Shares the friend avatar sprites between scenes; the array starts empty and FaceController
 * resizes or replaces it.
 */
using UnityEngine;

public static class CGameState
{
    public static Sprite[] friendAvatars = new Sprite[0];
}
