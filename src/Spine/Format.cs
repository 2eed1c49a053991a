/*
 * Seven texture pixel formats, Alpha through RGBA8888, valued 0 to 6.
 */
namespace Spine {
	public enum Format {
		Alpha, Intensity, LuminanceAlpha, RGB565, RGBA4444, RGB888, RGBA8888
	}
}
