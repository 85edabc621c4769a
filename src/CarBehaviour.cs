using UnityEngine;
using System.Collections;


///<summary>
///Allows player-controlled movement of a car in a 2.5D environment.
///</summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class CarBehaviour : MonoBehaviour {
    //====================================================
    //====DEFINITIONS=====================================
    //====================================================
    public GameObject redLights;                            //Refers to the GameObject that holds the red brake lights.
    public MeshRenderer            chassis;                 //Refers to the GameObject that holds the chassis.
    public MeshRenderer[]        wheels;                       //Refers to the GameObjects that holds the wheels.    
    public float                totalWorth;                //Value that represents how good the car is. For demonstration purposes.
    public Transform            shadow;                       //References the shadow child transform position, rotation and scale will get set.
    
    public AudioSource        carEngineSound;                //Audio source to use when car engine starts.
    public AudioSource        tireBurnSound;                //Audio source to use when getting skid marks.
    public AudioSource        carEngineAccelSound;        //Audio source to use for car revving up.
    
    public Material[]            carPaints;                  //Materials for the chassis.
    public Texture2D[]            orginalTextures;             //Original texture to be used in Stickers.
    public Material[]            wheelPaints;                  //Materials for the wheels.

    [SerializeField] public Sticker[] stickers;        //List of stickers to choose from.
    public int                    currentSticker;             //Index of the sticker currently in use.     
    
    public SkidmarkGenerator leftSkid;                //Left skidmark generator.
    public SkidmarkGenerator rightSkid;                //Right skidmark generator.

    
    //====================================================
    //====STATS===========================================
    //====================================================
    public int                            price = 2000;        //How much the car costs.
    [Range(6.0f, 10.0f)] public float     strafeSpeed = 6.5f;    //How quickly does the car strafe?
    [HideInInspector] public float         speedMultipler = 1;
    [Range(15.0f, 45.0f)] public float    maxSpeed = 17.0f;    //How quickly can this car go to? - remember unit is in m/s, NOT km/h!
    [Range(0.0f, 1.0f)] public float    carAcceleration = 0.5f;        //This number is multiplied by how fast the car accelerates to maximum speed from minimum speed.
    [Range(0.0f, 1.0f)] public float    carBraking = 0.7f;            //This number is multiplied by how fast the car decelerates.
    public float                        leftBoundary = -4.5f;     //How much can we go to the left?
    public float                        rightBoundary = 4.5f;     //How much can we go to the right?
    public float                        maxXRotation = 5.0f;     //This creates a lean effect when moving up and down.
    public int                            numberOfGears = 4;         //This is the same as iterations, it defines how much discrete sections of gear do we have before we transition to the next speed.
    
    [HideInInspector] public float         speed = 10.0f;     //Defines the displacement of the car alongside the z axis in m/s - don't modify this unless you have a really good reason.
    [HideInInspector] public float         targetX = 1.0f;     //The car's current target position on the x axis.
    [Range(5.0f, 15.0f)] public float     zRotationFactor = 12.5f;
    
    private bool doubleScore {
        get {
            return GameManager.instance.doubleScore;
        }
    }

    private Transform _transform;                 //Caching for the transform of the current GameObject. This is cached because efficiency.
    private Rigidbody _rigidbody;                 //Caching for the rigidbody of the current GameObject. Also cached because efficiency.
    private Vector3 positionDisplacement = Vector3.zero; //This displaces the car backwards when they hit an obstacle.
    private float currentStrafeVelocity;         //Stores the current strafing velocity of the car.
    private float smoothedStrafeVelocityChange;    //This stores the smoothed velocity that is used to rotate the car on its Z axis.
    private float smoothedStrafeVelocityChangeVelocity; //This stores the smoothed velocity of the smoothed velocity that is used to rotate the car on its Z axis.
    private float xRotationVelocity;             //How fast is the car rotating in its x axis?
    private int currentGenerator;                 //Which generator (left or right) are we currently using to generate skidmarks?
    private bool steeringDisabled = false;         //Is steering disabled?
    private bool brakingDisabled = false;        //Is braking disabled?
    private bool turboDisabled = false;            //Is turbo disabled?
    private Vector3 shadowRotation;                //Used to grab the rotation of the car so that the shadow only inherits its rotation on the y axis.
    private Vector3 shadowStartRotation;        //The initial rotation of the shadow.
    private float baseStrafeSpeed;                //We use this for powerups. Sets the base strafing speed.
    private float baseDamageResistance;            //We use this for powerups. Sets the base damage resistance.
    private MeshRenderer shieldRenderer;        //The renderer of the shield mesh, a copy of the chassis mesh.
    private float defaultFOV, desiredFOV;
    public bool shieldOn = false;

    //====================================================
    //====MATH============================================
    //====================================================
    private float currentAcceleration = 0;        //What is the car's current acceleration?
    private float previousSpeed = 0;            //The speed before.
    private float oppositeDirectionScore = 0;     //Score earned while driving in the opposite direction.

    //====================================================
    //====SHADOW==========================================
    //====================================================
    private Vector3 shadowRelativePosition;        //Distance between car and shadow.
    private bool shiftingGears;                 //Is the car "shifting gears"? (angles up)
    private bool respawning;                     //Are we respawning?
    //Graphics Settings
    bool lowGraphics;

    Vector3 initialScale = Vector3.one;
    Vector3 shadowInitialScale = Vector3.one;

    private float ar, arv, rro, rrov, targetar, targetrro, startAr, startRro;

    //====================================================
    //====DYNAMIC CONTROLS=================================
    //====================================================
    [HideInInspector] public float acceleration;          //The player acceleration. 1 for accelerate, -1 for brake, 0 for no touch.
    [HideInInspector] public float turnDirection;        //The player turn direction. 1 for right, -1 for left, 0 for no touch.
    private Vector3 previousPos;                            //Previously calculated position.
    private Vector3 previousCalculatedVelocity = Vector3.zero; //Previously calculated velocity.
    [HideInInspector] public Vector3 calculatedVelocity;    //The actually calculated velocity which the script will use. It is generated by dividing the distance between the current position and the previous position by Time.fixedDeltaTime, which gets rid of the players useless inputs.
    private float xVelocityDelta;                            //The different velocity between current velocity and previous velocity.

    float enginePitchChangeVel, engineVolumeChangeVel, tireVolumeChangeVel;
    float xvel;

    #region MonoBehaviour Functions
    void Awake() {
        initialScale = transform.localScale;
        //If the game manager is missing for some reason...
        if (GameManager.instance == null) {
            enabled = false; //Make the car NOT controlable
        }

        //Run checks
        if (shadow == null) { //Make sure the field for plane is populated
            shadow = transform.FindChild("Plane"); //If not, then we will try to find it on our own
            if (Application.loadedLevel == 0 && shadow != null) {
                Destroy(shadow.gameObject); //We don't want to have the shadow on the menu.
            }
        }

        if (leftSkid == null && price != -1) {
            leftSkid = transform.FindChild("skidleft").GetComponent<SkidmarkGenerator>();
        }

        if (rightSkid == null && price != -1) {
            rightSkid = transform.FindChild("skidright").GetComponent<SkidmarkGenerator>();
        }
        
        if (Application.loadedLevel != 0) {
            var go = Instantiate(chassis.gameObject, chassis.transform.position, chassis.transform.rotation) as GameObject;

            go.transform.parent = transform;

            go.transform.localScale = chassis.transform.localScale;

            go.renderer.material = PowerupManager.instance.shield;
            shieldRenderer = (MeshRenderer)go.renderer;
            shieldRenderer.material.SetFloat("_On", 0);
        }
                

        _transform = transform; _rigidbody = rigidbody; //Set variables
        baseStrafeSpeed = strafeSpeed;

        //Instantiate the sounds.
        carEngineSound = ((GameObject)Object.Instantiate(carEngineSound.gameObject, transform.position, Quaternion.identity)).GetComponent<AudioSource>();
        carEngineAccelSound = ((GameObject)Object.Instantiate(carEngineAccelSound.gameObject, transform.position, Quaternion.identity)).GetComponent<AudioSource>();
        tireBurnSound = ((GameObject)Object.Instantiate(tireBurnSound.gameObject, transform.position, Quaternion.identity)).GetComponent<AudioSource>();
        
        //Mute all sounds.
        carEngineAccelSound.volume = 0;
        tireBurnSound.volume = 0;
        carEngineSound.volume = 0;

        //Parent the sounds to the car.
        carEngineSound.transform.parent = transform;
        carEngineAccelSound.transform.parent = transform;
        tireBurnSound.transform.parent = transform;
    }

	void OnEnable() {
        lowGraphics = GlobalPreferences.lowGraphics;
	}

    void OnValidate() {
        // Sums four 0..1 ratings, so totalWorth runs from 0 to 4. Note that maxSpeed is rated over
        // 15..40 while its slider allows up to 45, so values above 40 still count as 1.
        totalWorth = Mathf.InverseLerp(6.0f, 10.0f, strafeSpeed) + Mathf.InverseLerp(15.0f, 40.0f, maxSpeed) + Mathf.InverseLerp(0, 1, carAcceleration) + Mathf.InverseLerp(0, 1, carBraking);
    }

    void Start() {
        FindMaterials();
        ChangeMaterial(GlobalPreferences.currentCarPaint);
        ChangeWheelMaterial(GlobalPreferences.currentRims);
        
        Vector3 pos = transform.position;
        pos.x = targetX;
        transform.position = pos;

        if (shadow != null) {
            shadowRelativePosition = shadow.localPosition; //Grab the distance between the car and its shadow. This will never change.
            shadow.transform.parent = null; //Detach the shadow so that it is in world space - easier calculations.
            shadowInitialScale = shadow.localScale;
        }

        gameObject.tag = "Player";

        previousPos = _rigidbody.position; //Set the previously calculated position to the car's origin.
        speed = minSpeed; //Start at the minimum speed.
        previousSpeed = speed;
    }

    public void ApplyUpgrades() {
        maxSpeed += GlobalPreferences.GetSpeedUpgrades(GlobalPreferences.currentCar);
        strafeSpeed += 0.25f * GlobalPreferences.GetHandlingUpgrades(GlobalPreferences.currentCar);
        carBraking += 0.05f * GlobalPreferences.GetBrakesUpgrades(GlobalPreferences.currentCar);
    }

    public void ChangeMaterial(int n) {
        if (carPaints.Length == 0) return;
        chassis.material = carPaints[n % carPaints.Length];
    }

    public void ChangeWheelMaterial(int n) {
        foreach (MeshRenderer x in wheels) {
            x.material = wheelPaints[n % wheelPaints.Length];
        }
    }

    private void FindMaterials() {
        Debug.Log(chassis.material.shader.name + "  gooby pls");
        if(chassis.material.shader == Shader.Find("Custom/Color mask cubemap")) {
            startAr = chassis.material.GetFloat("_AR");
            startRro = chassis.material.GetFloat("_RRO");

            targetar = startAr;
            targetrro = startRro;
        }
    }
    
    public void ChangeSticker(int n) {
        if (stickers.Length == 0) return;
        currentSticker = n % stickers.Length;
        UpdateStickers();
    }
    #endregion

    private float minSpeed {
        get {
            return MobManager.instance.mobSpeed; //This is the constant that's everywhere throughout the code, this is also the lowest speed any car can go to.
        }
    }

    private float gearSpeed { //Returns the current speed of the car in its current gear.
        get {
            if (currentGear < numberOfGears) {
                // Speed gained inside the current gear. With minSpeed 10, maxSpeed 18 and 4 gears,
                // each gear spans 2 m/s, so a speed of 15 gives (5 % 2) = 1.
                return ((speed - minSpeed) % ((maxSpeed - minSpeed) / numberOfGears));
            } else {
                // At or past the top gear the modulo wraps back to zero, so one gear span is added
                // to keep the value rising. Otherwise the pitch and the shift check would act as
                // if a new gear had begun.
                return ((speed - minSpeed) % ((maxSpeed - minSpeed) / numberOfGears)) + (maxSpeed - minSpeed) / numberOfGears;
            }
        }
    }

    private int currentGear {
        get {
            // Gear index counted from 0. It reaches numberOfGears only when speed is at maxSpeed
            // or above, and goes negative if speed drops below minSpeed.
            return (int)((speed - minSpeed) / ((maxSpeed - minSpeed) / numberOfGears));
        }
    }
    
    #region Math - Kinematic Equations
    #region Drive Function
    private void KeepAccelerating() {
        // The check runs before the increment, so a single step can carry speed slightly past
        // maxSpeed.
        if (speed > maxSpeed || steeringDisabled) {
            return; //Do not continue.
        }
        // The first 0.13 m/s of every gear is crawled through at 0.01 per step. This pause makes
        // the shifting-gears lean and the pitch drop.
        if (gearSpeed >= 0 && gearSpeed < 0.13f) {
            speed += 0.01f; //To generate that "Shifting Gears" effect.
            shiftingGears = true;
        } else {
            shiftingGears = false;
            //The acceleration is divided by the gear count so that it will be harder for the player to reach the maximum speed when the game has a lot of gears.
            //The acceleration is also multiplied by 0.1125f because the last time we got rid of it (in v2.3.2) it affected the game balance a lot.
            speed += (((maxSpeed - speed) / (maxSpeed - minSpeed)) * carAcceleration * 0.1125f);
            // If this step crossed into a new gear, speed is pulled back to 0.01 into that gear so
            // that the shift crawl still happens.
            if (gearSpeed < 0.13f) { //After we finish off "Shifting Gears", snap the gear speed back to 0.01f.
                speed -= gearSpeed - 0.01f;
            }
        }
    }
    #endregion

    #region Brake Function
    private void KeepDecelerating() {
        // Braking never takes speed below minSpeed + 0.5. The idle branch in FixedUpdate handles
        // anything below that.
        if (speed <= minSpeed + 0.5f) {
            return; //Do not continue.
        }
        speed -= (carBraking * 0.45f);
    }
    #endregion

    #region Strafing
    /* Strafing (left-right movement) movement calculations. All calculations should be done here, check FixedUpdate() or just put the code in there if it's a one-liner. */
    public void Turn() {
        if (!steeringDisabled) {
            //This is what makes the car move with a bit of an extra, because the strafe is based on a % of the current strafe speed, it accellerates the longer you hold the button.
            float filteredTurnDirection = Mathf.Clamp(targetX + (turnDirection * strafeSpeed * 0.1f), _transform.position.x - (strafeSpeed * 0.1f), _transform.position.x + (strafeSpeed * 0.1f));
            // The result is clamped to the road edges after smoothing, so the target x never
            // leaves the leftBoundary to rightBoundary range.
            targetX = Mathf.Clamp(Mathf.SmoothDamp(targetX, filteredTurnDirection, ref xvel, 0.025f, strafeSpeed, Time.deltaTime), leftBoundary, rightBoundary);
        }
    }
    #endregion
    #endregion

    void FixedUpdate() {
        // Applies the velocity measured on the previous step. This happens before the pause check,
        // so the body keeps this value while the game is paused.
        _rigidbody.velocity = calculatedVelocity;

        //Sound Volume
        CalculateSoundVolumes();

        if (GameManager.instance.pause) 
            return;

        Turn(); //Left-right movement.
        
        //Give score based on distance
        if (speed >= 19.5f && !GameManager.instance.playerDied) { //Check if we're going at a speed where the player can get score
            // Scoring starts at 19.5 m/s and pays (speed - 9) per second. At 20 m/s that is 11
            // points per second, doubled when double score is on.
            GameManager.instance.score += (speed - 9) * Time.fixedDeltaTime * (doubleScore ? 2 : 1);
            // In two-way traffic, x below -0.25 is treated as the oncoming side. There the same
            // amount is added a second time and also collected for the HUD counter.
            if (MobManager.instance.twoWayTraffic && transform.position.x < -0.25f) {
                GameManager.instance.score += (speed - 9) * Time.fixedDeltaTime * (doubleScore ? 2 : 1);
                oppositeDirectionScore += (speed - 9) * Time.fixedDeltaTime * (doubleScore ? 2 : 1);
                HUD.instance.oppositeDirectionGizmo.Show(oppositeDirectionScore);
            } else {
                oppositeDirectionScore = 0;
                HUD.instance.oppositeDirectionGizmo.Hide();
            }
        }

        if (!GameManager.instance.playerDied) {
            GameManager.instance.distanceTravelled += speed * Time.fixedDeltaTime;

            if (speed > 19.9f) { //From a speed of 20 metres per second and above
                GameManager.instance.distanceAbove100kmh += speed * Time.fixedDeltaTime;
            }

            if (MobManager.instance.twoWayTraffic) {
                if (transform.position.x < -0.25f) {
                    if (speed > 15) {
                        GameManager.instance.oppositeDirection += speed * Time.fixedDeltaTime;
                    }
                }
            }
        }

        if (acceleration <= 0)
            shiftingGears = false;
        // Skidmarks stop whenever the player is not braking, or when speed is below 14. Braking
        // only turns them back on above 14.
        if (acceleration >= 0 || speed < 14) {
            if (leftSkid != null) {
                leftSkid.generateSkids = false;
            }
            if (rightSkid != null) {
                rightSkid.generateSkids = false;
            }
        }

        // Brake lights are switched off every step and turned back on only inside the braking
        // branch below.
        if (redLights != null)
            redLights.SetActive(false);

        if (acceleration > 0) {
            KeepAccelerating();
        } else if (acceleration < 0) {
            KeepDecelerating();
            if (redLights != null)
                redLights.SetActive(true);
            if (speed > 14) {
                if (leftSkid != null) {
                    leftSkid.generateSkids = true;
                }
                if (rightSkid != null) {
                    rightSkid.generateSkids = true;
                }
            }
        } else if (speed > minSpeed + 0.5f) {
            speed -= 0.005f; //The car should go back to minimum speed if the player is not accelerating or decelerating.
        } else if (speed < minSpeed + 0.05f) {
            speed += 0.01f; //The car will sometimes deaccelerate too much.
        } 
        
        //Run velocity calculations
        calculatedVelocity = ((_rigidbody.position - previousPos) / Time.fixedDeltaTime); //Calculate velocity.
        xVelocityDelta = calculatedVelocity.x - previousCalculatedVelocity.x;
        // Changes smaller than 0.1 are ignored so that the Z lean does not jitter.
        if(xVelocityDelta < 0.1f && xVelocityDelta > -0.1f) {
            xVelocityDelta = 0;
        }
        currentAcceleration = (speed - previousSpeed) / Time.fixedDeltaTime; //Calculate acceleration.
        previousSpeed = speed;
        previousCalculatedVelocity = calculatedVelocity;
        // The position must be stored before MovePosition. Next step's difference then covers
        // exactly this step's movement.
        previousPos = _rigidbody.position;

        // Z advances by speed and X moves toward targetX. Any push-back displacement is added on
        // top.
        _rigidbody.MovePosition(CalculateDesiredPosition());
        _rigidbody.MoveRotation(CalculateDesiredRotation());
        
        //Align shadow with car.
        if (shadow != null) {
            shadow.position = rigidbody.position + shadowRelativePosition; //Follow the car's movement.
            shadowRotation = transform.rotation.eulerAngles;
            shadowRotation.x = 0;
            shadowRotation.z = 0;
            shadow.rotation = Quaternion.Euler(shadowRotation);
        }
        // The push-back fades by about a tenth of its size each step at the default 50 Hz.
        positionDisplacement = (Vector3.Lerp(positionDisplacement, Vector3.zero, Time.fixedDeltaTime * 10));

        CalculateShadow();
    }

    void CalculateSoundVolumes()
    {		
        if (respawning) //Don't.
            return;

        //============================================= Calculate Sound Effects

        if (carEngineSound != null) {
            // The rev layer's pitch and volume come from the main engine sound. They are set only
            // while carEngineSound exists.
            carEngineAccelSound.volume = 0;

            float effectiveness, volume;

            if (acceleration == 1 && currentAcceleration != 0) {
                volume = 1 * GameManager.volume;
                effectiveness = 0.2f;
            } else if (acceleration == 0) {
                volume = 0.6f * GameManager.volume;
                effectiveness = 0.2f;
            } else if (acceleration == -1 && currentAcceleration != 0) {
                volume = 0.3f * GameManager.volume;
                effectiveness = 0.9f;
            } else {
                effectiveness = 0.3f;
                volume = 0.6f * GameManager.volume;
            }



            carEngineSound.volume = Mathf.SmoothDamp(carEngineSound.volume, volume, ref engineVolumeChangeVel, 0.1f); //Uses a smooth function to slowly transition between volumes.

            // Pitch rises within each gear and drops at each shift. The extra 0.2 per gear lifts
            // the floor as gears go up.
            carEngineSound.pitch = Mathf.SmoothDamp(carEngineSound.pitch, (gearSpeed + 0.2f * currentGear) / ((maxSpeed - minSpeed) / numberOfGears) * 0.5f + 1, ref enginePitchChangeVel, effectiveness); //Uses a smooth function to slowly transition between pitches.
            carEngineAccelSound.pitch = carEngineSound.pitch * 0.25f + 1;
            // The fourth power keeps the rev layer near silent until the engine sound is close to
            // full volume.
            carEngineAccelSound.volume = carEngineSound.volume * carEngineSound.volume * carEngineSound.volume * carEngineSound.volume * GameManager.volume;
        }
        if (tireBurnSound != null) {
            if (acceleration == -1 && currentAcceleration != 0) {
                tireBurnSound.volume = Mathf.SmoothDamp(tireBurnSound.volume, 1 * GameManager.volume, ref tireVolumeChangeVel, 0.1f);
            } else {
                tireBurnSound.volume = Mathf.SmoothDamp(tireBurnSound.volume, 0, ref tireVolumeChangeVel, 0.1f);
            }
        }
    }

    public void UpdateStickers() {
        //If we have a list of stickers...
        if (stickers != null && stickers.Length > 0) {
	        if (orginalTextures == null || orginalTextures.Length == 0) {
                // Original textures are gathered only once, on first use. They are taken from each
                // paint's main texture.
                orginalTextures = new Texture2D[carPaints.Length];
                for (var i = 0; i < carPaints.Length; i++) {
                    orginalTextures[i] = (Texture2D)(carPaints[i].GetTexture(0));
                }
	        	
            	//Set orginal texture
            	foreach (var sticker in stickers) {
            		sticker.Orginal = orginalTextures[0];
            	}
	        }
	        
        	// Update the sticker
            stickers[currentSticker].Update();

            //Apply textures
            chassis.material.SetTexture(0, stickers[currentSticker].New);
        }
    }
    
    
    #region Math - Lane Changing

    private Vector3 CalculateDesiredPosition() {
        Vector3 pos = _rigidbody.position;
        pos.x = Mathf.SmoothDamp(_rigidbody.position.x, targetX, ref currentStrafeVelocity, (1 / strafeSpeed), strafeSpeed, Time.fixedDeltaTime);
        pos.z = _rigidbody.position.z + speed * Time.fixedDeltaTime;

        return pos + positionDisplacement;
    }
    #endregion

    #region Math - Car Rotation/Leaning
    float yrotvel;
    private Quaternion CalculateDesiredRotation() {
        //We make a Vector3 out of the rotation because otherwise we cannot keep some of the coordinates intact.
        Vector3 rot = _rigidbody.rotation.eulerAngles;

        //Lean up slightly when shifting gears
        if(shiftingGears) {
            rot.x = maxXRotation * 0.1f;
        }
        //Changes the rotation on the X axis to lean the car when accelerating/deaccelerating.
        else if(currentAcceleration != 0) {
            rot.x = -acceleration * maxXRotation; //We always want acceleration (which is based on inputs) to be opposite the actual car rotation (because force is applied to the opposite direction); so we multiply by -1 and smooth.
            rot.x = Mathf.Clamp(rot.x, -maxXRotation, maxXRotation); //We don't want to exceed the max degrees the car can rotate on its X axis, not even with overflow.
        }
        else {
            rot.x = 0;
        }

        // Pitch is eased toward its target at 10 times fixedDeltaTime per step rather than set
        // directly.
        rot = Quaternion.Slerp(_rigidbody.rotation, Quaternion.Euler(rot), Time.fixedDeltaTime * 10).eulerAngles;


        //Rotate on Y axis.
        rot.y = Mathf.SmoothDamp(rot.y > 180 ? rot.y - 360 : rot.y, Mathf.Clamp01(((0.5f * speed) - 10) / (20 - minSpeed) + 1) * Vector3.Angle(Vector3.forward, calculatedVelocity) * Mathf.Sign(currentStrafeVelocity), ref yrotvel, 0.0325f, 750, Time.fixedDeltaTime);


        //Rotate on Z axis.
        smoothedStrafeVelocityChange = Mathf.SmoothDamp(smoothedStrafeVelocityChange, xVelocityDelta, ref smoothedStrafeVelocityChangeVelocity, 0.333f / strafeSpeed);
        
        rot.z = Mathf.Clamp(smoothedStrafeVelocityChange * zRotationFactor, -9, 9);

        return Quaternion.Euler(rot);
    }
    #endregion
    bool pushCarCoroutineRunning = false;
    //When we get hit, we get pushed back.
    public void PushCar(Vector3 direction) {
        // Started by name so that it can take its argument. A push that arrives while one is
        // already running is dropped by the flag.
        StartCoroutine("PushCarCoroutine", direction);
    }

    IEnumerator PushCarCoroutine(Vector3 direction) {
        if (!pushCarCoroutineRunning)
        {
            pushCarCoroutineRunning = true;
        }
        else
        {
            yield break;
        }

        direction = GnatMisc.ProjectOntoPlane(direction, Vector3.up);
        steeringDisabled = true;
        targetX += direction.x;
        // The sideways shove is applied twice, once before and once after the frame ends. Steering
        // stays off for about 0.15 s.
        yield return new WaitForEndOfFrame();
        positionDisplacement = Vector3.back * 0.2f;
        speed += (direction.z * 2.5f);
        targetX += direction.x;
        yield return new WaitForSeconds(0.15f);
        steeringDisabled = false;
        pushCarCoroutineRunning = false;
    }

    void OnTriggerEnter(Collider col) {
        if (col.tag == "Shadow") {
            // Entering a "Shadow" trigger halves the shader targets. Leaving it restores the start
            // values read in FindMaterials.
            targetrro = startRro * 0.5f;
            targetar = startAr * 0.5f;
        }
    }

    void OnTriggerExit(Collider col) {
        if (col.tag == "Shadow") {
            targetrro = startRro;
            targetar = startAr;
        }
    }

    private void CalculateShadow() {
        ar = Mathf.SmoothDamp(ar, targetar, ref arv, 0.125f, Mathf.Infinity, Time.fixedDeltaTime);
        rro = Mathf.SmoothDamp(rro, targetrro, ref rrov, 0.125f, Mathf.Infinity, Time.fixedDeltaTime);
        chassis.material.SetFloat("_AR", ar);
        chassis.material.SetFloat("_RRO", rro);
    }

    //Called from DeadEvent clases.
    public void DisableSteering() {
        steeringDisabled = true;
    }

    public void EnableSteering() {
        steeringDisabled = false;
    }

    //Called from RespawnAnimation class
    public void RespawnBlink() {
        StartCoroutine("RespawnBlinkCoroutine");
    }

    IEnumerator RespawnBlinkCoroutine() {
        respawning = true;

        //Blink off
        MeshRenderer[] mr = transform.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in mr) {
            // Toggling instead of setting means the blinking depends on each renderer's state at
            // the start. Seven toggles leave every renderer flipped once more than the first
            // toggle did.
            m.enabled = !m.enabled;
        }

        steeringDisabled = true;
        float hiddenTime = 0;
        // Paused time is not counted, so the hidden phase always lasts 0.75 s of unpaused play.
        while(hiddenTime < 0.75f) {
            if(!GameManager.instance.pause) {
                hiddenTime += Time.deltaTime;
            }
            yield return new WaitForEndOfFrame();
        }

        respawning = false;

        //Blink on and off
        for (int i = 0; i < 7; i++) {
            while(GameManager.instance.pause) {
                yield return new WaitForEndOfFrame();
            }
            foreach (MeshRenderer m in mr) {
                m.enabled = !m.enabled;
            }

            yield return new WaitForSeconds(0.1f);
        }

        steeringDisabled = false;
    }


    #region Powerups
    public void Shrink() {
        GameManager.instance.pop.DoPop();
        StartCoroutine(ShrinkCor());
    }

    IEnumerator ShrinkCor() {
        // Halves the car's size and lifts it by 0.125. On expiry y is reset to 0 rather than to
        // the earlier height.
        transform.localScale = initialScale / 2;
        Vector3 pos = transform.position;
        pos.y += 0.125f;
        transform.position = pos;
        shadow.localScale = shadowInitialScale / 3;
        // Duration is 4 s plus 6 s per upgrade level.
        float timer = (GlobalPreferences.GetPowerupUpgrades()[(int)PowerupType.Resize] * 6) + 4;
        
        float totalTime = timer;
        HUD.instance.currentBonusGizmo.Show(PowerupManager.Powerup.Shrink);
        while (timer > 0) {
            if (GameManager.instance.pause) {
                yield return null;
            } else {
                HUD.instance.currentBonusGizmo.fill = timer / totalTime;
                timer -= Time.deltaTime;
                // yield returning a float only waits one frame. The countdown uses deltaTime and
                // skips paused frames.
                yield return Time.deltaTime;
            }
        }

        pos = transform.position;
        pos.y = 0;
        transform.position = pos;
        HUD.instance.currentBonusGizmo.Hide();
        transform.localScale = initialScale;
        shadow.localScale = shadowInitialScale;
        PowerupManager.instance.currentPowerup = PowerupManager.Powerup.None;
    }

    public void Shield() {
        StartCoroutine(ShieldCor());
    }

    IEnumerator ShieldCor() {
        shieldOn = true;

        shieldRenderer.material.SetFloat("_On", 0.5f);
        float timer = (GlobalPreferences.GetPowerupUpgrades()[(int)PowerupType.Shield] * 6) + 4;
        
        float totalTime = timer;
        HUD.instance.currentBonusGizmo.Show(PowerupManager.Powerup.Shield);
        // Setting shieldOn to false from outside ends the shield early. It still runs the 0.1 s
        // flash and resets the powerup.
        while (timer > 0 && shieldOn) {
            if (GameManager.instance.pause) {
                yield return null;
            } else {
                HUD.instance.currentBonusGizmo.fill = timer / totalTime;
                timer -= Time.deltaTime;
                yield return Time.deltaTime;
            }
        }
        shieldRenderer.material.SetFloat("_On", 1);
        yield return new WaitForSeconds(0.1f);
        shieldRenderer.material.SetFloat("_On", 0);
        shieldOn = false;
        PowerupManager.instance.currentPowerup = PowerupManager.Powerup.None;
        HUD.instance.currentBonusGizmo.Hide();
    }

    public void Police(int lane = 0) {
        StartCoroutine(PoliceCor(lane));
    }

    IEnumerator PoliceCor(int lane) {
        //Bonus setup
        float timer = (GlobalPreferences.GetPowerupUpgrades()[(int)PowerupType.Police] * 6) + 4;
        
        float totalTime = timer;
        HUD.instance.currentBonusGizmo.Show(PowerupManager.Powerup.Police);

        // Clears the lane the car is in when the powerup starts. Setting clearLane back to -1 at
        // the end releases it.
        MobManager.instance.clearLane = StraightEndlessGenerator.XTrack(transform.position.x);

        while (timer > 0) {
            if (GameManager.instance.pause) {
                yield return null;
            } else {
                HUD.instance.currentBonusGizmo.fill = timer / totalTime;
                timer -= Time.deltaTime;
                yield return Time.deltaTime;
            }
        }
        HUD.instance.currentBonusGizmo.Hide();

        MobManager.instance.clearLane = -1;
        PowerupManager.instance.currentPowerup = PowerupManager.Powerup.None;
    }
    #endregion
}
