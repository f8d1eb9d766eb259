/*
 * Groups the equation slots under one row and answers questions about their contents. Awake
 * collects the child slots in hierarchy order and links each one back to the row. That order
 * decides which tiles fall left or right of the first =, [, ], : or ; tile. Locking the row locks
 * every slot and, when the row holds values, plays a sound and scores the row.
 */
using System.Collections.Generic;
using System.Linq;
using Obrebex;
using UnityEngine;

public class EquationRow : MonoBehaviour
{
    private bool _locked;

    private List<EquationSlot> _mySlots = new List<EquationSlot>();

    public List<EquationSlot> MySlots
    {
        get { return _mySlots; }
        set { _mySlots = value; }
    }

    public bool Locked
    {
        get => _locked;
        set
        {
            _locked = value;
            foreach (var slot in _mySlots)
            {
                slot.Locked = Locked;

                // Unlocking clears each slot's lock but leaves item locks as they are; only
                // locking reaches the items.
                if (_locked && slot.Item) {
                    slot.Item.Locked = true;
                }
                
            }

            // This runs on every assignment of true, not only on a change from false.
            if (Locked && InUse && !PrimaryModuleController.Instance.Dead) {
                AudioMan.Play("HappyRobotsSolveRow");
                ScoreController.Instance.ModifyScore(ScoringType.RowLocked);
                Debug.Log("Row Locked");
            }
        }
    }

    public bool InUse
    {
        get
        {
            var inUse = false;
            foreach (var slot in MySlots)
            {
                // A slot counts only if its item has a non-blank value, so tiles with blank values
                // do not mark the row as in use.
                if (slot.Item != null && !slot.Item.Value.IsNullOrWhitespace())
                {
                    inUse = true;
                }
            }

            return inUse;
        }
    }

    public bool ContainsOperator()
    {
        foreach (var slot in MySlots)
        {
            if (slot.Item != null)
            {
                if (slot.Item.Value == "=" || slot.Item.Value == "[" ||slot.Item.Value == "]" ||slot.Item.Value == ":" ||    slot.Item.Value == ";")
                {
                    return true;
                }
            }
        }

        return false;
    }

    public List<EquationValue> ValuesToLeftOfEqualSign()
    {
        List<EquationValue> values = new List<EquationValue>();

        foreach (var slot in MySlots)
        {
            if (slot.Item == null)
            {
                continue;
            }

            // Collection stops at the first operator tile; e.g. tiles 2, +, 3, =, 5 give 2, + and
            // 3, since + is not treated as an operator here.
            if (slot.Item.Value == "=" || slot.Item.Value == "[" ||slot.Item.Value == "]" ||slot.Item.Value == ":" ||    slot.Item.Value == ";")
            {
                break;
            }

            
            values.AddUnique(slot.Item);


        }

        return values;
    }
    
    
    public List<EquationValue> ValuesToRightOfEqualSign()
    {
        List<EquationValue> values = new List<EquationValue>();
        var pastOperator = false;
        foreach (var slot in MySlots)
        {
            if (slot.Item == null)
            {
                continue;
            }

            // Every operator tile is skipped, including later ones, so tiles a, =, b, ;, c give b
            // and c.
            if (slot.Item.Value == "=" || slot.Item.Value == "[" ||slot.Item.Value == "]" ||slot.Item.Value == ":" ||    slot.Item.Value == ";")
            {
                pastOperator = true;
                continue;
            }

            if (pastOperator)
            {
                values.AddUnique(slot.Item);
                continue;        
            }

        }

        return values;
    }

    private void Awake()
    {
        _mySlots = GetComponentsInChildren<EquationSlot>().ToList();
        foreach (var slot in _mySlots)
        {
            slot.MyRow = this;
        }
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        
    }
}
