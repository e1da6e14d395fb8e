/*
 * Schedules this game object's destruction timeOut seconds after Awake by calling DestroyNow by
 * name through Invoke, optionally detaching its child transforms first so they stay in the scene.
 */
using System;
using UnityEngine;

[Serializable]
public class TimedObjectDestructor : MonoBehaviour
{
    public float timeOut;
    public bool detachChildren;

    public TimedObjectDestructor()
    {
        timeOut = 1.0f;
    }

    public virtual void Awake()
    {
        Invoke("DestroyNow", timeOut);
    }

    public virtual void DestroyNow()
    {
        if (detachChildren)
        {
            transform.DetachChildren();
        }
        DestroyObject(gameObject);
    }

    public virtual void Main()
    {
    }
}
