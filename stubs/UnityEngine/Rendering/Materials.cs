// Stand-in for the members of UnityEngine.Material (the placeholder declared in Assets.cs): a material
// keeps its main texture; nothing is drawn.
namespace UnityEngine
{
    public partial class Material : Object
    {
        public Texture mainTexture { get; set; }
    }
}
