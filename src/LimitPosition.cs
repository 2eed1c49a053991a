/*
 * Clamps the object's x and y to the given bounds in LateUpdate, after all Update calls, and keeps
 * z unchanged.
 */
using UnityEngine;

public class LimitPosition : MonoBehaviour
{
    public Vector2 maxXAndY;
    public Vector2 minXAndY;

    void LateUpdate()
    {
        float xPos = transform.position.x;
        float yPos = transform.position.y;
        xPos = Mathf.Clamp(xPos, minXAndY.x, maxXAndY.x);
        yPos = Mathf.Clamp(yPos, minXAndY.y, maxXAndY.y);
        transform.position = new Vector3(xPos, yPos, transform.position.z);
    }
}
