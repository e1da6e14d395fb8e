using System;
using UnityEngine;

/// <summary>
/// Start, Update and Main are all empty, so this component does nothing.
/// </summary>
[Serializable]
public class Menu : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
