using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

/// <summary>
/// Lays out a two-sided expression whose sides can each be a plain value (top only) or a fraction
/// (top over bottom), and places the division lines, grid alignment and operator to suit. Requires
/// BlitzBox on the same object.
/// </summary>
[RequireComponent(typeof(BlitzBox))]
public class BlitzBoxPolishHandler : MonoBehaviour
{
    [SerializeField] List<GameObject> _leftTopValues; // The top-left objects
    [SerializeField] List<GameObject> _leftBottomValues; // The bottom left objects
    [SerializeField] List<GameObject> _rightTopValues; // The top right objects
    [SerializeField] List<GameObject> _rightBottomValues; // The bottom right objects
    [SerializeField] GridLayoutGroup _leftGrid; // Reference to the left grid
    [SerializeField] GridLayoutGroup _rightGrid; // Reference to the right grid
    [SerializeField] GameObject _operatorObject; // Reference to the operator object
    [SerializeField] GameObject _leftDivisionLine; // Reference to the division line
    [SerializeField] GameObject _rightDivisionLine; // Reference to the division line

    BlitzBox _myBox; // A friendly reference to the BlitzBox component

    void Awake()
    {
        _myBox = GetComponent<BlitzBox>();
    }

    /// <summary>
    /// Safe to call repeatedly; every flag is recomputed from which value objects are active, so it
    /// should run after values are set. Each value list needs at least one element, since the
    /// operator step reads index 0 of both left lists.
    /// </summary>
    public void CleanBlitzBoxOnMyObject()
    {
        // If both lists in the left box are filled....
        bool leftTopFilled = false;
        bool leftBottomFilled = false;
        // A side counts as filled when any one of its objects is active; an empty list counts as
        // unfilled.
        foreach(GameObject go in _leftTopValues)
        {
            if (go.activeSelf)
            {
                // We have a top value
                leftTopFilled = true;
                break;
            }
        }
        foreach(GameObject go in _leftBottomValues)
        {
            if (go.activeSelf)
            {
                leftBottomFilled = true;
                break;
            }
        }
        // The division line only makes sense when there is something both above and below it.
        if (leftTopFilled == true && leftBottomFilled == true)
        {
            // Activate the line
            _leftDivisionLine.SetActive(true);
        }
        else
        {
            _leftDivisionLine.SetActive(false);
        }
        // If only the top part of the left box is filled, set to child alignment to middle right
        if (!leftBottomFilled && leftTopFilled)
        {
            // A lone top value is pushed right, toward the operator, so it doesn't sit off-centre
            // away from the middle of the expression.
            _leftGrid.childAlignment = TextAnchor.MiddleRight;
        }
        // Otherwise, keep it in the middle
        else
        {
            _leftGrid.childAlignment = TextAnchor.MiddleCenter;
        }

        // Right side
        // If both lists in the right box are filled....
        bool rightTopFilled = false;
        bool rightBottomFilled = false;
        foreach (GameObject go in _rightTopValues)
        {
            if (go.activeSelf)
            {
                // We have a top value
                rightTopFilled = true;
                break;
            }
        }
        foreach (GameObject go in _rightBottomValues)
        {
            if (go.activeSelf)
            {
                rightBottomFilled = true;
                break;
            }
        }
        if (rightTopFilled == true && rightBottomFilled == true)
        {
            // Activate the line
            _rightDivisionLine.SetActive(true);
        }
        else
        {
            _rightDivisionLine.SetActive(false);
        }
        
        // If only the top part of the right box is filled, set to child alignment to middle left
        if (!rightBottomFilled && rightTopFilled)
        {
            // Mirror of the left side: a lone top value hugs the operator from the right.
            _rightGrid.childAlignment = TextAnchor.MiddleLeft;
        }
        // Otherwise, keep it in the middle
        else
        {
            _rightGrid.childAlignment = TextAnchor.MiddleCenter;
        }

        // Parent exception in cleaning the operator
        if (leftBottomFilled && !leftTopFilled && rightBottomFilled && !rightTopFilled)
        {
            // Set the operator to the exact Y position of the bottom values.
            _operatorObject.transform.position =  new Vector3(_operatorObject.transform.position.x, _leftBottomValues[0].transform.position.y, _operatorObject.transform.position.z);
        }
        else if (!leftBottomFilled && leftTopFilled && !rightBottomFilled && rightTopFilled)
        {
            // Set the operator to the exact Y position of the top values.
            _operatorObject.transform.position =  new Vector3(_operatorObject.transform.position.x, _leftTopValues[0].transform.position.y, _operatorObject.transform.position.z);
        }
       else
        {
            // Set the operator halfway between the top and bottom values
            _operatorObject.transform.position = new Vector3(_operatorObject.transform.position.x, (_leftBottomValues[0].transform.position.y + _leftTopValues[0].transform.position.y)/2, _operatorObject.transform.position.z);
        }
    }
}
