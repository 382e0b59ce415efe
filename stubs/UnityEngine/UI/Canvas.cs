// Stand-in for UnityEngine.Canvas and CanvasGroup: nothing is rendered (worldCamera: the camera a screen-space-camera canvas is seen by, null for an
// overlay); a CanvasGroup's interactable gates Selectables below it.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
