/*
 * Places one avatar object per friend beside the marker for that friend's level, and spreads
 * friends on the same level evenly around that marker. It reads the avatar URL and level lists
 * from FaceController as strings and returns early when either is empty.
 */
using UnityEngine;

public class FriendAvatars : MonoBehaviour {

	public GameObject friendAvatarPrefab;
	public Transform levelsTransform;

	void Start () {
		FaceController.ChangeFriendLevels ();
		var avatars = FaceController.GetFriendAvatarUrls ();
		var levels = FaceController.GetFriendLevels ();

		if (avatars == string.Empty || levels == string.Empty) {
			return;
		}

		var avatarList = CUtils.BuildListFromString<string> (avatars);
		var levelList = CUtils.BuildListFromString<int> (levels);

		int index = 0;
		// Counts friends on each level from 1 to 50, so each level's row can be centred.
		int[] friendsOnLevel = new int[50];
		foreach (var level in levelList) {
			if (level >= 1 && level <= 50) {
				friendsOnLevel [level - 1]++;
			}
		}

		int[] xIndex = new int[50];

		foreach (var avatar in avatarList) {
			if (index >= levelList.Count) {
				break;
			}
			var lvl = levelList [index];
			if (lvl <= 50) {
				var levelsPos = levelsTransform.GetChild (lvl - 1);
				var friend = GameObject.Instantiate (friendAvatarPrefab);
				friend.transform.SetParent (transform);
				// The x offset is 0.1 × (slot − (count − 1) / 2). With 3 friends on a level, slots
				// 0, 1 and 2 sit at −0.1, 0 and +0.1.
				friend.transform.position = levelsPos.position + new Vector3 (0.1f * (-(friendsOnLevel [lvl - 1] - 1) / 2.0f + xIndex [lvl - 1]), 0);
				friend.transform.localScale = Vector3.one;
				var fa = friend.GetComponent<FriendAvatar> ();
				fa.url = avatar;
				fa.index = index;
				xIndex [lvl - 1]++;
			}
			index++;
		}
	}
}
