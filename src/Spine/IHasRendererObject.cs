/*
 * Exposes a read-only RendererObject typed as plain object.
 */
namespace Spine {
	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
