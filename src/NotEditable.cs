/*
 * Locks this object and its transform against Inspector edits, and resets the transform to origin,
 * identity and unit scale while selected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NotEditable : MonoBehaviour
{
    void OnEnable()
    {
        transform.hideFlags = HideFlags.NotEditable;
        hideFlags = HideFlags.NotEditable;
    }

    void OnDrawGizmosSelected()
    {
        transform.position = Vector3.zero;
        // Removes all rotation
        transform.rotation = Quaternion.identity;
        // Removes all scale values
        transform.localScale = Vector3.one;
    }
}
