using System;
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At")]
[Serializable]
public class SmoothLookAt : MonoBehaviour
{
    public Transform target;
    public float damping;
    public bool smooth;

    public SmoothLookAt()
    {
        damping = 6.0f;
        smooth = true;
    }

    // Place the script in the Camera-Control group in the component menu
    // Update is called once per frame
    public virtual void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        // With smooth off, the rotation snaps straight to the target each frame.
        if (!smooth)
        {
            transform.LookAt(target);
            return;
        }
        // Look at and dampen the rotation
        var rotation = Quaternion.LookRotation(target.position - transform.position);
        // Default damping 6 at 60 fps covers a tenth of the remaining angle per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
    }

    // Use this for initialization
    public virtual void Start()
    {
        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
        {
            // Frozen so physics torque cannot fight the scripted rotation.
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    public virtual void Main()
    {
    }
}
