namespace Spine {

	/// <summary>
	/// Each method may return null to load nothing, so callers must handle null. Only region and
	/// mesh take a path argument.
	/// </summary>
	public interface AttachmentLoader {
		/** @return May be null to not load any attachment. */
		RegionAttachment NewRegionAttachment (Skin skin, string name, string path);

		/** @return May be null to not load any attachment. */
		MeshAttachment NewMeshAttachment (Skin skin, string name, string path);

		/** @return May be null to not load any attachment. */
		BoundingBoxAttachment NewBoundingBoxAttachment (Skin skin, string name);

		/** @return May be null to not load any attachment. */
		PathAttachment NewPathAttachment (Skin skin, string name);

		/** @return May be null to not load any attachment. */
		PointAttachment NewPointAttachment (Skin skin, string name);

		/** @return May be null to not load any attachment. */
		ClippingAttachment NewClippingAttachment (Skin skin, string name);
	}
}
