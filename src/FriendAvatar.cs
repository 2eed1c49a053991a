/*
 * Shows a friend's avatar at 100×100, reusing the sprite cached in CGameState.friendAvatars at
 * index before loading one.
 */
using UnityEngine;

public class FriendAvatar : Photo {
	public int index = 0;

	void Start() {
		this.SetSize(100, 100);
		this.SetRealSize(100, 100);
		if (CGameState.friendAvatars[index] != null) {
			SetPhoto(CGameState.friendAvatars[index]);
		} else {
			Load();
		}
	}

	protected override void OnPhotoLoaded(Sprite sprite) {
		base.OnPhotoLoaded (sprite);
		// Cache the sprite so later avatars with this index skip Load.
		CGameState.friendAvatars[index] = sprite;
	}
}
