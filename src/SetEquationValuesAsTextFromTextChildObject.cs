/*
 * Editor context-menu action that copies the child Text's string into this object's EquationValue.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]

public class SetEquationValuesAsTextFromTextChildObject : MonoBehaviour {
    [ContextMenu("Do The Thing")]
    private void DoTheThing() {
        GetComponent<EquationValue>().Value = GetComponentInChildren<Text>().text;
    }
}
