/*
 * Exposes the object's world position as a read-only property; its private setter discards any
 * value.
 */
using UnityEngine;
using EduUtils.Events;

public class InterfaceClickableButton : MonoBehaviour
{
    public Vector3 Position
    {
        get { return transform.position; }
        private set { }
    }
}
