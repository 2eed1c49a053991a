using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Interface for Image view pair sprite.
/// </summary>
public interface IPairSprite
{

	/// <summary>
	/// Get sprite with Normal State.
	/// </summary>
	/// <returns>Normal sprite.</returns>
	Sprite GetSpriteNormal();
	
	
	/// <summary>
	/// Set sprite with Normal State.
	/// </summary>
	/// <param name="sprite">Normal sprite.</param>
	void SetSpriteNormal(Sprite sprite);
	
	
	/// <summary>
	/// Get sprite with On State.
	/// </summary>
	/// <returns>On sprite.</returns>
	Sprite GetSpriteOn();
	
	
	/// <summary>
	/// Set sprite with On State.
	/// </summary>
	/// <param name="sprite">On sprite.</param>
	void SetSpriteOn(Sprite sprite);
	
	
	/// <summary>
	/// Takes no arguments, so an implementation must choose between the normal and on sprites from
	/// its own state.
	/// </summary>
	void RefreshState();
}
