using System;
using UnityEngine;

[Serializable]
public class NewBehaviourScript : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // A left click on any frame loads the scene with build index 1.
        if (Input.GetMouseButtonDown(0))
            Application.LoadLevel(1);
    }

    public virtual void Main()
    {
    }
}
