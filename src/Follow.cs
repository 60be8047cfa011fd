/*
 * Keeps this object at the target's position plus a fixed offset, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Follow : MonoBehaviour
{
    public Transform target;

    public Vector3 offset;

    void LateUpdate()
    {
        if (target)
        {
            transform.position = target.position + offset;
        }
    }
}
