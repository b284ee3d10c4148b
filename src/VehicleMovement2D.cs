/*
 * Drives a 2D physics vehicle through one track run. Awake loads six stat assets named after
 * displayedName and derives the tuning values, and Start caches per-wheel physics data and reports
 * the track start. Each FixedUpdate either turns held input into wheel torque on the ground or,
 * after BeginGliding, freezes the rigidbodies and moves the transform directly until a trigger
 * contact calls StopGliding. InitAcceleration, InitBrake and ReleaseInputs only set flags that the
 * next physics step reads. A run ends at the finish line, on an empty battery, or after four
 * seconds without moving half a unit along x; Ending then coasts the vehicle down, freezes it and,
 * once endScreenAccept is true, banks coins, saves and loads the garage scene.
 */
using UnityEngine;

public class VehicleMovement2D : MonoBehaviour 
{
	public string displayedName;
    public int vehicleNumber;

    //Vehicle Stats
    [HideInInspector]
    public Battery battery;
    [HideInInspector]
    public Engine engine;
    [HideInInspector]
    public Transmission transmission;
    [HideInInspector]
    public WeightRedist weightRedist;
    [HideInInspector]
    public Wheels wheels;
    [HideInInspector]
    public Wings wings;

    //Execution Variables
    [HideInInspector]
    public float velocity;
	/// <summary>
	/// Speed meter value: body speed times 3.6 on the ground, and glideMagnitude directly while
	/// gliding.
	/// </summary>
	[HideInInspector]
    public float currentSpeedInKmph;

	[HideInInspector]
    public bool isBoosting;
	[HideInInspector]
    public bool isGliding;

    /// <summary>
    /// Remaining throttle time. It drains only while forward or backwards input is held on the
    /// ground, and reaching zero ends the run with EmptyBattery.
    /// </summary>
    [HideInInspector]
    public float batteryLeft;
    [HideInInspector]
    public float totalBattery;

    /// <summary>
    /// Derived in Awake. The wheel spin cap in AccelerateGround is built from maxSpeed.
    /// </summary>
    [HideInInspector]
    public float acceleration;
    [HideInInspector]
    public float maxSpeed;
    [HideInInspector]
    public float mass;
    [HideInInspector]
    public float balanceForce;
    [HideInInspector]
    public float wheelGrip;
    [HideInInspector]
    public float deceleration;
    /// <summary>
    /// Multiplies the drive amount while isBoosting is set, and boosting also lifts the forward
    /// wheel-spin cap.
    /// </summary>
    public float boostForce;
    /// <summary>
    /// Used when input opposes the current wheel spin: torque is scaled by 1 + brakesForce / 20, so
    /// a value of 20 doubles it.
    /// </summary>
    public float brakesForce;

    //Gliding
    [HideInInspector]
    public float glideRelaxAngle;
    [HideInInspector]
    public float glideMaxSpeed;
    [HideInInspector]
    public float glideSpeedMantain;

    /// <summary>
    /// Parallel to wheel and filled in Start, so index i in each array always describes the same
    /// wheel.
    /// </summary>
    private Rigidbody2D[] wheelCollider;
    private float[] wheelRadius;
    private float[] wheelScale;
    private float[] wheelMass;
    /// <summary>
    /// Order matters: Frontal traction drives index 0, Rear drives the last index, and braking also
    /// reaches the wheel at the opposite end.
    /// </summary>
    public GameObject[] wheel;

    //Inputs
    private bool goForward;
    private bool goBackwards;

    //Distance
    private float maxPositionAchieved;
    /// <summary>
    /// lastKnownPosition moves only when x drifts more than 0.5 from it, and stuckCounter counts
    /// down from stuckMaxTime in the meantime.
    /// </summary>
    private float lastKnownPosition;
    private float stuckCounter;
    private const float stuckMaxTime = 4f;

    //Stats
    [HideInInspector]
    public int coinsCollected;

    //Game flow ending
    [HideInInspector]
    public bool isEnded;
    /// <summary>
    /// Ending leaves the scene only after this becomes true, which nothing in this class does.
    /// </summary>
    [HideInInspector]
    public bool endScreenAccept;
    public enum EndingType { Completed, EmptyBattery, Stuck };
    public EndingType endingType;
    /// <summary>
    /// Keeps the coin banking, save and scene load in Ending to a single pass.
    /// </summary>
    private bool sceneChange;

    //Components
    private TrackUI UI;
    private TrackLogic logic;
    private UnityAnalyticsIntegration analytics;
    private Rigidbody2D body;
    private GameObject centerOfMass;

    //For Gliding
    private bool isGrounded;
    /// <summary>
    /// Glide speed on the same scale as the speed meter; the forward Translate divides it by 3.6 to
    /// get units per second.
    /// </summary>
    private float glideMagnitude;
    private float glideAngle;
    private float glideIncrement;
    private float glideAdaptTimer;
    private float glideAdaptSpeed;
    private float glideDownSpeed;

	#region Values schemes and key vars
    public enum MovementDirection { Forward, Backwards, None };
    public MovementDirection direction;
    public enum TractionType { Frontal, Rear, Total };
    public TractionType traction;

    //Physics constants
    private const float accelerationConstant = -7f;
    /// <summary>
    /// speedConstant sets the wheel spin cap maxSpeed * 16 / radius. balanceConstant is the
    /// airborne tilt multiplier, the glide self-leveling rate and the speed threshold for accepting
    /// glide input.
    /// </summary>
    private const float speedConstant = 16f;
    private const float balanceConstant = 40f;

	#endregion

	#region Start and Update
	/// <summary>
	/// Loads stats and resets run state. The wheel arrays are only sized here and are filled in
	/// Start.
	/// </summary>
	void Awake ()
    {
        analytics = GameObject.FindGameObjectWithTag("AsynchroneLogic").GetComponent<UnityAnalyticsIntegration>();

        body = transform.GetComponent<Rigidbody2D>();
        centerOfMass = body.transform.FindChild("CenterOfMass").gameObject;

        wheelCollider = new Rigidbody2D[wheel.Length];
        wheelRadius = new float[wheel.Length];
        wheelScale = new float[wheel.Length];
        wheelMass = new float[wheel.Length];

        //Feeding Stats
        battery = Resources.Load("Scriptable/Battery/" + displayedName + "Battery") as Battery;
        engine = Resources.Load("Scriptable/Engine/" + displayedName + "Engine") as Engine;
        transmission = Resources.Load("Scriptable/Transmission/" + displayedName + "Transmission") as Transmission;
        weightRedist = Resources.Load("Scriptable/WeightRedist/" + displayedName + "WeightRedist") as WeightRedist;
        wheels = Resources.Load("Scriptable/Wheels/" + displayedName + "Wheels") as Wheels;
        wings = Resources.Load("Scriptable/Wings/" + displayedName + "Wings") as Wings;

		battery.Init (displayedName);
        engine.Init(displayedName);
		transmission.Init (displayedName);
		weightRedist.Init (displayedName);
		wheels.Init (displayedName);
		wings.Init (displayedName);

        //Calculating Stats
        batteryLeft = battery.capacity;
        totalBattery = batteryLeft;
        // Engine acceleration scaled by transmission performance as a percentage, e.g. 50 * 80 /
        // 100 = 40.
        acceleration = (engine.acceleration * transmission.performance) / 100;
		maxSpeed = transmission.maxSpeed;
		mass = weightRedist.mass;
        balanceForce = weightRedist.balance;
		wheelGrip = wheels.grip;
        deceleration = wheels.deceleration;
        glideRelaxAngle = wings.glideRestAngle;
        glideMaxSpeed = wings.glideMaxSpeed;
        glideSpeedMantain = wings.aerodynamics;

        glideMagnitude = 0f;
        coinsCollected = 0;

        maxPositionAchieved = this.transform.position.x;
        lastKnownPosition = this.transform.position.x;
        // The counter starts full, so a vehicle must stay within 0.5 of its starting x for four
        // seconds before Stuck ends the run.
        stuckCounter = stuckMaxTime;

        isGrounded = false;

        isEnded = false;
        sceneChange = false;
        endScreenAccept = false;

        goForward = false;
        goBackwards = false;
	}


    //UI works on update, movement works on fixed update
    void Start()
    {
        UI = GameObject.FindGameObjectWithTag("UI").GetComponent<TrackUI>();
        logic = GameObject.FindGameObjectWithTag("Logic").GetComponent<TrackLogic>();

        isBoosting = false;
        isGliding = false;

        // The body's center of mass comes from the CenterOfMass child's local position found in
        // Awake.
        body.centerOfMass = centerOfMass.transform.localPosition;
        body.mass = mass;

        
        for (int i = 0; i < wheel.Length; i++)
        {
            wheelCollider[i] = wheel[i].GetComponent<Rigidbody2D>();
            wheelRadius[i] = wheel[i].GetComponent<CircleCollider2D>().radius;
            // Only x scale is used, combined with the vehicle's own: a wheel scaled 0.5 on a
            // vehicle scaled 2 gives 1, which divides every torque on that wheel.
            wheelScale[i] = wheel[i].transform.localScale.x * transform.localScale.x;
            wheelMass[i] = wheelCollider[i].mass;
        }


        if (GameFlow.stageType == GameFlow.StageType.Story)
        {
            analytics.SetStartTrack("Story", logic.trackNumber);
        }
        else
        {
            analytics.SetStartTrack("Challenge", logic.trackNumber);
        }

        // velocity is still zero here, so any torque added is zero; this pass mainly sets the
        // speed meter before the first physics step.
        MovementGround();
    }
    

	/// <summary>
	/// Input and drive run before the end checks, so a step that empties the battery still applies
	/// its drive before the run ends.
	/// </summary>
	void FixedUpdate ()
	{
        if (!isEnded)
        {
            if (!isGliding)
            {
                InputsGround();
                MovementGround();
                // Zooms the camera 2.5% of the remaining gap per step, toward size 10 on the
                // ground and 30 while gliding.
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 10f, 0.025f);
            }
            else
            {
                MovementGlide();
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 30f, 0.025f);
            }

            //Ending because of battery
            if (batteryLeft <= 0f)
            {
                // Clamped because a drain step can overshoot below zero. The check runs while
                // gliding too, though only ground input drains the battery.
                batteryLeft = 0f;
                isEnded = true;
                endingType = EndingType.EmptyBattery;
            }

            //Ending because stuck
            if (Mathf.Abs(lastKnownPosition - transform.position.x) > 0.5f)
            {
                lastKnownPosition = this.transform.position.x;
                stuckCounter = stuckMaxTime;
            }
            else
            {
                // Only x is compared, so movement that makes no progress along x still counts
                // toward Stuck.
                stuckCounter -= Time.fixedDeltaTime;

                if (stuckCounter <= 0f)
                {
                    isEnded = true;
                    endingType = EndingType.Stuck;
                }
            }
        }
        else
        {
            Ending();
        }

        if (this.transform.position.x > maxPositionAchieved)
            maxPositionAchieved = this.transform.position.x;

        // Trigger callbacks run after FixedUpdate within the physics step, so OnTriggerStay2D sets
        // this flag for the next FixedUpdate and it is cleared here after being read.
        isGrounded = false;
	}

	#endregion

	#region Input and Movement

	public void InitAcceleration () 
	{
        if (!isGliding)
        {
            goForward = true;
        }
        else //When gliding
        {
            // While gliding, input is accepted only above 40 speed or with the nose within
            // glideRelaxAngle of straight down; e.g. a relax angle of 30 accepts angles strictly
            // between 240° and 300°.
            if (glideMagnitude > balanceConstant || (glideAngle > 270f - glideRelaxAngle && glideAngle < 270f + glideRelaxAngle))
            {
                goForward = true;
            }
        }
	}

	public void InitBrake () 
	{
        if (!isGliding)
        {
            goBackwards = true;
        }
        else //When gliding
        {
            if (glideMagnitude > balanceConstant || (glideAngle > 270f - glideRelaxAngle && glideAngle < 270f + glideRelaxAngle))
            {
                goBackwards = true;
            }
        }
    }

	public void ReleaseInputs()
	{
        goForward = false;
        goBackwards = false;
	}

	/// <summary>
	/// Forward wins when both flags are held. With an empty battery nothing here runs, so velocity
	/// and direction keep their values from the last step.
	/// </summary>
	void InputsGround () 
	{
        if (batteryLeft > 0f)
        {
            // Inside FixedUpdate Time.deltaTime returns the fixed step, so battery capacity counts
            // seconds of held throttle.
            if (goForward)
            {
                //Battery discount only when pressing gas
                batteryLeft -= Time.deltaTime;

                if (isBoosting)
                {
                    velocity = acceleration * boostForce * Time.fixedDeltaTime * 10f;
                }
                else
                {
                    // e.g. acceleration 40 with a 0.02 s step gives 8, or 8 * boostForce when
                    // boosting; the backwards branch gives the negative.
                    velocity = acceleration * Time.fixedDeltaTime * 10f;
                }

                //Balance effect
                if (!isGrounded)
                {
                    // In the air, throttle tilts the body by balanceForce * 40 degrees per second
                    // each step; braking tilts it the other way.
                    body.angularVelocity += balanceForce * balanceConstant * Time.fixedDeltaTime;
                }

                direction = MovementDirection.Forward;
            }
            else if (goBackwards)
            {
                //Battery discount only when pressing gas
                batteryLeft -= Time.deltaTime;

                if (isBoosting)
                {
                    velocity = acceleration * boostForce * Time.fixedDeltaTime * -10f;
                }
                else
                {
                    velocity = acceleration * Time.fixedDeltaTime * -10f;
                }

                //Balance effect
                if (!isGrounded)
                {
                    body.angularVelocity -= balanceForce * balanceConstant * Time.fixedDeltaTime;
                }

                direction = MovementDirection.Backwards;
            }
            else
            {
                velocity = 0;

                //Counter for losing speed caused by friction losses
                for (int i = 0; i < wheel.Length; i++)
                {
                    // Coasting: each step keeps 1 - deceleration/1000 of the wheel spin, e.g. 0.98
                    // for deceleration 20.
                    wheelCollider[i].angularVelocity *= (1 - deceleration / 1000);
                }

                direction = MovementDirection.None;
            }
        }
	}

    /// <summary>
    /// Frontal and Rear each drive one wheel; Total drives every wheel.
    /// </summary>
    void MovementGround()
    {
        switch (traction)
        {
            case TractionType.Frontal:
                AccelerateGround(0);
                break;

            case TractionType.Rear:
                AccelerateGround(wheel.Length - 1);
                break;

            case TractionType.Total:
                // AccelerateGround halves velocity for Total, so each driven wheel gets half the
                // drive amount.
                for (int i = 0; i < wheel.Length; i++)
                {
                    AccelerateGround(i);
                }
                break;

            default:
                break;
        }

        //Update UI speed meter
        currentSpeedInKmph = body.velocity.magnitude * 3.6f;
    }

    /// <summary>
    /// Torque is accelerationConstant * vel / radius / scale. accelerationConstant is negative, so
    /// forward input gives negative (clockwise) torque and forward spin shows as negative angular
    /// velocity.
    /// </summary>
    void AccelerateGround(int wheelNum)
    {
        float vel = 0;

        if (traction == TractionType.Total)
        {
            vel = velocity / 2;
        }
        else
        {
            vel = velocity;
        }


        if (direction == MovementDirection.Forward)
        {
            //Accelerating and brakes
            if (wheelCollider[wheelNum].angularVelocity <= 0)
            {
                // Spin cap in degrees per second: maxSpeed 10 with radius 0.5 gives 10 * 16 / 0.5
                // = 320. Boosting skips this cap going forward.
                if (wheelCollider[wheelNum].angularVelocity > -maxSpeed * speedConstant / wheelRadius[wheelNum] || isBoosting)
                {
                    // e.g. vel 8, radius 0.5, scale 1 gives -7 * 8 / 0.5 = -112.
                    wheelCollider[wheelNum].AddTorque(accelerationConstant * vel / wheelRadius[wheelNum] / wheelScale[wheelNum]);
                }
            }
            else
            {
                // The wheel spins against the requested direction, so the same torque is raised by
                // the brake factor.
                wheelCollider[wheelNum].AddTorque(accelerationConstant * vel / wheelRadius[wheelNum] * (1 + brakesForce / 20) / wheelScale[wheelNum]);

                //Brakes also act on the wheel without traction
                if (traction == TractionType.Frontal)
                {
                    // With single-wheel traction, the opposite-end wheel brakes too, each using
                    // its own radius and scale.
                    wheelCollider[wheel.Length - 1].AddTorque(accelerationConstant * vel / wheelRadius[wheel.Length - 1] * (1 + brakesForce / 20) / wheelScale[wheel.Length - 1]);
                }
                else if (traction == TractionType.Rear)
                {
                    wheelCollider[0].AddTorque(accelerationConstant * vel / wheelRadius[0] * (1 + brakesForce / 20) / wheelScale[0]);
                }
            }
        }
        else if (direction == MovementDirection.Backwards)
        {
            //Brake and backwards accelerating
            if (wheelCollider[wheelNum].angularVelocity >= 0 ) 
            {
                // The backwards cap has no boost bypass.
                if (wheelCollider[wheelNum].angularVelocity < (maxSpeed * speedConstant / wheelRadius[wheelNum]))
                {
                    wheelCollider[wheelNum].AddTorque(accelerationConstant * vel / wheelRadius[wheelNum] / wheelScale[wheelNum]);
                }
            }
            else
            {
                wheelCollider[wheelNum].AddTorque(accelerationConstant * vel / wheelRadius[wheelNum] * (1 + brakesForce / 20) / wheelScale[wheelNum]);

                //Brakes also act on the wheel without traction
                if (traction == TractionType.Frontal)
                {
                    wheelCollider[wheel.Length - 1].AddTorque(accelerationConstant * vel / wheelRadius[wheel.Length - 1] * (1 + brakesForce / 20) / wheelScale[wheel.Length - 1]);
                }
                else if (traction == TractionType.Rear)
                {
                    wheelCollider[0].AddTorque(accelerationConstant * vel / wheelRadius[0] * (1 + brakesForce / 20) / wheelScale[0]);
                }
            }
        }

    }
	#endregion

    #region Glide Movement
    void MovementGlide()
    {
        // Glide motion is driven through the transform, so rigidbody motion is cleared each step.
        body.velocity = Vector2.zero;
        body.angularVelocity = 0f;

        //Angle magnitude
        glideAngle = transform.eulerAngles.z;

        //Normalize angle to 0-360º
        while (glideAngle > 360f)
            glideAngle -= 360f;
        // eulerAngles.z is read fresh each step, and these loops keep the value in 0 to 360 before
        // the angle tests.
        while (glideAngle < 0f)
            glideAngle += 360f;

        //Turn direction
        float increment = 0f;

        //User defined rotation
        if (goForward)
        {
            // Input turns by 40 + 3 * balanceForce degrees per second, more than the 40 of
            // self-leveling whenever balanceForce is positive.
            increment += balanceConstant + balanceForce * 3;
        }
        else if (goBackwards)
        {
            increment -= balanceConstant + balanceForce * 3;
        }

        //To self-level
        if (glideAngle <= 90f || glideAngle > 270 + glideRelaxAngle - 20)
        {
            // Self-leveling pulls the nose toward 250° + glideRelaxAngle from both sides, e.g. it
            // settles at 280° for a relax angle of 30.
            increment -= balanceConstant;
        }
        else if (glideAngle > 90f || glideAngle < 270)
        {
            increment += balanceConstant;
        }

        //Apply turn direction with smoothing
        glideIncrement = Mathf.Lerp(glideIncrement, increment, 0.05f);
        // The turn rate moves 5% toward its target each step and is applied in degrees per second.
        transform.eulerAngles += new Vector3(0, 0, glideIncrement * Time.fixedDeltaTime);

        
        //Speed magnitude
        float currentAngleRad = Mathf.Sin(glideAngle * Mathf.Deg2Rad);
        // Sines compare how steep the nose is: with a relax angle of 30, sin 300° ≈ -0.866, and a
        // nose at 270° (sine -1) lies below that and gains speed.
        float reachedAngle = Mathf.Sin((270f + glideRelaxAngle) * Mathf.Deg2Rad);

        if (currentAngleRad > reachedAngle)
        {
            // e.g. level flight at 0° loses 0.866 * 20 = 17.3 speed per second.
            glideMagnitude -= (currentAngleRad - reachedAngle) * 20 * Time.fixedDeltaTime;
        }
        else
        {
            // Gains are scaled by (990 + aerodynamics/10)/1000, so aerodynamics 100 gives exactly
            // 1.
            glideMagnitude += (reachedAngle - currentAngleRad) * 20 * ((990 + glideSpeedMantain / 10) / 1000) * Time.fixedDeltaTime;
        }

        // Speed never drops below 10 through this floor.
        if (glideMagnitude < 10f)
            glideMagnitude = 10f;

        //Cap speed
        if (glideMagnitude > glideMaxSpeed)
        {
            // Above glideMaxSpeed the speed eases down 4% of the excess per step rather than being
            // cut.
            glideMagnitude = Mathf.Lerp(glideMagnitude, glideMaxSpeed, 0.04f);
        }

        //No speedloss when recently transitioned to glide
        if (glideAdaptTimer > 0f)
        {
            // For the first second, speed is held at 1.8 times the entry speed, which overrides
            // the floor and the cap.
            glideMagnitude = glideAdaptSpeed * 1.8f;
            glideAdaptTimer -= Time.fixedDeltaTime;
        }

        //Forward gliding movement
        transform.Translate(new Vector3(1, 0, 0) * glideMagnitude * Time.fixedDeltaTime / 3.6f);
        

        //Downward movement when slow
        float downCap = 0f;
        // Sink rate bands: below 15 sinks up to 10 units/s, below 30 up to 6, below 50 up to 3,
        // otherwise none; the rate eases 4% per step.
        if (glideMagnitude < 15f)
            downCap = 10f;
        else if (glideMagnitude < 30f)
            downCap = 6f;
        else if (glideMagnitude < 50f)
            downCap = 3f;

        glideDownSpeed = Mathf.Lerp(glideDownSpeed, downCap, 0.04f);

        // Translate works in local space by default, so this sink follows the body's rotation.
        transform.Translate(new Vector3(0, -glideDownSpeed * Time.fixedDeltaTime, 0));

        currentSpeedInKmph = glideMagnitude;
    }

    /// <summary>
    /// Records the entry speed in km/h and resets the glide smoothing before switching modes.
    /// </summary>
    public void BeginGliding()
    {
        glideAdaptTimer = 1f; //1s to not lose speed in the start
        glideAdaptSpeed = body.velocity.magnitude * 3.6f;
        glideIncrement = 0f;
        glideDownSpeed = 0f;

        //Adapt physics for gliding mode
        body.mass = 100000000f;
        // Huge mass and drag with no gravity stop the physics engine from moving the bodies while
        // the transform is driven directly.
        body.drag = 100000000f;
        body.angularDrag = 100000000f;
        body.gravityScale = 0f;
        for (int i = 0; i < wheel.Length; i++)
        {
            wheelCollider[i].mass = 100000000f;
            wheelCollider[i].drag = 100000000f;
            wheelCollider[i].angularDrag = 100000000f;
            wheelCollider[i].gravityScale = 0f;
            wheelCollider[i].velocity = Vector2.zero;
            wheelCollider[i].angularVelocity = 0f;

        }

        isGliding = true;
    }

    //Cancels any gliding and reverts to normal physics
    void StopGliding()
    {
        // The isGliding check makes repeated trigger contacts restore physics only once.
        if (isGliding)
        {
            glideMagnitude = 0f;
            //Revert physics to normal mode
            body.mass = mass;
            body.drag = 0f;
            body.angularDrag = 0f;
            body.gravityScale = 1f;
            // A 30 impulse along the body's facing direction is added when physics resume.
            body.AddForce(transform.right * 30, ForceMode2D.Impulse); //Fall boost

            for (int i = 0; i < wheel.Length; i++)
            {
                // Masses cached in Start restore each wheel's original value.
                wheelCollider[i].mass = wheelMass[i];
                wheelCollider[i].drag = 0f;
                wheelCollider[i].angularDrag = 0f;
                wheelCollider[i].gravityScale = 1f;
            }

            isGliding = false;
        }
    }
    #endregion

    //Ensure ground contacts are always reverted
    void OnTriggerEnter2D(Collider2D other)
    {
        // Any trigger contact other than a wheel or coin ends gliding.
        if (!other.CompareTag("Wheel") && !other.CompareTag ("Coin"))
        {
            StopGliding();
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // Any non-wheel trigger contact, coins included, counts as ground for the next step.
        if (!other.CompareTag("Wheel"))
        {
            isGrounded = true;
        }
    }

	#region Game Flow

    //When passing finish line
    public void TrackFinished()
    {
        // Ending starts on the next FixedUpdate, and the battery and stuck checks stop once
        // isEnded is set.
        isEnded = true;
        endingType = EndingType.Completed;
    }

    public void Ending()
	{
        //Until car is stopped, falling
        if (Mathf.Abs(currentSpeedInKmph) > 5f)
        {
            // The check above reads the speed stored in the previous step, and this update
            // refreshes it for the next one.
            velocity = 0f;
            direction = MovementDirection.None;

            //Update UI speed meter
            currentSpeedInKmph = body.velocity.magnitude * 3.6f;

            //Additional action based on what ending player have achieved
            switch (endingType)
	        {
		        case EndingType.Completed:
                    //Counter for losing speed caused by friction losses
                    for (int i = 0; i < wheel.Length; i++)
                    {
                        // A finished run keeps 90% of wheel spin each step.
                        wheelCollider[i].angularVelocity *= 0.9f;
                    }
                    break;

		        case EndingType.EmptyBattery:
                    //Counter for losing speed caused by friction losses
                    for (int i = 0; i < wheel.Length; i++)
                    {
                        // An empty battery keeps 1 - 2 * deceleration/1000 each step, e.g. 0.96
                        // for deceleration 20; Stuck adds no damping.
                        wheelCollider[i].angularVelocity *= 1 - deceleration * 2 / 1000;
                    }
            		break;

                case EndingType.Stuck:
                    break;

		        default:
            		break;
	        }
        }
        else
        { //When completed, wait for user input to end
            // Below 5 the body is frozen with the same huge values as gliding so it stays put on
            // the end screen.
            body.velocity = Vector2.zero;

            body.mass = 100000000f;
            body.drag = 100000000f;
            body.angularDrag = 100000000f;
            body.gravityScale = 0f;


            // Runs once: sceneChange blocks repeats on later steps while the fade plays.
            if (!sceneChange && endScreenAccept)
            {
                //Add added coins to balance
                GameGlobals.coins += coinsCollected;
                GameSerializer.SaveGlobals();

                SceneManager.EndSceneWithFade("UIGarage", 0.5f);
                sceneChange = true;


                if (GameFlow.stageType == GameFlow.StageType.Story)
                {
                    analytics.SetFinishTrack("Story", logic.trackNumber);
                }
                else
                {
                    analytics.SetFinishTrack("Challenge", logic.trackNumber);
                }
            }
        }
	}
	#endregion
}


/// <summary>
/// Static slot that holds one vehicle reference, readable from anywhere without a scene lookup.
/// </summary>
public static class GameTrack
{
    public static VehicleMovement2D trackVehicle;
}
