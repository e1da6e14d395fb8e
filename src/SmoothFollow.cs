using System;
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow")]
[Serializable]
public class SmoothFollow : MonoBehaviour
{
    /// <summary>
    /// When target is null, LateUpdate returns without moving the camera.
    /// </summary>
    public Transform target;
    public float distance;

    // the height we want the camera to be above the target
    public float height;
    public float heightDamping;

    public float rotationDamping;

    public SmoothFollow()
    {
        distance = 10.0f;
        height = 5.0f;
        heightDamping = 2.0f;
        rotationDamping = 3.0f;
    }

    // Place the script in the Camera-Control group in the component menu
    // Update is called once per frame
    public virtual void LateUpdate()
    {
        // Early out if we don't have a target
        if (!target)
        {
            return;
        }
        // Calculate the current rotation angles
        var wantedRotationAngle = target.eulerAngles.y;
        // Each Lerp moves damping times deltaTime of the gap per frame; heightDamping 2 at 60 fps
        // closes about 3% of the height difference each frame.
        var wantedHeight = target.position.y + height;
        var currentRotationAngle = transform.eulerAngles.y;
        var currentHeight = transform.position.y;
        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
        // Convert the angle into a rotation
        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = target.position;
        // The offset uses only the damped yaw, so the target's pitch and roll never swing the
        // camera; x and z snap behind the target with no damping.
        transform.position = transform.position - currentRotation * Vector3.forward * distance;
        // Set the height of the camera
        transform.position = new Vector3(
        transform.position.x,
        currentHeight,
        (transform.position.z));
        // Always look at the target
        transform.LookAt(target);
    }

    public virtual void Main()
    {
    }
}
