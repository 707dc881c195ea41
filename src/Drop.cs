/*
 * When a Drag object is dropped on this slot, the slot's current first child moves to the dragged
 * object's old parent, and the dragged object becomes the slot's child.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Drop : MonoBehaviour, IDropHandler {
    public void OnDrop(PointerEventData eventData)
    {
        Drag d = eventData.pointerDrag.GetComponent<Drag>();
        if (d != null)
        {
            if (transform.childCount > 0)
            {
                transform.GetChild(0).SetParent(d.old);
            }
            d.transform.SetParent(transform);
        }
    }
}
