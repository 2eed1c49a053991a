/*
 * Spine interface with one parameterless Update method to implement.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
