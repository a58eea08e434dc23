// Stand-in for the engine's asset types that hold no data here: blank placeholders named after
// their path (Resources) or set by the host. Their members live beside the parts that use them.
namespace UnityEngine
{
    public partial class Sprite : Object { }

    public partial class Material : Object { }

    public partial class AudioClip : Object { }

    public partial class RectTransform : Transform { }
}
