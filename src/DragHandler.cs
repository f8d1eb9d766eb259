/*
 * Lets a tile be dragged by the pointer between slots, and sends it back when no drop target takes
 * it. Drag start records the tile, its position and its parent, disables the parent's grid layout
 * and moves the tile onto the drag panel. Drag end restores the parent's layout. The dragged tile
 * and the start position are static, so all handlers share them.
 */
using Obrebex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private static GameObject _itemBeingDragged;
    private static Vector3 _startPosition;

    private Transform _startParent;

    public static GameObject ItemBeingDragged {
        get => _itemBeingDragged;
        set => _itemBeingDragged = value;
    }

    public static Vector3 StartPosition => _startPosition;
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Physician, heal thyself
        if (gameObject.GetComponent<EquationValue>().Locked) {
            return;
        }
        gameObject.GetComponent<EquationValue>().PlayIdleAnimation();
        
        _itemBeingDragged = gameObject;
        _startPosition = transform.position;
        _startParent = transform.parent;
         
         // Turning off the grid layout keeps the remaining tiles from reflowing into the gap while
         // this one is away; OnEndDrag turns it back on.
         if (_startParent.GetComponent<GridLayoutGroup>())
         {
             _startParent.GetComponent<GridLayoutGroup>().enabled = false;
         }
         
        transform.SetParent( PrimaryModuleController.Instance.DragPanel.transform);

      
        // Letting raycasts pass through the dragged tile lets the slot under the pointer receive
        // the drop.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        
        PrimaryModuleController.Instance.ToggleSlotInteractivity(true);
        
    }

    public void OnDrag(PointerEventData eventData) {
        if (gameObject.GetComponent<EquationValue>().Locked) {
            return;
        }
        transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {

        ScoreController.Instance.TilesMoved++;
        
        // A locked tile never began this drag, so the start position is another tile's.
        bool beganDrag = _itemBeingDragged == gameObject;
        _itemBeingDragged = null;
        
        // Unity delivers OnDrop before OnEndDrag, so a drop handler may already have reparented
        // the tile. The tile snaps back only if it is still on the drag panel, or still on its
        // start parent when that parent is not the background bank.
        if (beganDrag && (transform.parent == _startParent && transform.parent != BackgroundBank.Instance.transform || transform.parent == PrimaryModuleController.Instance.DragPanel.transform))
        {
            transform.SetParent(_startParent);
            transform.position = StartPosition;
        }
        
        
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        
        if (_startParent)
        {
            if (_startParent.GetComponent<GridLayoutGroup>())
            {
                _startParent.GetComponent<GridLayoutGroup>().enabled = true;
            }
        }


        PrimaryModuleController.Instance.ToggleSlotInteractivity(false);
    }
}
