/*
 * Updatable Spine constraint that also exposes a read-only integer Order.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
