/*
 * Turns its object each frame to face the same way the main camera looks, using the camera
 * transform cached in Start.
 */
using RoR2;
using UnityEngine;

public class BillboardingScript : MonoBehaviour
{
    private Camera mainCam;
    private Transform cameraTransform;

    void Start()
    {
        mainCam = Camera.main;
        cameraTransform = mainCam.transform;
    }

    void Update()
    {
        transform.forward = -cameraTransform.forward;
    }
}
