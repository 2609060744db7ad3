/*
 * Moves its RectTransform along with the pointer while dragging, shifting x and y by each event's
 * delta.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class PanelDragBehavior : MonoBehaviour
{
    private RectTransform rect;

    public void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public void OnDrag(BaseEventData eventData)
    {
        PointerEventData pointerEventData = eventData as PointerEventData;
        // Event data that is not pointer data carries no delta, so it is ignored.
        if (pointerEventData == null)
            return;

        var pos = rect.position;
        pos.x += pointerEventData.delta.x;
        pos.y += pointerEventData.delta.y;
        rect.position = pos;
    }
}
