using UnityEngine;

/// <summary>
/// Processes every piece of skidmark (the actual rubber burn on the ground).
/// </summary>
public class SkidmarkBehaviour : MonoBehaviour {
    private Vector3 startPosition; //Start position of this GameObject. It will always inherit its Y; in order to prevent gradual climbing or sinking.
    private Vector3 startLocalPosition;
    private Vector3 position;
    private Vector3 localPosition;
    
    public bool rotateMe;

    void OnEnable() {
        // Outside a scene with a GameManager the mark stays fixed where it was placed.
        if(FindObjectOfType(typeof(GameManager)) == null) {
            modifyPos = false;
            enabled = false;
            return;
        }

        //Initialize.
        startPosition = transform.position;
        startLocalPosition = transform.localPosition;
    }

    bool modifyPos = true;
    void FixedUpdate() {
        if(GameManager.instance == null) {
            return;
        }

        //Only run at normal time scale.
        if(Time.timeScale != 1)
            return;

        if(GameManager.instance.pause)
            return;

        if (rotateMe) {
            //Spin around the X axis
            gameObject.transform.localRotation = Quaternion.Euler(new Vector3(982 * Time.time, 0, 0));
        }

        if (!modifyPos)
            return;

        position = transform.position;
        // World Y is held at the start height so the mark neither climbs nor sinks over time.
        position.y = startPosition.y;
        transform.position = position; //If this isn't attached to a car, then we'll make sure it doesn't move

        localPosition = transform.localPosition;
        // Local X and Z are pinned back to their start values. A mark parented to a car therefore
        // stays at its spot relative to the car, while world Y stays fixed.
        localPosition.x = startLocalPosition.x;
        localPosition.z = startLocalPosition.z;
        transform.localPosition = localPosition; //If this is attached to a car, then we'll make sure it doesnt move

    }
}
