/*
 * Moves this object to cameraPosition's position every frame, leaving its rotation untouched.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public Transform cameraPosition;
    private void Update()
    {
        transform.position = cameraPosition.position;
    }

}
