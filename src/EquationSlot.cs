/*
 * Acts as a UI grid cell in an equation puzzle: it accepts dragged value tiles, swaps tiles
 * between cells, locks a tile whose value matches the cell's desired value, and picks border and
 * shadow sprites from Resources by grid position and locked state. OnDrop passes the dragged
 * object's EquationValue to PlaceValue. PlaceValue sends any unlocked occupant back to the dragged
 * tile's origin cell, or to the background when there is none, then parents the incoming tile
 * under _grid and links slot and tile both ways. While enabled, each slot is registered in
 * PrimaryModuleController.SlotsToMonitor. An extension at the end maps each alignment to an
 * animation name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Obrebex;

public class EquationSlot : MonoBehaviour, IDropHandler
{


    #region Public
    #region Getters/Setters
    public Image Shadow
    {
        get
        {
            return _shadow;
        }

        set
        {
            _shadow = value;
        }
    }

    public bool IsBank
    {
        get
        {
            return _isBank;
        }

        set
        {
            _isBank = value;
        }
    }

    public string DesiredValue
    {
        get
        {
            return _desiredValue;
        }

        set
        {
            _desiredValue = value;
            // An empty or whitespace desired value deactivates the slot and any other value
            // activates it, so setting IsActive afterwards overrides this.
            if (_desiredValue.IsNullOrWhitespace())
            {
                IsActive = false;
            }
            else
            {
                IsActive = true;
            }
        }
    }

    public bool IsActive
    {
        get
        {
            return _isActive;
        }

        set
        {
            _isActive = value;
            // Both branches use _myImage, which Awake fills, so this setter must not run before
            // Awake.
            if (_isActive)
            {
                _toHide.SetActive(true);
                _myImage.enabled = true;
            }
            else
            {
                _toHide.SetActive(false);
                _myImage.enabled = false;
            }
        }
    }

    public bool IsFiller
    {
        get
        {
            return _isFiller;
        }

        set
        {
            _isFiller = value;
            // Only true is acted on; setting false leaves the no-tile sprite and hidden _toHide in
            // place until another setter redraws.
            if(_isFiller)
            {
                _toHide.SetActive(false);
                _myImage.enabled = true;
                _myImage.sprite = Resources.Load<Sprite>("Slots/Grid_NoTileSlot");
            }
        }
    }

    public Image MyImage
    {
        get
        {
            return _myImage;
        }
    }

    public EquationValue Item
    {
        get
        {
            return _item;
        }

        set
        {
            _item = value;
        }
    }

    public EquationRow MyRow
    {
        get
        {
            return _myRow;
        }

        set
        {
            _myRow = value;
        }
    }

    public bool Locked
    {
        get
        {
            return _locked;
        }

        set
        {
            _locked = value;
            // Filler slots switch straight to the gold no-tile and center depth sprites; other
            // slots redraw through SetSlotArt, which reads _locked after it was assigned above.
            if (IsFiller)
            {
                _myImage.sprite = Resources.Load<Sprite>("Slots/Gold_Grid_NoTileSlot");
                _shadow.sprite = Resources.Load<Sprite>("Slots/Gold_GridDepth_Center");
            }
            else
            {
                SetSlotArt(_mySlotArtType);
            }
        }
    }

    public SlotArtType MySlotArtType
    {
        get
        {
            return _mySlotArtType;
        }

        set
        {
            _mySlotArtType = value;
            // Assigning the art type redraws the slot at once instead of waiting for another state
            // change.
            SetSlotArt(_mySlotArtType);
        }
    }
    #endregion
    #endregion

    #region Private

    /// <summary>
    /// Tiles placed in this slot are parented here; PlaceValue also reparents a swapped tile under
    /// the origin slot's _grid.
    /// </summary>
    [SerializeField]
    private Transform _grid;
    [SerializeField]
    private GameObject _toHide;
    [SerializeField]
    private Image _shadow;
    [SerializeField]
    private bool _isBank;
    [SerializeField]
    private string _desiredValue = string.Empty;
    private bool _isActive = true;
    private bool _isFiller;

    /// <summary>
    /// Taken in Awake from the Image on this GameObject.
    /// </summary>
    private Image _myImage;
    private EquationValue _item;

    private EquationRow _myRow;

    private bool _locked;

    private SlotArtType _mySlotArtType;

    private void Awake()
    {
        _myImage = GetComponent<Image>();
    }

    private void SetSlotArt(SlotArtType artType)
    {
        // The shadow is turned off first so art types without depth show none; a slot whose image
        // is disabled stops here with the shadow hidden and its sprite unchanged.
        _shadow.enabled = false;
        if (!_myImage.enabled)
        {
            return;
        }
        // Example: a locked BottomLeft slot loads "Slots/Gold_Grid_Corner_BottomLeft" with shadow
        // "Slots/Gold_GridDepth_Left"; unlocked, the same names load without "Gold_".
        string goldPrefix = string.Empty;
        if (Locked)
        {
            goldPrefix = "Gold_";
        }
        // Filler slots show the no-tile sprite, and only the three bottom-row types get a centered
        // depth shadow.
        if (IsFiller)
        {
            _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_NoTileSlot");
            if (artType == SlotArtType.BottomLeft || artType == SlotArtType.BottomCenter || artType == SlotArtType.BottomRight)
            {
                _shadow.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "GridDepth_Center");
                _shadow.enabled = true;
            }
            else
            {
                _shadow.enabled = false;
            }
            return;
        }
        switch (artType)
        {
            case SlotArtType.BottomLeft:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Corner_BottomLeft");
                _shadow.enabled = true;
                _shadow.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "GridDepth_Left");
                break;
            case SlotArtType.BottomRight:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Corner_BottomRight");
                _shadow.enabled = true;
                _shadow.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "GridDepth_Right");
                break;
            case SlotArtType.Center:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Center");
                break;
            case SlotArtType.LeftWidow:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Corner_Widow_Left");
                _shadow.enabled = true;
                _shadow.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "GridDepth_Left");
                break;
            case SlotArtType.RightWidow:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Corner_Widow_Right");
                _shadow.enabled = true;
                _shadow.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "GridDepth_Right");
                break;
            case SlotArtType.TopLeft:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Corner_TopLeft");
                break;
            case SlotArtType.TopRight:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Corner_TopRight");
                break;
            case SlotArtType.BottomCenter:
                _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_Center");
                _shadow.enabled = true;
                _shadow.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "GridDepth_Center");
                break;
            default:
                break;
        }
        // Runs after the switch so an operator tile always replaces the chosen corner or center
        // art with the no-tile sprite and hides _toHide.
        if (Item && Item.Alignment == EquationValueAlignment.Operator)
        {
            _toHide.SetActive(false);
            _myImage.sprite = Resources.Load<Sprite>("Slots/" + goldPrefix + "Grid_NoTileSlot");
        }
    }

    /// <summary>
    /// Moves a tile into this slot without touching the current occupant, with no lock check, sound
    /// or animation; the old slot is cleared only if it still points at this tile.
    /// </summary>
    public void PlaceWithoutSwap(EquationValue val)
    {
        if(val == null)
        {
            Debug.LogError("trying to place null value without swap");
            return;
        }
        //Takes a value that's coming into the slot and empties the slot as well as updating the value to become attached to the slot, as this slot is now its "home"
        if (val.MyCurrentSlot && val.MyCurrentSlot)
        {
            if (val.MyCurrentSlot.Item == val)
            {
                val.MyCurrentSlot.Item = null;
            }
        }
        // Any previous _item of this slot is overwritten here without being moved anywhere.
        val.transform.SetParent(_grid);
        val.MyCurrentSlot = this;
        _item = val;
    }

    public void PlaceValue(EquationValue val)
    {
        if (val == null)
            return;

        // Inactive slots refuse placement unless they are bank slots.
        if (!IsActive && !IsBank)
            return;

        // A locked occupant blocks the whole placement: nothing moves and the dragged tile keeps
        // its slot.
        if (!_item || !_item.Locked)
        {
            if (Item != null)
            {
                // Swap example: tile A from slot S1 dropped on S2, which holds B, puts B under
                // S1._grid with S1.Item = B, and then A goes into S2 below.
                EquationSlot origin = val.MyCurrentSlot;
                if (origin)
                {
                    Item.transform.SetParent(origin._grid);
                    Item.MyCurrentSlot = origin;
                    origin.Item = Item;
                    // B locks in the origin only if it matches that slot's desired value and the
                    // origin is not a bank; otherwise it gets the placement sound and idle
                    // animation unless the controller reports Dead.
                    if (Item.Value == origin.DesiredValue && origin.IsBank == false)
                    {
                        // This slot takes the dragged tile first, or the check that locking runs
                        // would find the swapped tile still here and unlock it again.
                        EquationValue swapped = Item;
                        _item = val;
                        swapped.Locked = true;
                    }
                    else
                    {
                        if (!PrimaryModuleController.Instance.Dead)
                        {
                            AudioMan.Play("PieceLocksIntoPlace");
                            Item.PlayIdleAnimation();
                        }
                    }
                }
                else
                {
                    // The dragged tile had no origin slot, so the occupant is sent to the
                    // background at the drag's start position.
                    PrimaryModuleController.Instance.DropValueOnBackground(Item, DragHandler.StartPosition);
                }
            }
            else
            {
                EquationSlot origin = val.MyCurrentSlot;
                if (origin)
                {
                    // With an empty target, only the origin's reference to the dragged tile needs
                    // clearing.
                    origin.Item = null;
                }
            }
            val.transform.SetParent(_grid);
            val.MyCurrentSlot = this;
            _item = val;
            // A matching value in a non-bank slot locks the tile, and bank slots never lock; a
            // mismatch plays the same sound with the sad animation.
            if (_item.Value == DesiredValue && IsBank == false)
            {
                _item.Locked = true;
            }
            else
            {
                if (!PrimaryModuleController.Instance.Dead)
                {
                    AudioMan.Play("PieceLocksIntoPlace");
                    _item.PlaySadAnimations();
                }
            }
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Only IsActive is checked, so an inactive bank slot ignores pointer drops even though
        // PlaceValue would accept them.
        if (!IsActive)
            return;

        if (DragHandler.ItemBeingDragged != null)
        {
            PlaceValue(DragHandler.ItemBeingDragged.GetComponent<EquationValue>());
        }
    }

    private void OnEnable()
    {
        // AddUnique keeps a single entry per slot across repeated enables, and OnDisable removes
        // it again.
        PrimaryModuleController.SlotsToMonitor.AddUnique(this);
        // A slot with no assigned tile adopts the first EquationValue found under it.
        if (!Item)
        {
            Item = GetComponentInChildren<EquationValue>();
        }
    }

    private void OnDisable()
    {
        PrimaryModuleController.SlotsToMonitor.RemoveSafe(this, false);
    }
    #endregion
}

internal static class EquationValueAlignmentExtensions
{
    /// <summary>
    /// Cubed, Squared and Exponential share "Exponent", Operator and Neutral share "Neutral", and
    /// any unlisted value returns null.
    /// </summary>
    public static string AnimationString(this EquationValueAlignment type)
    {
        switch (type)
        {
            case EquationValueAlignment.Additive:
                return "Addition";
            case EquationValueAlignment.Cubed:
                return "Exponent";
            case EquationValueAlignment.CubeRoot:
                return "CubedRoot";
            case EquationValueAlignment.Divisive:
                return "Division";
            case EquationValueAlignment.Exponential:
                return "Exponent";
            case EquationValueAlignment.Log:
                return "Log";
            case EquationValueAlignment.Multiplicative:
                return "Multiplication";
            case EquationValueAlignment.Operator:
                return "Neutral";
            case EquationValueAlignment.Squared:
                return "Exponent";
            case EquationValueAlignment.SquareRoot:
                return "SquaredRoot";
            case EquationValueAlignment.Subtractive:
                return "Subtraction";
            case EquationValueAlignment.Neutral:
                return "Neutral";
            default:
                break;
        }
        return null;
    }
}
