// Stand-in for the Spine runtime's attachment types and Skin, as named by AttachmentLoader.
namespace Spine
{
    public class Skin { }
    public class RegionAttachment { }
    public class MeshAttachment { }
    public class BoundingBoxAttachment { }
    public class PathAttachment { }
    public class PointAttachment { }
    public class ClippingAttachment { }
}
