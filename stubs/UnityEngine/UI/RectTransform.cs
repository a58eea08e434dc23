// Stand-in for the UnityEngine.RectTransform members the UI uses: anchoredPosition is the local
// x/y (anchors at the parent's pivot); no layout runs, so ForceUpdateRectTransforms does nothing.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public void ForceUpdateRectTransforms() { }
    }
}
