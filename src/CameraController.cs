using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Controls the follow, zooming, and shaking of the camera
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Level bounds in world units. The camera is clamped inside them and zooms out to fit them.
    /// </summary>
    public Vector2 minimumWorldPosition;
    public Vector2 maximumWorldPosition;

    /// <summary>
    /// 0 never moves the camera; 1 snaps straight to the player. 0.1 covers 10% of the remaining
    /// gap each frame, so the follow speed depends on frame rate.
    /// </summary>
    public float horizontalFollowWeight = 0.1f; // Value should range from 0 to 1
    public float verticalFollowWeight = 0.1f;   // Value should range from 0 to 1

    public float zoomOutRate = 0.5f;

    public float maxCameraShakeOffset = 5f;
    public float maxCameraShakeAngle = 30f;
    public float shakeReductionPerSecond = 0.5f;

    private PlayerController playerController;
    private PlayerMovement player;

    private float traumaAmount;
    private float shake;
    private float baseCameraOrthoSize = 5f;
    private float finalCameraOrthoSize = 5f;

    private Vector2 baseCameraPosition;
    private Vector2 finalCameraPosition;
    private bool shouldZoomOutCamera;
    private float zoomFraction;

    // Initialize player reference and boundaries
    void Start()
    {
        playerController = GameObject.Find("Player").GetComponent<PlayerController>();
        player = playerController.GetPlayerMovement();

        baseCameraOrthoSize = Camera.main.orthographicSize;
        // The zoom-out target is the centre of the bounds, e.g. bounds (0,0)-(40,20) give (20,10).
        finalCameraPosition = new Vector2((maximumWorldPosition.x + minimumWorldPosition.x) / 2f,
                                          (maximumWorldPosition.y + minimumWorldPosition.y) / 2f);

        float worldXLength = maximumWorldPosition.x - minimumWorldPosition.x;
        float worldYLength = maximumWorldPosition.y - minimumWorldPosition.y;

        // Check whether the camera orthoSize is determined by the X world length or the Y world length
        if (worldXLength > worldYLength * Camera.main.aspect)
        {
            finalCameraOrthoSize = worldXLength / 2f / Camera.main.aspect;
        } else
        {
            finalCameraOrthoSize = worldYLength / 2f;
        }
    }

    // Updates the reference to the player (so only one player can be referenced at a time),
    // the current camera position, (each update) and manages camera shake
    void Update()
    {
        // Refreshes the player reference first, so the follow below never reads a deactivated
        // player.
        UpdatePlayerReference();

        // While zooming out, both follow and shake stop.
        if (shouldZoomOutCamera)
        {
            UpdateCameraZoom();
        } else
        {
            UpdateCamera();
            UpdateCameraShake();
        }


        // Camera shake helper- trigger a screenshake
        if (Input.GetKeyDown(KeyCode.Period))
        {
            AddTrauma(0.2f);
        }
    }

    /* Updates the camera every frame to transition smoothly. Distance
    * between the camera and the player obtained, followWeight specifies 
    * velocity of camera. Camera bounded by pre-defined min and max coordinates. 
    */
    private void UpdateCamera()
    {
        float newXCameraPosition = (1 - horizontalFollowWeight) * Camera.main.transform.position.x + horizontalFollowWeight * player.transform.position.x;
        float newYCameraPosition = (1 - verticalFollowWeight) * Camera.main.transform.position.y + verticalFollowWeight * player.transform.position.y;
        float newZCameraPosition = Camera.main.transform.position.z;

        float orthoSize = Camera.main.orthographicSize;
        float mainCameraHalfOrthoWidth = Camera.main.orthographicSize * Camera.main.aspect;

        // Limits are on the camera centre, inset by half the view, so the view edges stay inside
        // the bounds.
        float minCameraXPosition = minimumWorldPosition.x + mainCameraHalfOrthoWidth;
        float maxCameraXPosition = maximumWorldPosition.x - mainCameraHalfOrthoWidth;
        float minCameraYPosition = minimumWorldPosition.y + orthoSize;
        float maxCameraYPosition = maximumWorldPosition.y - orthoSize;

        // Clamping camera X position within min and max bounds
        if (newXCameraPosition <= minCameraXPosition)
        {
            newXCameraPosition = minCameraXPosition;
        } else if (newXCameraPosition >= maxCameraXPosition)
        {
            newXCameraPosition = maxCameraXPosition;
        }

        // Clamping camera Y position within min and max bounds
        if (newYCameraPosition <= minCameraYPosition)
        {
            newYCameraPosition = minCameraYPosition;
        } else if (newYCameraPosition >= maxCameraYPosition)
        {
            newYCameraPosition = maxCameraYPosition;
        }

        // Set camera position
        Camera.main.transform.position = new Vector3(newXCameraPosition, newYCameraPosition, newZCameraPosition);
    }

    public void UpdateCameraSize(float newOrthoSize)
    {
        float startOrthoSize = Camera.main.orthographicSize;
        StartCoroutine(ScaleCameraOverTime(startOrthoSize, newOrthoSize));
    }

    IEnumerator ScaleCameraOverTime(float startSize, float endSize)
    {
        // Steps of 0.05 at about 0.01 s each; float drift can skip the final step, so the end size
        // is set once the loop is done.
        for (float scaleFraction = 0; scaleFraction <= 1; scaleFraction += 0.05f) {
            Camera.main.orthographicSize = Mathf.Lerp(startSize, endSize, scaleFraction);
            yield return new WaitForSeconds(0.01f);
        }
        Camera.main.orthographicSize = endSize;
    }

    /* Updates the camera position and angle according to the given trauma 
     * amount to mimic camera shake. The amount of shake is reduced in each
     * update according to the rate specified.
     */
    private void UpdateCameraShake()
    {
        // Shake is trauma squared: trauma 0.5 gives shake 0.25, so up to 7.5 degrees and 1.25
        // units with the defaults.
        float cameraShakeAngle = maxCameraShakeAngle * shake * Random.Range(-1f, 1f);
        float cameraShakeOffsetX = maxCameraShakeOffset * shake * Random.Range(-1f, 1f);
        float cameraShakeOffsetY = maxCameraShakeOffset * shake * Random.Range(-1f, 1f);
        Vector3 cameraShakeOffset = new Vector3(cameraShakeOffsetX, cameraShakeOffsetY, 0f);

        // Adjust camera
        Camera.main.transform.rotation = Quaternion.identity;
        Camera.main.transform.rotation = Camera.main.transform.rotation * Quaternion.Euler(0, 0, cameraShakeAngle);
        // The offset is applied after UpdateCamera and carries into the next frame's follow blend.
        Camera.main.transform.position = Camera.main.transform.position + cameraShakeOffset;

        // Reduce trauma per second
        traumaAmount -= shakeReductionPerSecond * Time.deltaTime;
        // Clamping keeps trauma within 0..1 even after several AddTrauma calls.
        traumaAmount = Mathf.Clamp01(traumaAmount);

        // Update shake amount based on trauma amount
        shake = traumaAmount * traumaAmount;
        shake = Mathf.Clamp01(shake);
    }

    // Update reference to player object if player object has re-spawned
    private void UpdatePlayerReference() {
        if (!player.gameObject.activeSelf)
        {
            player = playerController.GetPlayerMovement();
        }
    }

    /* Increases the amount of trauma by a given amount, which will determine how
     * much shaking the camera will do when updated.
     */
    public void AddTrauma(float amount)
    {
        // Not clamped here; the excess is clamped away on the next shake update.
        traumaAmount += amount;
    }

    // Camera stops following the player and zooms out to see entire world
    public void ZoomOutCameraToWorldBounds()
    {
        shouldZoomOutCamera = true;
        // Starts the zoom from wherever the camera is now, at its current size, with the shake's
        // tilt cleared.
        baseCameraPosition = Camera.main.transform.position;
        baseCameraOrthoSize = Camera.main.orthographicSize;
        Camera.main.transform.rotation = Quaternion.identity;
    }

    private void UpdateCameraZoom()
    {
        // zoomFraction advances after use, so the first frame sits at the start position.
        Camera.main.orthographicSize = Mathf.Lerp(baseCameraOrthoSize, finalCameraOrthoSize, zoomFraction);
        Vector2 currentCameraPosition = Vector2.Lerp(baseCameraPosition, finalCameraPosition, zoomFraction);
        Camera.main.transform.position = new Vector3(currentCameraPosition.x, currentCameraPosition.y, Camera.main.transform.position.z);
        // zoomOutRate 0.5 finishes the zoom in about 2 seconds.
        zoomFraction += zoomOutRate * Time.deltaTime;
        if (zoomFraction >= 1) {
            zoomFraction = 1;
        }
    }

    // Checks whether the camera is done zooming out
    public bool IsDoneZooming()
    {
        return zoomFraction >= 1;
    }
}
