/*
 * Seven Spine attachment kinds, Region through Clipping, valued 0 to 6.
 */
namespace Spine {
	public enum AttachmentType {
		Region, Boundingbox, Mesh, Linkedmesh, Path, Point, Clipping
	}
}
