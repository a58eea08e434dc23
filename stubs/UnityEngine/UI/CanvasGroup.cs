// Stand-in for UnityEngine.CanvasGroup: alpha, interactable and blocksRaycasts held for the UI below
// it (Selectable.IsInteractable reads interactable).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
