using UnityEngine;

/// <summary>
/// Base class for player input. Calculates the player's turning direction from the device's acceleration.
/// </summary>
public class PlayerInput : SingletonBehaviour<PlayerInput> {
    #region Variables
    #region Public variables
    public float speedChangeResponsiveness = 2.5f;
    #endregion

    #region Private variables
    private Vector3 _touchCoords;                           //The current touch coordinates on-screen.

    private float _max_Z_Accel = .3f, _max_Y_Accel = .9f;   // Maximum turning angle on the z and y axes based on the device's movement
    private float _min_Y_Accel = 0;                         // Y acceleration before minimum
    private float accMultiplier = 1;                        // value to multiply the acceleration by (based on Y acceleration change speed)
    // variables for direction presentation
    float horizontalinput = 0;                              //Value between -1 and 1 that determines the direction of turning
    float smoothedhorizontalinput = 0;                      //smoothed input
    float smoothedhorizontalinputcurrentvelocity = 0;       //smoothed input velocity
    float lastTick = 0;
    float minTick = .965f;
    private int steeringMode;
    private float vMax;
    private int car;
    #endregion
    #endregion

    #region Properties
    //Quick definitions for the properties.    
    private CarBehaviour carBehaviour {
        get {
            return GameManager.instance.playerCarBehaviour;
        }
    }
    #endregion

    #region MonoBehaviour-like functions
    void Start() {
        //Make phone always on
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public int buttonDirection;
    float lastAcc = 0;
    float accChangeSpeed = 0;

    void Update() {
        //Detect Y acceleration
        Vector3 acc = Input.acceleration;
        float xdup = acc.x;
        acc.x = -acc.y;
        acc.y = xdup;

        // Axes are swapped so that sideways tilt reads as acc.y. Squaring the tilt keeps its sign
        // and makes small tilts weaker.
        if (acc.y < -_min_Y_Accel)
            horizontalinput = -(acc.y * acc.y);
        else if (acc.y  > _min_Y_Accel)
            horizontalinput = (acc.y  * acc.y);
        else
            horizontalinput = 0;

        // This is measured over fixedDeltaTime even though it runs in Update. debugAccel displays
        // it.
        accChangeSpeed = (Mathf.Abs(acc.y - lastAcc)) / Time.fixedDeltaTime;

        lastAcc = acc.y;
        accMultiplier = Mathf.Lerp(accChangeSpeed, 0, Time.fixedDeltaTime * 15) + 1;

        // Sensitivity is 6 for the lowest strafeSpeed and falls to 4 at 10 and above. Together
        // these make 0.41 tilt give full turn at worst handling and 0.5 at best.
        horizontalinput = Mathf.Clamp(((6 - Mathf.InverseLerp(6, 10, GameManager.instance.playerCarBehaviour.strafeSpeed) * 2f) ) * horizontalinput, -1, 1);

        horizontalinput = Mathf.Clamp(horizontalinput, -1, 1);

        carBehaviour.turnDirection = horizontalinput;

        if(debugAccel != null) {
            debugAccel.text = accChangeSpeed.ToString("0.0");
        }
    }

    public TextMesh debugAccel;

    float keyHorizontal = 0;
    float keyHorizontalVel = 0;
    float targetKeyHorizontal = 0;
            
    void FixedUpdate() {
        carBehaviour.acceleration = buttonDirection;
    }
    #endregion
}
