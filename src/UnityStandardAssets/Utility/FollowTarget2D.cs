/*
 * Each frame, passes the target position plus offset to SetPosition2D; does nothing while target
 * is null.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FollowTarget2D : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);

        void Update()
        {
			
			if (target == null) return;
			transform.SetPosition2D(target.position+offset);
		
        }
    }
}
