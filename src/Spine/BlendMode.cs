/*
 * Four Spine blend modes, Normal through Screen, valued 0 to 3.
 */
namespace Spine {
	public enum BlendMode {
		Normal, Additive, Multiply, Screen
	}
}
