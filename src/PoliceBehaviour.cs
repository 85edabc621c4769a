/*
 * Drives a police car that chases the player. Each FixedUpdate, Turn moves targetX using the last
 * turnDirection. PoliceAI then sets acceleration, turnDirection and strafeSpeed from the player's
 * position. Speed changes through gear-banded acceleration or braking. The rigidbody is moved
 * kinematically toward targetX and forward by speed, and it tilts with acceleration and sideways
 * motion. Start places the car and, after two frames, scales its speeds from the player's car.
 * After 17.5 seconds it brakes until it is 15 units behind the player, then notifies MobManager
 * and destroys itself. Hitting the player from behind gives a bonus; otherwise the player's shield
 * pushes the car away or the player is killed.
 */
using UnityEngine;
using System.Collections;

public class PoliceBehaviour : MonoBehaviour
{
    private Transform _transform;
    private Rigidbody _rigidbody;

    #region InspectorData
    public AudioSource carEngineSound;
    public AudioSource tireBurnSound;
    public AudioSource policeSirenSound;

    public Transform shadow;
    public GameObject redLights;

    /// <summary>
    /// PoliceAI overwrites this every step with 3, 6.25 or 7.75. After the chase ends, it keeps its
    /// last value.
    /// </summary>
    public float strafeSpeed = 5;
    [HideInInspector]
    public float speedMultipler = 1;
    public float maxSpeed = 30;
    public float carAcceleration = 0.25f;
    public float carBraking = 0.7f;

    /// <summary>
    /// Turn clamps targetX to these limits.
    /// </summary>
    public float leftBoundary = -3.5f;
    public float rightBoundary = 3.5f;

    public float maxXRotation = 5f;

    [Range(5, 15)]
    public float zRotationFactor = 12.5f;

    /// <summary>
    /// The range from minSpeed to maxSpeed is split into this many equal-width bands. Gear, pitch
    /// and shift pauses are all derived from these bands.
    /// </summary>
    public int numberOfGears = 4;

    public Material[] carPaints;
    public Material[] wheelPaints;

    public MeshRenderer chassis;
    public MeshRenderer[] wheels;
    #endregion

    #region movement variables
    private float currentStrafeVelocity;
    private float smoothedStrafeVelocityChange;
    private float smoothedStrafeVelocityChangeVelocity;
    private float xRotationVelocity;

    private bool steeringDisabled;
    private bool brakingDisabled;
    private bool turboDisabled;

    private Vector3 shadowRotation;
    private Vector3 shadowStartRotation;

    private float baseStrafeSpeed;

    private WheelData[] wheelsData;
    private float defaultFOV;
    private float desiredFOV;

    /// <summary>
    /// Per-second change in speed, computed in FixedUpdate. Zero means steady speed, which changes
    /// the sound and tilt choices.
    /// </summary>
    private float currentAcceleration;
    private float previousSpeed;
    private float oppositeDirectionScore;

    private Vector3 shadowRelativePosition;

    [HideInInspector]
    public float speed = 10;

    [HideInInspector]
    public float targetX = 1f;

    /// <summary>
    /// True during the slow creep just past a band boundary. CalculateDesiredRotation uses it to
    /// raise the nose slightly.
    /// </summary>
    private bool shiftingGears;
    /// <summary>
    /// Once true, PoliceAI returns at once, so acceleration, turnDirection and strafeSpeed stay as
    /// last set.
    /// </summary>
    private bool chaseOver = false;

    [HideInInspector]
	public float acceleration;
	[HideInInspector]
	public float turnDirection;

    /// <summary>
    /// Temporary offset added to each move. PushCarCoroutine sets it, and FixedUpdate eases it back
    /// to zero.
    /// </summary>
    private Vector3 positionDisplacement = Vector3.zero;
    #endregion

    #region Properties
    /// <summary>
    /// Both properties read GameManager on every access, so they always follow the current player
    /// car.
    /// </summary>
    private CarBehaviour playerCarBehaviour { get { return GameManager.instance.playerCarBehaviour; } }
    private Transform playerTransform { get { return GameManager.instance.playerTransform; } }
    #endregion

    #region Unity Mehods
    /// <summary>
    /// AWAKE.
    /// </summary>
    void Awake()
    {
        // A disabled component gets no Start or FixedUpdate calls, but the rest of Awake still
        // runs.
        if (GameManager.instance == null)
        {
            enabled = false;
        }

        _transform = transform;
        _rigidbody = rigidbody;
        baseStrafeSpeed = strafeSpeed;

        // create audio sources
        carEngineSound = ((GameObject)Instantiate(carEngineSound.gameObject, transform.position, Quaternion.identity)).GetComponent<AudioSource>();
        policeSirenSound = ((GameObject)Instantiate(policeSirenSound.gameObject, transform.position, Quaternion.identity)).GetComponent<AudioSource>();
        tireBurnSound = ((GameObject)Instantiate(tireBurnSound.gameObject, transform.position, Quaternion.identity)).GetComponent<AudioSource>();
 
        // The inspector sources act as templates. The fields now point to instantiated copies,
        // which start muted until CalculateSoundVolumes raises them.
        policeSirenSound.volume = 0;
        tireBurnSound.volume = 0;
        carEngineSound.volume = 0;

        // Parented at the car's origin, the copies move with the car and are destroyed with it.
        carEngineSound.transform.parent = transform;
        policeSirenSound.transform.parent = transform;
        tireBurnSound.transform.parent = transform;

        carEngineSound.transform.localPosition = Vector3.zero;
        policeSirenSound.transform.localPosition = Vector3.zero;
        tireBurnSound.transform.localPosition = Vector3.zero;
    }

    IEnumerator Start()
    {
        MobManager.instance.policeExists = true;
        Vector3 pos = transform.position;
        // The car appears in the lane given by targetX.
        pos.x = targetX;
        transform.position = pos;

        if (shadow != null)
        {
            shadowRelativePosition = shadow.localPosition;
            // Detached so the car's tilt does not rotate it. FixedUpdate repositions it at the
            // stored offset with yaw only.
            shadow.transform.parent = null;
        }

        gameObject.tag = "Police";

        // Seeds previousPos so the first measured velocity is based on a real earlier position.
        previousPos = _rigidbody.position;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Caps speed at 1.4 times the player's max and starts at 0.85 times the player's current
        // speed. For example, a player max of 40 and speed of 20 give 56 and 17.
        maxSpeed = playerCarBehaviour.maxSpeed * 1.4f;
        speed = playerCarBehaviour.speed * 0.85f;
        previousSpeed = speed;

        yield return new WaitForSeconds(17.5f);

        // Setting chaseOver stops PoliceAI from overwriting acceleration, so the car keeps
        // braking from here on.
        acceleration = -1f;
        chaseOver = true;

        // Polls every 0.1 s until the car is more than 15 units behind the player along z.
        while (transform.position.z > playerTransform.position.z - 15)
        {
            yield return new WaitForSeconds(.1f);
        }
        // OnDestroy also clears policeExists, with a null check.
        MobManager.instance.PoliceDied();
        Destroy(gameObject);
    }

    /// <summary>
    /// Bottom of the gear bands, read from MobManager each time.
    /// </summary>
    private float minSpeed { get { return MobManager.instance.mobSpeed; } }
    /// <summary>
    /// Speed above the start of the current band, found by modulo the band width. For min 10, max
    /// 50 and 4 gears the width is 10; speed 27 gives 7. At or above maxSpeed, one band width is
    /// added. Below minSpeed the result is negative.
    /// </summary>
    private float gearSpeed { get { if (currentGear < numberOfGears) return (speed - minSpeed) % ((maxSpeed - minSpeed) / numberOfGears); else return ((speed - minSpeed) % ((maxSpeed - minSpeed) / numberOfGears)) + ((maxSpeed - minSpeed) / numberOfGears); } }
    /// <summary>
    /// Band index, truncated toward zero. For min 10 and width 10, speed 27 gives 1.7, which
    /// becomes gear 1.
    /// </summary>
    private int currentGear { get { return (int)((speed - minSpeed) / ((maxSpeed - minSpeed) / numberOfGears)); } }

    private void KeepAccelerating()
    {
        // No acceleration above maxSpeed or while steering is disabled, which includes the push
        // window.
        if (speed > maxSpeed || steeringDisabled)
        {
            return;
        }
        // Within 0.13 past a band boundary, speed creeps by only 0.01 per step, which acts as a
        // shift pause. For example, width 10 and speed 30.05 give gearSpeed 0.05.
        if (gearSpeed >= 0 && gearSpeed < 0.13f)
        {
            speed += 0.01f;
            shiftingGears = true;
        }
        else
        {
            shiftingGears = false;
            // The gain shrinks linearly toward maxSpeed. With min 10, max 50, speed 30 and
            // carAcceleration 0.25, the step is 20/40 × 0.25 × 0.1 = 0.0125.
            speed += (((maxSpeed - speed) / (maxSpeed - minSpeed)) * carAcceleration * 0.1f);
            
            // If the step crosses into a new band, speed is pulled back to 0.01 past the boundary,
            // so each gear starts with a shift pause. For example, 40.05 becomes 40.01.
            if(gearSpeed < 0.13f)
            {
                speed -= ((gearSpeed - 0.01f));
            }

        }
    }

    private void KeepDecelerating()
    {
        // Each braking step removes carBraking × 0.25, e.g. 0.175 for 0.7. Braking stops once
        // speed is at most 0.5, so the final step can land a little below it.
        if (speed <= 0.5f)
        {
            return;
        }
        speed -= carBraking * 0.25f;
    }

    /// <summary>
    /// set sideways movement.
    /// </summary>
    public void Turn()
    {
        if (!steeringDisabled)
        {
            // The turn goal may not run more than strafeSpeed × 0.1 from the car's current x. With
            // strafeSpeed 6.25 and x at 0, that limit is ±0.625.
            float targetXWithTurn = Mathf.Clamp(targetX + (turnDirection * strafeSpeed * .1f), _transform.position.x - (strafeSpeed * 0.1f), _transform.position.x + (strafeSpeed * 0.1f));
            // SmoothDamp keeps its rate in xvel between steps. The result is always clamped to the
            // road limits.
            targetX = Mathf.Clamp(Mathf.SmoothDamp(targetX, targetXWithTurn, ref xvel, 0.025f, strafeSpeed, Time.deltaTime), leftBoundary, rightBoundary);
        }
    }

    /// <summary>
    /// FIXED UPDATE.
    /// update according to imput.
    /// </summary>
    void FixedUpdate()
    {
        // Sets the rigidbody velocity to the displacement measured on the previous step, before
        // the pause check, so it still happens while paused.
        rigidbody.velocity = calculatedVelocity;
        // Runs before the pause check, so the siren is muted as soon as the player dies.
        CalculateSoundVolumes();

        // skip the update if the game is paused
        if (GameManager.instance.pause || GameManager.instance.playerDied)
        {
            return;
        }

        // Turn uses the turnDirection from the previous step, because PoliceAI runs after it.
        Turn();

        PoliceAI();

        if (acceleration <= 0)
        {
            shiftingGears = false;
        }

        // The lights stay off unless the braking branch below turns them on.
        if(redLights != null)
        {
            redLights.SetActive(false);
        }

        // determine the speed
		if (acceleration > 0)
        {
            KeepAccelerating();
        }
        else if (acceleration < 0)
        {
            KeepDecelerating();

            if (redLights != null)
            {
                redLights.SetActive(true);
            }
        }
        else if (speed > minSpeed + 0.5f)
        {
            // With no throttle, speed decays 0.1 per step toward minSpeed + 0.5. Below that, it
            // rises 0.02 per step while slower than the player.
            speed -= 0.1f;
        }
        else if (speed < playerCarBehaviour.speed)
        {
            speed += 0.02f;
        }

        // When more than 5 units behind, speed is pulled toward the player's: a 0.02 s step closes
        // 5 % of the gap. Otherwise carAcceleration is overwritten with 1.325 times the player's.
        if(playerTransform.position.z - transform.position.z > 5)
        {
            if (speed < playerCarBehaviour.speed)
            {
                speed = Mathf.Lerp(speed, playerCarBehaviour.speed, Time.fixedDeltaTime * 2.5f);
            }
        }
        else
        {
            carAcceleration = playerCarBehaviour.carAcceleration * 1.325f;
        }

        // Measured from the rigidbody's actual movement rather than from speed, so collisions and
        // pushes show up in it.
        calculatedVelocity = (_rigidbody.position - previousPos) / Time.fixedDeltaTime;
        xVelocityDelta = calculatedVelocity.x - previousCalculatedVelocity.x;
        
        // Lateral velocity changes within ±0.1 are treated as zero, so roll does not jitter.
        if(xVelocityDelta < 0.1f && xVelocityDelta > -0.1f)
        {
            xVelocityDelta = 0;
        }

        currentAcceleration = (speed - previousSpeed) / Time.fixedDeltaTime;
        previousSpeed = speed;

        previousCalculatedVelocity = calculatedVelocity;
        previousPos = _rigidbody.position;

        // The next position and rotation are set kinematically through MovePosition and
        // MoveRotation.
        _rigidbody.MovePosition(CalculateDesiredPosition());
        _rigidbody.MoveRotation(CalculateDesiredRotation());

        if (shadow != null)
        {
            shadow.position = rigidbody.position + shadowRelativePosition;
            shadowRotation = transform.rotation.eulerAngles;
            shadowRotation.x = 0;
            shadowRotation.z = 0;
            shadow.rotation = Quaternion.Euler(shadowRotation);
        }

        // With 0.02 s steps, the push offset keeps 80 % of its size each step.
        positionDisplacement = Vector3.Lerp(positionDisplacement, Vector3.zero, Time.fixedDeltaTime * 10f);
    }
    #endregion

    #region Controlls
    private void PoliceAI()
    {
        if(chaseOver)
        {
            return;
        }

        // Throttle only while behind the player. Otherwise acceleration is 0 and FixedUpdate's
        // coasting branches apply.
        if(playerTransform.position.z > transform.position.z)
        {
            acceleration = 1;
        }
        else
        {
            acceleration = 0;
        }

        // Changes in turnDirection are eased with a rate of fixedDeltaTime × 2, so steering moves
        // gradually. Within 1.25 of the player's lane, with the player near the centre (|x| <
        // 1.75), the car steers to the side away from the player. With the player further out, it
        // steers toward the centre.
        if(Mathf.Abs(playerCarBehaviour.targetX - targetX) < 1.25f)
        {
            // copying player if he's near by
            if (Mathf.Abs(playerCarBehaviour.targetX) < 1.75f)
            {
                if (playerCarBehaviour.targetX - targetX < 0)
                {
                    turnDirection = Mathf.Lerp(turnDirection, 1f, Time.fixedDeltaTime * 2);
                }
                else
                {
                    turnDirection = Mathf.Lerp(turnDirection, -1f, Time.fixedDeltaTime * 2);
                }
            }
            else if (playerCarBehaviour.targetX > 0)
            {
                turnDirection = Mathf.Lerp(turnDirection, -1f, Time.fixedDeltaTime * 2);
            }
            else
            {
                turnDirection = Mathf.Lerp(turnDirection, 1f, Time.fixedDeltaTime * 2);
            }
        }
        else
        {
            // Farther than 2.5 away, it steers toward the player's side, or toward the player's
            // outer edge. Between 1.25 and 2.5 it eases back to straight.
            if (Mathf.Abs(playerCarBehaviour.targetX - targetX) > 2.5f)
            {
                if (Mathf.Abs(playerCarBehaviour.targetX) < 1.75f)
                {
                    if (playerCarBehaviour.targetX - targetX < 0)
                    {
                        turnDirection = Mathf.Lerp(turnDirection, -1f, Time.fixedDeltaTime * 2);
                    }
                    else
                    {
                        turnDirection = Mathf.Lerp(turnDirection, 1f, Time.fixedDeltaTime * 2);
                    }
                }
                else if (playerCarBehaviour.targetX > 0)
                {
                    turnDirection = Mathf.Lerp(turnDirection, 1f, Time.fixedDeltaTime * 2);
                }
                else
                {
                    turnDirection = Mathf.Lerp(turnDirection, -1f, Time.fixedDeltaTime * 2);
                }
            }
            else
            {
                turnDirection = Mathf.Lerp(turnDirection, 0f, Time.fixedDeltaTime * 2);
            }
        }

        // When level with or ahead of the player (gap below 0.25), the blended steering is
        // replaced by a hard turn toward the player's lane. Within 1.5 units either way it moves
        // sideways fast at 7.75; further ahead it uses 3; behind, it uses 6.25.
        if(playerTransform.position.z - transform.position.z < 0.25f)
        {
            turnDirection = (playerCarBehaviour.targetX < targetX) ? -1 : 1;
            if(playerCarBehaviour.targetX == targetX)
	    {
		turnDirection = 0;
	    }
            if (Mathf.Abs(playerTransform.position.z - transform.position.z) < 1.5f)
            {
                strafeSpeed = 7.75f;
            }
            else
            {
                strafeSpeed = 3f;
            }
        }
        else
        {
            strafeSpeed = 6.25f;
        }
    }

    /// <summary>
    /// Calculates the volume and pitch of the both engine noises depending on acceleration.
    /// </summary>
    float enginePitchChangeVel;
    float engineVolumeChangeVel;
    float tireVolumeChangeVel;
	/// <summary>
	/// Engine target volume, scaled by GameManager.volume, is 0.4 when throttling with changing
	/// speed, 0.2 when coasting, 0.2 when braking with changing speed (with slower pitch
	/// smoothing), and 0.3 otherwise.
	/// </summary>
	void CalculateSoundVolumes()
	{
        if (carEngineSound != null)
        {
			float pitchChangeSpeed;
			float targetVolume;
			if (acceleration == 1 && currentAcceleration != 0)
			{
        		targetVolume = 0.4f * GameManager.volume;
            	pitchChangeSpeed = 0.2f;
			}
			else if (acceleration == 0)
			{
        		targetVolume = 0.2f * GameManager.volume;
				pitchChangeSpeed = 0.2f;
			}
			else if (acceleration == -1 && currentAcceleration != 0)
			{
				targetVolume = 0.2f * GameManager.volume;
				pitchChangeSpeed = 0.9f;
			}
			else
			{
        		pitchChangeSpeed = 0.3f;
        		targetVolume = 0.3f * GameManager.volume;
			}

            if (!GameManager.instance.playerDied)
            {
                policeSirenSound.volume = 1 * GameManager.volume;
            }
            else
            {
                policeSirenSound.volume = 0;
            }

			carEngineSound.volume = Mathf.SmoothDamp (carEngineSound.volume, targetVolume, ref engineVolumeChangeVel, 0.1f);
			// Pitch is 1 + 0.5 × (gearSpeed + 0.2 × gear) / band width. For width 10 and speed 27
			// that is 1 + 0.5 × 7.2 / 10 = 1.36. Pitch climbs within a band and drops back when
			// the next band starts.
			carEngineSound.pitch = Mathf.SmoothDamp(carEngineSound.pitch, ((gearSpeed + (0.2f * currentGear)) / ((maxSpeed - minSpeed) / numberOfGears) * 0.5f) + 1, ref enginePitchChangeVel, pitchChangeSpeed);
        }
        if (tireBurnSound != null)
        {
            // Tire squeal rises only while braking and the speed is actually changing.
            if (acceleration == -1 && currentAcceleration != 0)
            {
                tireBurnSound.volume = Mathf.SmoothDamp(tireBurnSound.volume, 1f * GameManager.volume, ref tireVolumeChangeVel, 0.1f);
            }
            else
            {
                tireBurnSound.volume = Mathf.SmoothDamp(tireBurnSound.volume, 0, ref tireVolumeChangeVel, 0.1f);
            }
        }
	}

    Vector3 CalculateDesiredPosition()
    {
        Vector3 calcedPos = _rigidbody.position;
        // x follows targetX with smooth time 1/strafeSpeed and top rate strafeSpeed; 6.25 gives
        // 0.16 s. z advances by speed × step.
        calcedPos.x = Mathf.SmoothDamp(_rigidbody.position.x, targetX, ref currentStrafeVelocity, 1f / strafeSpeed, strafeSpeed, Time.fixedDeltaTime);
        calcedPos.z = _rigidbody.position.z + (speed * Time.fixedDeltaTime);
        // The push offset is added on top of the computed position.
        return calcedPos + positionDisplacement;
    }

    Quaternion CalculateDesiredRotation()
    {
        Vector3 calcedRot = _rigidbody.rotation.eulerAngles;

        // During a shift pause the nose lifts to 10 % of maxXRotation. Otherwise the pitch is
        // -acceleration × maxXRotation, so throttle and braking tilt opposite ways.
        if (shiftingGears)
        {
            calcedRot.x = maxXRotation * .1f;
        }
        else if (currentAcceleration != 0)
        {
            calcedRot.x = -acceleration * maxXRotation;
            calcedRot.x = Mathf.Clamp(calcedRot.x, -maxXRotation, maxXRotation);

        }
        else
        {
            calcedRot.x = 0;
        }

        // Rotation is blended toward the target pitch by fixedDeltaTime × 10 per step.
        calcedRot = Quaternion.Slerp(_rigidbody.rotation, Quaternion.Euler(calcedRot), Time.fixedDeltaTime * 10f).eulerAngles;

        // eulerAngles gives yaw in 0–360, so it is mapped to −180–180 before smoothing. The target
        // yaw is the angle of the measured velocity from forward, signed by strafe velocity and
        // scaled by a 0–1 speed factor. With minSpeed 10, speed 20 gives 1 and speed 10 gives 0.5.
        calcedRot.y = Mathf.SmoothDamp((calcedRot.y > 180 ? calcedRot.y - 360 : calcedRot.y), (Mathf.Clamp01(((0.5f * speed) - 10) / (20 - minSpeed) + 1) * Vector3.Angle(Vector3.forward, calculatedVelocity) * Mathf.Sign(currentStrafeVelocity)), ref yrotvel, 0.0325f, 750, Time.fixedDeltaTime);
        smoothedStrafeVelocityChange = Mathf.SmoothDamp(smoothedStrafeVelocityChange, xVelocityDelta, ref smoothedStrafeVelocityChangeVelocity, (0.333f / (strafeSpeed)));
        // Roll follows the smoothed change in lateral velocity, clamped to ±9°. For example, 0.5 ×
        // 12.5 gives 6.25.
        calcedRot.z = Mathf.Clamp(smoothedStrafeVelocityChange * zRotationFactor, -9, 9);

        return Quaternion.Euler(calcedRot);
    }

    [HideInInspector]
    public Vector3 calculatedVelocity;
    Vector3 previousPos;
    Vector3 previousCalculatedVelocity;
    float xVelocityDelta;
    float xvel;
    float yrotvel;

    #endregion

    #region Special Effects
    public void PushCar(Vector3 direction)
    {
        // StopCoroutine by name only stops coroutines started by name, so both calls use the
        // string. A new push restarts the sequence.
        StopCoroutine("PushCarCoroutine");
        StartCoroutine("PushCarCoroutine", direction);
    }

    private IEnumerator PushCarCoroutine(Vector3 direction)
    {
        // The push is flattened and scaled to length 0.5. Its sideways part is added to targetX
        // twice, a frame apart, and its forward part changes speed by up to ±1.25. Steering and
        // acceleration pause for 0.15 s.
        direction = GnatMisc.ProjectOntoPlane(direction, Vector3.up).normalized * 0.5f;
        steeringDisabled = true;
        targetX = targetX + (direction.x);
        yield return new WaitForEndOfFrame();
        // Knocks the car back 0.2 units. FixedUpdate eases this away.
        positionDisplacement = Vector3.back * 0.2f;
        speed = speed + (direction.z * 2.5f);
        targetX = targetX + (direction.x);
        yield return new WaitForSeconds(0.15f);
        steeringDisabled = false;
    }

    public void DisableSteering()
    {
        steeringDisabled = true;
    }

    public void EnableSteering()
    {
        steeringDisabled = false;
    }
    #endregion

    #region Collisions
    /// <summary>
    /// check collision.
    /// </summary>
    /// <param name="col"></param>
    void OnCollisionEnter(Collision col)
    {
        // Only the first contact point decides the outcome.
        if (col.gameObject.tag == "Player")
        {
            // A contact normal within 45 degrees of backward means the police hit the player from
            // behind: bonus points and braking instead of damage.
            if (Vector3.Angle(col.contacts[0].normal, Vector3.back) < 45f)
            {
                // PoliceAI overwrites acceleration on the next step unless the chase is over, so
                // the lasting effect is the drop to 80 % of the player's speed.
                acceleration = -1;
                speed = 0.8f * playerCarBehaviour.speed;

                HUD.instance.BonusScorePopup(1, 200);
                GameManager.instance.score += 200;
            }
            else if (GameManager.instance.playerCarBehaviour.shieldOn)
            {
                // Pushes the car away from the player and uses up the shield, so the player
                // survives this hit.
                PushCar(transform.position - GameManager.instance.playerTransform.position);
                GameManager.instance.playerCarBehaviour.shieldOn = false;
            }
            else
                GameManager.instance.KillPlayer(false);
        }
    }

  
    #endregion

    /// <summary>
    /// Clears CurvatureManager's DisableDinamicCurvature and MobManager's policeExists. The null
    /// checks let it run even when those managers are gone.
    /// </summary>
    void OnDestroy()
    {
        if (CurvatureManager.instance != null)
        {
            CurvatureManager.instance.DisableDinamicCurvature = false;
        }

        if (MobManager.instance != null)
        {
            MobManager.instance.policeExists = false;
        }
    }
}
