// Stand-in for UnityEngine.Canvas and CanvasGroup: nothing is rendered; a CanvasGroup's interactable gates Selectables below it.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}
