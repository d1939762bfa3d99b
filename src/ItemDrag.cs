/*
 * Shows a copy of the dragged slot graphic on the parent canvas while dragging and destroys it
 * when the drag ends. The copy stops blocking raycasts, so the slot under the pointer still
 * receives the drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemDrag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private GameObject tempDrag;

    public void OnBeginDrag(PointerEventData eventData)
    {
        tempDrag = Instantiate(this.gameObject);
        tempDrag.transform.SetParent(transform.GetComponentInParent<Canvas>().transform);
        tempDrag.transform.localScale = transform.localScale;
        // Hides the copy's first Text, such as its count.
        tempDrag.GetComponentInChildren<Text>().enabled = false;
        tempDrag.transform.GetComponent<Image>().raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 result;
        // Moves the copy only when the screen point maps onto its rect plane through the main
        // camera.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(tempDrag.GetComponent<RectTransform>(), eventData.position, Camera.main, out result))
        {
            tempDrag.transform.position = result;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (tempDrag)
        {
            Destroy(tempDrag);
        }
    }
}
