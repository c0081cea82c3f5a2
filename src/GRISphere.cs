/*
 * Drives a floating sphere split into two parts, steered by touch or keyboard. Each frame Update
 * reads input into a state through SetState, then picks target part offsets, position, rotation,
 * light range, colors, camera tilt and gravity for that state. Animate eases the current values
 * toward those targets, and HandleEffects switches scrape sound, sparks and camera shake from the
 * eased distances and position. A separate iTween loop started in Start keeps the sphere root
 * drifting to random points. Accelerate, StopAccelerating and Explode are public entry points that
 * override colors and light range; Explode hides the meshes and runs Fade, which returns to menu
 * mode 1.5 seconds later.
 */
using UnityEngine; 
using System.Collections; 

public class GRISphere : KGFObject 
{ 
   /// <summary>
   /// Indexes into itsDistancesCurrent and itsDistancesTarget: slot 0 moves itsPartLeftTop and slot
   /// 1 moves itsPartRightTop, both along their local x axis.
   /// </summary>
   private enum ePart
    {
        eLeftTop,
        eRightTop
    }

    /// <summary>
    /// Single-quadrant states shift the whole sphere toward that corner with the parts kept
    /// together; the two paired states leave the sphere centred, split the parts apart and turn on
    /// the lightning sprite.
    /// </summary>
    public enum eState
    {
        eClosed,
        eRightTop,
        eRightBottom,
        eLeftTop,
        eLeftBottom,
        eLeftTopRightBottom,
        eRightTopLeftBottom
    }

    /// <summary>
    /// Scales the closed-state tumble: at 1.0 the target rotation grows 20 degrees per second
    /// around x and 40 around y.
    /// </summary>
    public float itsRotationSpeed        = 1.0f;

    public dfControl itsPauseButton;
    public Light itsLightLeft;
    public Light itsLightRight;
    public SpriteRenderer itsLightning;

    /// <summary>
    /// Lights are moved to itsLightClosedPosition in the closed state and to itsLightOpenedPosition
    /// in each other state.
    /// </summary>
    private Vector3 itsLightClosedPosition = Vector3.zero;
    private Vector3 itsLightOpenedPosition = Vector3.zero;
    private Transform itsLightLeftTransform;
    private Transform itsLightRightTransform;

    public float itsLightRangeClosed       = 5.0f;
    public float itsLightRangeOpened       = 20.0f;
    public float itsLightRangeExplosion    = 20.0f;

    public Color itsColorAccelerate = Color.white;
    public Color itsColorExploding  = Color.white;
    public Color itsColorLeft       = Color.white;
    public Color itsColorRight      = Color.white;
    public Color itsColorClosedLeft = Color.white;
    public Color itsColorClosedRight= Color.white;

    /// <summary>
    /// Current values are what the lights show; Animate eases them each frame toward the target
    /// values that Update picks.
    /// </summary>
    private Color itsColorCurrentLeft   = Color.white;
    private Color itsColorTargetLeft    = Color.white;
    private Color itsColorCurrentRight  = Color.white;
    private Color itsColorTargetRight   = Color.white;

    private float itsLightRangeTarget;
    private float itsLightRangeCurrent;

    public Transform itsKGFOrbitCamTarget;
    private Vector3 itsKGFOrbitCamTargetOffset;
    /// <summary>
    /// Tilt around x for the camera target; itsKGFOrbitCamAngleZ is the roll driven by the
    /// TurnAround tween.
    /// </summary>
    private float itsKGFOrbitCamAngle;
    private float itsKGFOrbitCamAngleZ;

    /// <summary>
    /// Seconds the requested state has matched the current tutorial step, summed in SetState and
    /// cleared only when a step advances.
    /// </summary>
    private float itsTutorialTimer;

    public Transform itsPartLeftTop;
    public Transform itsPartRightTop;

    public float itsDistanceOpened       = 2.0f;
    /// <summary>
    /// Part offset in every state except the two paired states; it has no initializer, so it is 0
    /// unless set in the inspector.
    /// </summary>
    public float itsDistanceClosed;

    /// <summary>
    /// Smoothing times: each frame an eased value moves Time.deltaTime divided by this time of its
    /// remaining gap, e.g. 0.02 s / 0.5 s covers 4 percent.
    /// </summary>
    public float itsOpenTime = 0.5f;
    public float itsRotationTime = 1.0f;

    /// <summary>
    /// As timed by Fade, itsExploding covers the first second after Explode and itsExplosionRunning
    /// the full 1.5 seconds.
    /// </summary>
    private bool itsExploding;
    private bool itsExplosionRunning;

    public AudioSource itsScrapeSound;
    private bool itsAccelerating;

    public Transform itsSphereRoot;
    private Transform itsTransform;

    private KGFSoundManager itsKGFSoundManager;

    private float[] itsDistancesCurrent = new float[2];
    private float[] itsDistancesTarget = new float[2];

    private Vector3 itsCurrentPosition = Vector3.zero;
    private Vector3 itsTargetPosition = Vector3.zero;

    private Vector3 itsTargetRotation = Vector3.zero;
    private Vector3 itsRandomRotation = Vector3.zero;

    public float itsFloatRadius      = 0.5f;
    public float itsFloatTime        = 1.0f;

    public iTween.EaseType itsEasytype = iTween.EaseType.linear;

    public CameraShake itsCameraShake;

    public ParticleSystem itsExplosion;

    private bool itsLeftTopTouched;
    private bool itsLeftBottomTouched;
    private bool itsRightTopTouched;
    private bool itsRightBottomTouched;

    public  Transform itsSphereCenter;

    public  ParticleSystem itsParticleSystemLeft;
    public ParticleSystem itsParticleSystemRight;
    public ParticleSystem itsParticleSystemAccelerate;
    
    private MeshRenderer[] itsMeshRenderers;

    public Material itsMaterialGlow;

    /// <summary>
    /// Every state but closed sets Physics.gravity to one of these, pointing back toward the centre
    /// from the sphere's offset: left bottom sits at negative x and y and gets (5, 5, 0).
    /// </summary>
    private Vector3 itsGravityLeftTop       = new Vector3( 5.0f,-5.0f, 0.0f);
    private Vector3 itsGravityLeftBottom    = new Vector3( 5.0f, 5.0f, 0.0f);
    private Vector3 itsGravityRightTop      = new Vector3(-5.0f,-5.0f, 0.0f);
    private Vector3 itsGravityRightBottom   = new Vector3(-5.0f, 5.0f, 0.0f);

    private eState  itsState;
    private eState  itsStateOld;

    private int itsScreenshotIndex;

    public  MenuView itsMenuView;

	/// <summary>
	/// Caches transforms, the sound manager and the child MeshRenderers used by Show; the renderer
	/// list is taken once, so renderers added later are not toggled.
	/// </summary>
	protected override void KGFAwake()
    {
        base.KGFAwake();

        itsTransform = transform;

        itsKGFSoundManager = KGFAccessor.GetObject<KGFSoundManager>();

        itsMeshRenderers = GetComponentsInChildren<MeshRenderer>();

        itsLightLeftTransform = itsLightLeft.transform;
        itsLightRightTransform = itsLightRight.transform;
        itsLightClosedPosition = new Vector3(-1.0f, 0.0f, 0.0f);
    }
	
    /// <summary>
    /// Starts the endless float loop and hides the accelerate particles until Accelerate turns them
    /// on.
    /// </summary>
    void Start()
    {
        itsLightRangeTarget = itsLightRangeClosed;
        itsColorTargetLeft = Color.white;
        itsColorTargetRight = Color.white;

        OnFloatComplete();
        itsParticleSystemAccelerate.renderer.active = false;
    }

    /// <summary>
    /// iTween onupdate callback for the float tween; the tweened value is written as a world
    /// position.
    /// </summary>
    void FloatUpdate(Vector3 thePosition)
    {
        itsSphereRoot.position = thePosition;
    }

    /// <summary>
    /// Picks a random world point in a box around the origin, with x and y within plus or minus
    /// itsFloatRadius and z within twice that (radius 0.5 gives x, y in -0.5..0.5 and z in -1..1),
    /// and tweens the root there from where it is now; naming itself as oncomplete makes each leg
    /// start the next, so the drift never ends.
    /// </summary>
    void OnFloatComplete()
    {
        float aRandomX = Random.Range(-itsFloatRadius, itsFloatRadius);
        float aRandomY = Random.Range(-itsFloatRadius, itsFloatRadius);
        float aRandomZ = Random.Range(-itsFloatRadius*2, itsFloatRadius*2);

        Vector3 aRandomShift = new Vector3(aRandomX, aRandomY, aRandomZ);

        iTween.StopByName(gameObject, "ValueTo");
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", itsSphereRoot.position,
                "to", aRandomShift,
                "time", itsFloatTime,
                "easetype", itsEasytype,
                "onupdate", "FloatUpdate",
                "oncomplete", "OnFloatComplete"));
    }

    /// <summary>
    /// Spins the camera target's roll from 0 to 360 degrees over 0.5 s when acceleration starts;
    /// 360 equals 0, so the camera ends level.
    /// </summary>
    void TurnAround()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", 360,
                "easetype", iTween.EaseType.easeOutSine,
                "time", 0.5f,
                "onupdate", "TurnUpdate"));
    }

    void TurnUpdate(float theAngle)
    {
        itsKGFOrbitCamAngleZ = theAngle;
    }
	
    // Update is called once per frame
    void Update()
    {
        // Grows without bound and serves as the closed-state target rotation, so the closed sphere
        // keeps tumbling.
        itsRandomRotation = new Vector3(itsRandomRotation.x + Time.deltaTime * 20 * itsRotationSpeed,
                                        itsRandomRotation.y + Time.deltaTime * 40 * itsRotationSpeed,
                                        0.0f);

        // Input is read first so this frame's state, not last frame's, picks the targets below.
        // Touches when there are any, else the keyboard.
        if (Input.touchCount > 0)
            ReactToTouch();
        else
            ReactToKeyBoard();

        // save screenshot to the data folder
        if (Input.GetKeyDown(KeyCode.Space))
        {
            itsScreenshotIndex++;
            // The counter starts at 0 each run, so the first shot is QuadCore_1.png; the factor 4
            // asks for four times the screen resolution.
            string aFilePath = System.IO.Path.Combine(Application.dataPath, "QuadCore_" + itsScreenshotIndex + ".png");
            Application.CaptureScreenshot(aFilePath, 4);
        }

        // Per-axis share of the diagonal offset so its full length equals itsDistanceOpened: with
        // 2.0 each axis gets 1.414 and the vector's length is 2.0.
        float aPartDistance = itsDistanceOpened / Mathf.Sqrt(2.0f);

        // While the explosion runs the state is forced closed whatever the input, on top of the
        // same guard in SetState.
        if (itsExplosionRunning)
        {
            itsState = eState.eClosed;
        }

        // Closed: parts pulled in, sphere centred and tumbling, closed colors; gravity is not set
        // here, so it keeps the last state's value.
        if (itsState == eState.eClosed)
        {
            SetTargetDistanceAllParts(itsDistanceClosed);
            itsTargetPosition = Vector3.zero;
            itsTargetRotation = itsRandomRotation;
            itsLightRangeTarget = itsLightRangeClosed;

            itsColorTargetLeft = itsColorClosedLeft;
            itsColorTargetRight = itsColorClosedRight;

            // Gameplay modes tilt the camera and raise its target; other modes look level at the
            // sphere.
            if ((GRIStarter.GetMode() == GRIStarter.Mode.Ingame) ||
               (GRIStarter.GetMode() == GRIStarter.Mode.Training) ||
               (GRIStarter.GetMode() == GRIStarter.Mode.IngameTraining))
            {
                itsKGFOrbitCamAngle = 15.0f;
                itsKGFOrbitCamTargetOffset = new Vector3(0.0f, 1.0f, 0.0f);
            }
            else
            {
                itsKGFOrbitCamAngle = 0.0f;
                itsKGFOrbitCamTargetOffset = new Vector3(0.0f, 0.0f, 0.0f);
            }


            itsLightLeftTransform.localPosition = itsLightClosedPosition;
            itsLightRightTransform.localPosition = itsLightClosedPosition;

            itsLightning.active = false;

        }
        else if (itsState == eState.eLeftBottom)
        {
            // Corner states keep the parts at the closed distance and shift the whole sphere
            // diagonally; only the lit side keeps its color, the other fades to black.
            SetTargetDistanceAllParts(itsDistanceClosed);
            itsTargetPosition = new Vector3(-aPartDistance, -aPartDistance, 0.0f);
            itsTargetRotation = new Vector3(0.0f, 0.0f, 45.0f);
            // Writing the rotation directly each frame snaps the sphere to 45 degrees, so the
            // Quaternion lerp in Animate only visibly eases the closed tumble.
            itsTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 45.0f);

            itsLightRangeTarget = itsLightRangeClosed;

            itsColorTargetLeft = itsColorLeft;
            itsColorTargetRight = Color.black;

            itsKGFOrbitCamAngle = 15.0f;
            // Camera signs follow the vertical side: bottom states use +15 and +0.5, top states
            // -15 and -0.5.
            itsKGFOrbitCamTargetOffset = new Vector3(0.0f, 0.5f, 0.0f);


            itsLightLeftTransform.localPosition = itsLightOpenedPosition;
            itsLightRightTransform.localPosition = itsLightOpenedPosition;

            itsLightning.active = false;

            Physics.gravity = itsGravityLeftBottom;
            
        }
        else if (itsState == eState.eLeftTop)
        {
            SetTargetDistanceAllParts(itsDistanceClosed);
            itsTargetPosition = new Vector3(-aPartDistance, aPartDistance, 0.0f);
            itsTargetRotation = new Vector3(0.0f, 0.0f, -45.0f);
            itsTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, -45.0f);

            itsLightRangeTarget = itsLightRangeClosed;

            itsColorTargetLeft = itsColorLeft;
            itsColorTargetRight = Color.black;

            itsKGFOrbitCamAngle = -15.0f;
            itsKGFOrbitCamTargetOffset = new Vector3(0.0f, -0.5f, 0.0f);


            itsLightLeftTransform.localPosition = itsLightOpenedPosition;
            itsLightRightTransform.localPosition = itsLightOpenedPosition;

            itsLightning.active = false;

            Physics.gravity = itsGravityLeftTop;
        }
        else if (itsState == eState.eRightBottom)
        {
            SetTargetDistanceAllParts(itsDistanceClosed);
            itsTargetPosition = new Vector3(aPartDistance, -aPartDistance, 0.0f);
            itsTargetRotation = new Vector3(0.0f, 0.0f, -45.0f);
            itsTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, -45.0f);

            itsLightRangeTarget = itsLightRangeClosed;

            itsColorTargetLeft = Color.black;
            itsColorTargetRight = itsColorRight;

            itsKGFOrbitCamAngle = 15.0f;
            itsKGFOrbitCamTargetOffset = new Vector3(0.0f, 0.5f, 0.0f);


            itsLightLeftTransform.localPosition = itsLightOpenedPosition;
            itsLightRightTransform.localPosition = itsLightOpenedPosition;

            itsLightning.active = false;

            Physics.gravity = itsGravityRightBottom;
            

        }
        else if (itsState == eState.eRightTop)
        {
            SetTargetDistanceAllParts(itsDistanceClosed);
            itsTargetPosition = new Vector3(aPartDistance, aPartDistance, 0.0f);
            itsTargetRotation = new Vector3(0.0f, 0.0f, 45.0f);
            itsTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 45.0f);

            itsLightRangeTarget = itsLightRangeClosed;

            itsColorTargetLeft = Color.black;
            itsColorTargetRight = itsColorRight;

            itsKGFOrbitCamAngle = -15.0f;
            itsKGFOrbitCamTargetOffset = new Vector3(0.0f, -0.5f, 0.0f);


            itsLightLeftTransform.localPosition = itsLightOpenedPosition;
            itsLightRightTransform.localPosition = itsLightOpenedPosition;

            itsLightning.active = false;

            Physics.gravity = itsGravityRightTop;
        }
        else if (itsState == eState.eLeftTopRightBottom)
        {
            // Paired states push the parts in opposite directions along the rotated x axis, left
            // top to minus and right top to plus itsDistanceOpened, while the sphere itself stays
            // centred.
            SetTargetDistance((int)ePart.eLeftTop, -itsDistanceOpened);
            SetTargetDistance((int)ePart.eRightTop, itsDistanceOpened);
            itsTargetPosition = Vector3.zero;
            itsTargetRotation = new Vector3(0.0f, 0.0f, -45.0f);
            itsTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, -45.0f);

            itsLightRangeTarget = itsLightRangeOpened;

            itsColorTargetLeft = itsColorLeft;
            itsColorTargetRight = itsColorRight;

            itsKGFOrbitCamAngle = 15.0f;
            itsKGFOrbitCamTargetOffset = new Vector3(0.0f, 0.5f, 0.0f);

            itsLightLeftTransform.localPosition = itsLightOpenedPosition;
            itsLightRightTransform.localPosition = itsLightOpenedPosition;

            itsLightning.active = true;

            // This paired state reuses the left-top gravity; the other paired state reuses
            // left-bottom.
            Physics.gravity = itsGravityLeftTop;
            
        }   
        else if (itsState == eState.eRightTopLeftBottom)
        {
            SetTargetDistance((int)ePart.eLeftTop, -itsDistanceOpened);
            SetTargetDistance((int)ePart.eRightTop, itsDistanceOpened);
            itsTargetPosition = Vector3.zero;
            itsTargetRotation = new Vector3(0.0f, 0.0f, 45.0f);
            itsTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 45.0f);

            itsLightRangeTarget = itsLightRangeOpened;

            itsColorTargetLeft = itsColorLeft;
            itsColorTargetRight = itsColorRight;

            itsKGFOrbitCamAngle = 15.0f;
            itsKGFOrbitCamTargetOffset = new Vector3(0.0f, 0.5f, 0.0f);

            itsLightLeftTransform.localPosition = itsLightOpenedPosition;
            itsLightRightTransform.localPosition = itsLightOpenedPosition;

            itsLightning.active = true;

            Physics.gravity = itsGravityLeftBottom;
        }

        // These overrides run after the state branch so they win over it: accelerating takes
        // precedence; otherwise the range rises during the first second of an explosion and colors
        // switch for all 1.5 seconds.
        if (itsAccelerating)
        {
            itsLightRangeTarget = itsLightRangeExplosion;
            itsColorTargetLeft = itsColorAccelerate;
            itsColorTargetRight = itsColorAccelerate;
        }
        else
        {
            if (itsExploding)
            {
                itsLightRangeTarget = itsLightRangeExplosion;
            }

            if (itsExplosionRunning)
            {
                itsColorTargetLeft = itsColorExploding;
                itsColorTargetRight = itsColorExploding;
            }
        }

        // Easing must follow target selection and precede HandleEffects, which reads the eased
        // distances and position.
        Animate();

        HandleEffects();

        // The camera target follows the sphere only after Animate has moved it this frame.
        itsKGFOrbitCamTarget.position = itsTransform.position + itsKGFOrbitCamTargetOffset;
        itsKGFOrbitCamTarget.rotation = Quaternion.Euler(itsKGFOrbitCamAngle, 0, itsKGFOrbitCamAngleZ);

        itsSphereCenter.position = itsTransform.position;
    }

    /// <summary>
    /// Thresholds are fractions of itsDistanceOpened: with 2.0, scraping starts once a part offset
    /// or the sphere's displacement reaches 1.2, and side sparks at 1.6.
    /// </summary>
    void HandleEffects()
    {  
        bool aScrape = false;

        for (int i = 0; i < itsDistancesCurrent.Length; i++)
        {
            if (Mathf.Abs(itsDistancesCurrent[i]) >= 0.6f * itsDistanceOpened || itsCurrentPosition.magnitude >= 0.6f * itsDistanceOpened)
            {
                aScrape = true;
            }
        }

        if (aScrape)
        {
            itsKGFSoundManager.Play("scrape", KGFSoundManager.KGFAudioType.SFX, true, KGFSoundManager.ChangeOtherType.No, false, true);
            itsParticleSystemLeft.renderer.active = true;

            // The looping scrape shake starts only when no shake runs, so an accelerate or
            // explosion shake already running is left alone.
            if (!itsCameraShake.IsShaking())
            {
                ShakeScrapeStart();
            }
        }
        else
        {
            itsKGFSoundManager.Stop("scrape");
            itsParticleSystemLeft.renderer.active = false;
            itsParticleSystemLeft.Clear();

            // The shake is not cancelled while accelerating, so the accelerate loop keeps running.
            if (itsCameraShake.IsShaking() && !itsAccelerating)
            {
                ShakeScrapeStop();
            }
        }

        // && binds tighter than ||, so this reads: left part offset at 80 percent, or displacement
        // at 80 percent toward negative x.
        if (Mathf.Abs(itsDistancesCurrent[(int)ePart.eLeftTop]) >= 0.8f * itsDistanceOpened || 
            itsCurrentPosition.magnitude >= 0.8f * itsDistanceOpened && itsCurrentPosition.x < 0.0f)
        {
            itsParticleSystemLeft.renderer.active = true;
        }
        else
        {
            itsParticleSystemLeft.renderer.active = false;
            itsParticleSystemLeft.Clear();
        }

        // Same test mirrored to positive x for the right part; a sphere exactly on x = 0 triggers
        // neither side through displacement.
        if (Mathf.Abs(itsDistancesCurrent[(int)ePart.eRightTop]) >= 0.8f * itsDistanceOpened ||
            itsCurrentPosition.magnitude >= 0.8f * itsDistanceOpened && itsCurrentPosition.x > 0.0f)
        {
            itsParticleSystemRight.renderer.active = true;
        }
        else
        {
            itsParticleSystemRight.renderer.active = false;
            itsParticleSystemRight.Clear();
        }
    }

    /// <summary>
    /// Q, W, A and S map to left top, right top, left bottom and right bottom. Diagonal pairs are
    /// tested first, then single keys in Q, W, A, S order, so Q+W and Q+A both give eLeftTop.
    /// </summary>
    void ReactToKeyBoard()
    {
        if ((GRIStarter.GetMode() == GRIStarter.Mode.Ingame) ||
           (GRIStarter.GetMode() == GRIStarter.Mode.Training) ||
           (GRIStarter.GetMode() == GRIStarter.Mode.IngameTraining))
        {
            if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.S))
            {
                SetState(eState.eLeftTopRightBottom);
            }
            else if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.A))
            {
                SetState(eState.eRightTopLeftBottom);
            }
            else if (Input.GetKey(KeyCode.Q))
            {
                SetState(eState.eLeftTop);
            }
            else if (Input.GetKey(KeyCode.W))
            {
                SetState(eState.eRightTop);
            }
            else if (Input.GetKey(KeyCode.A))
            {
                SetState(eState.eLeftBottom);
            }
            else if (Input.GetKey(KeyCode.S))
            {
                SetState(eState.eRightBottom);
            }
            else
            {
                SetState(eState.eClosed);
            }
        }
        else
        {
            // Outside gameplay modes key input is ignored and the sphere closes.
            SetState(eState.eClosed);
        }
    }

    /// <summary>
    /// Removing before adding keeps a single copy of this handler on onEndShaking; staying
    /// registered makes each end of the shake start a new one, looping until ShakeAccelerateStop
    /// removes it.
    /// </summary>
    void ShakeAccelerateStart()
    {
        itsCameraShake.onEndShaking -= ShakeAccelerateStart;

        itsCameraShake.numberOfShakes = 1;
        itsCameraShake.shakeAmount = new Vector3(1.0f, 1.0f, 1.0f);
        itsCameraShake.rotationAmount = new Vector3(0.0f, 0.0f, 0.0f);
        itsCameraShake.distance = 0.05f;
        itsCameraShake.speed = 50f;
        itsCameraShake.decay = 0.2f;
        itsCameraShake.onEndShaking += ShakeAccelerateStart;
        itsCameraShake.Shake();
    }

    /// <summary>
    /// Same looping pattern as ShakeAccelerateStart but with its own handler, so either loop can be
    /// removed without touching the other.
    /// </summary>
    void ShakeScrapeStart()
    {
        itsCameraShake.onEndShaking -= ShakeScrapeStart;
      
        itsCameraShake.numberOfShakes = 1;
        itsCameraShake.shakeAmount = new Vector3(1.0f, 1.0f, 1.0f);
        itsCameraShake.rotationAmount = new Vector3(0.0f, 0.0f, 0.0f);
        itsCameraShake.distance = 0.05f;
        itsCameraShake.speed = 50f;
        itsCameraShake.decay = 0.2f;
        itsCameraShake.onEndShaking += ShakeScrapeStart;
        itsCameraShake.Shake();
    }

    /// <summary>
    /// Cancels any running shake and plays a stronger two-shake burst with rotation; it registers
    /// no end handler, so it does not repeat.
    /// </summary>
    void ShakeExplosionStart()
    {
        itsCameraShake.CancelShake();
        itsCameraShake.numberOfShakes = 2;
        itsCameraShake.shakeAmount = new Vector3(1.0f, 1.0f, 1.0f);
        itsCameraShake.rotationAmount = new Vector3(0.5f, 0.5f, 0.5f);
        itsCameraShake.distance = 0.2f;
        itsCameraShake.speed = 50f;
        itsCameraShake.decay = 0.2f;
        itsCameraShake.Shake();
    }

    /// <summary>
    /// Skipped during the first second of an explosion so the explosion shake is not cut short.
    /// </summary>
    void ShakeScrapeStop()
    {
        if (!itsExploding)
        {
            itsCameraShake.onEndShaking -= ShakeScrapeStart;
            itsCameraShake.CancelShake();
        }
    }

    /// <summary>
    /// Explode reaches this through StopAccelerating before it sets itsExploding, so here the
    /// accelerate loop is still removed.
    /// </summary>
    void ShakeAccelerateStop()
    {
        if (!itsExploding)
        {
            itsCameraShake.onEndShaking -= ShakeAccelerateStart;
            itsCameraShake.CancelShake();
        }
    }

    /// <summary>
    /// Diagonal pairs win over single quadrants, then left top, left bottom, right top, right
    /// bottom: left top plus right top gives eLeftTop, and any three quadrants holding a diagonal
    /// pair give that pair's state.
    /// </summary>
    void AdaptSphereState()
    {
        if (itsLeftTopTouched && itsRightBottomTouched)
        {
            SetState(eState.eLeftTopRightBottom);
        }
        else if (itsLeftBottomTouched && itsRightTopTouched)
        {
            SetState(eState.eRightTopLeftBottom);
        }
        else if (itsLeftTopTouched)
        {
            SetState(eState.eLeftTop);
        }
        else if (itsLeftBottomTouched)
        {
            SetState(eState.eLeftBottom);
        }
        else if (itsRightTopTouched)
        {
            SetState(eState.eRightTop);
        }
        else if (itsRightBottomTouched)
        {
            SetState(eState.eRightBottom);
        }
        else
        {
            SetState(eState.eClosed);
        }
    }

    void ReactToTouch()
    {
        // Flags are cleared first so only touches present this frame count.
        itsLeftTopTouched       = false;
        itsLeftBottomTouched    = false;
        itsRightTopTouched      = false;
        itsRightBottomTouched   = false;

        if (Input.touchCount > 0)
        {
            if ((GRIStarter.GetMode() == GRIStarter.Mode.Ingame) ||
                (GRIStarter.GetMode() == GRIStarter.Mode.Training) ||
                (GRIStarter.GetMode() == GRIStarter.Mode.IngameTraining))
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch aTouch = Input.GetTouch(i);

                    // Flips y so it is measured from the top of the screen before testing against
                    // the pause button's rect.
                    Vector2 aPosition = new Vector2(aTouch.position.x, Screen.height - aTouch.position.y);

                    if (itsPauseButton.GetScreenRect().Contains(aPosition))
                    {
                        // A touch on the pause button stops the scan, so touches after it in this
                        // frame's list are not counted.
                        break;
                    }

                    // Quadrants use raw touch coordinates with y upward, so y above half height is
                    // top; a touch exactly on a centre line counts as right or bottom.
                    if (aTouch.position.x < Screen.width / 2f)
                    {
                        if (aTouch.position.y > Screen.height / 2f)
                        {
                            itsLeftTopTouched = true;
                        }
                        else
                        {
                            itsLeftBottomTouched = true;
                        }
                    }
                    else
                    {
                        if (aTouch.position.y > Screen.height / 2f)
                        {
                            itsRightTopTouched = true;
                        }
                        else
                        {
                            itsRightBottomTouched = true;
                        }
                    }
                }
            }
        }

        AdaptSphereState();
    }

    /// <summary>
    /// Each value moves Time.deltaTime divided by its time of the remaining gap per frame, so it
    /// closes in fast then slows; Lerp clamps the fraction to 1, so a time of 0 snaps at once.
    /// </summary>
    void Animate()
    {
        for (int i = 0; i < itsDistancesCurrent.Length; i++)
        {
            itsDistancesCurrent[i] = Mathf.Lerp(itsDistancesCurrent[i], itsDistancesTarget[i], Time.deltaTime / itsOpenTime);
        }

        // Both parts move only along their local x; the plus or minus 45 degree rotation turns
        // that into a diagonal split.
        itsPartLeftTop.localPosition = new Vector3(itsDistancesCurrent[(int)ePart.eLeftTop], 0.0f, 0.0f);
        itsPartRightTop.localPosition = new Vector3(itsDistancesCurrent[(int)ePart.eRightTop], 0.0f, 0.0f);

        itsTransform.localRotation = Quaternion.Lerp(itsTransform.localRotation,
                                                     Quaternion.Euler(itsTargetRotation),
                                                     Time.deltaTime / itsRotationTime );

        itsCurrentPosition = Vector3.Lerp(itsCurrentPosition, itsTargetPosition, Time.deltaTime / itsOpenTime);
        itsTransform.localPosition = itsCurrentPosition;

        // During the explosion the light range eases with a fixed 0.5 s instead of itsOpenTime.
        float aOpenTime = 0.5f;
        if (!itsExplosionRunning)
        {
            aOpenTime = itsOpenTime;
        }

        itsLightRangeCurrent = Mathf.Lerp(itsLightRangeCurrent, itsLightRangeTarget, Time.deltaTime / aOpenTime);
        itsLightLeft.range = itsLightRangeCurrent;
        itsLightRight.range = itsLightRangeCurrent;

        itsColorCurrentLeft = Color.Lerp( itsColorCurrentLeft, itsColorTargetLeft, Time.deltaTime / itsOpenTime);
        itsColorCurrentRight = Color.Lerp(itsColorCurrentRight, itsColorTargetRight, Time.deltaTime / itsOpenTime);

        itsLightLeft.color = itsColorCurrentLeft;
        itsLightRight.color = itsColorCurrentRight;

        // The glow takes only the left light's eased color.
        itsMaterialGlow.SetColor("_GlowColor", itsColorCurrentLeft);
    }

    /// <summary>
    /// Called every frame by the input handlers. Tutorial steps 0 to 6 expect eLeftTop, eRightTop,
    /// eLeftBottom, eRightBottom, eLeftTopRightBottom, eRightTopLeftBottom and eClosed; a step
    /// advances once its state has been requested for 2 seconds in total, summed from
    /// Time.deltaTime across separate holds.
    /// </summary>
    public void SetState(eState theState)
    {
        float aTutorialTimerMax = 2.0f;
        GRITutorial aTutorial = KGFAccessor.GetObject<GRITutorial>();

        if (theState == eState.eLeftTop && aTutorial.GetTutorialState() == 0)
        {
            itsTutorialTimer += Time.deltaTime;

            if (itsTutorialTimer >= aTutorialTimerMax)
            {
                aTutorial.IncrementTutorialState();
                itsTutorialTimer = 0.0f;
            }
        }
        else if (theState == eState.eRightTop && aTutorial.GetTutorialState() == 1)
        {
            itsTutorialTimer += Time.deltaTime;

            if (itsTutorialTimer >= aTutorialTimerMax)
            {
                aTutorial.IncrementTutorialState();
                itsTutorialTimer = 0.0f;
            }
        }
        else if (theState == eState.eLeftBottom && aTutorial.GetTutorialState() == 2)
        {
            itsTutorialTimer += Time.deltaTime;

            if (itsTutorialTimer >= aTutorialTimerMax)
            {
                aTutorial.IncrementTutorialState();
                itsTutorialTimer = 0.0f;
            }
        }
        else if (theState == eState.eRightBottom && aTutorial.GetTutorialState() == 3)
        {
            itsTutorialTimer += Time.deltaTime;

            if (itsTutorialTimer >= aTutorialTimerMax)
            {
                aTutorial.IncrementTutorialState();
                itsTutorialTimer = 0.0f;
            }
        }
        else if (theState == eState.eLeftTopRightBottom && aTutorial.GetTutorialState() == 4)
        {
            itsTutorialTimer += Time.deltaTime;

            if (itsTutorialTimer >= aTutorialTimerMax)
            {
                aTutorial.IncrementTutorialState();
                itsTutorialTimer = 0.0f;
            }
        }
        else if (theState == eState.eRightTopLeftBottom && aTutorial.GetTutorialState() == 5)
        {
            itsTutorialTimer += Time.deltaTime;

            if (itsTutorialTimer >= aTutorialTimerMax)
            {
                aTutorial.IncrementTutorialState();
                itsTutorialTimer = 0.0f;
            }
        }
        else if (theState == eState.eClosed && aTutorial.GetTutorialState() == 6)
        {
            itsTutorialTimer += Time.deltaTime;

            if (itsTutorialTimer >= aTutorialTimerMax)
            {
                aTutorial.IncrementTutorialState();
                itsTutorialTimer = 0.0f;
            }
        }

        // Tutorial counting above still runs during an explosion; this return skips the sounds and
        // keeps the state closed.
        if (itsExplosionRunning)
        {
            itsState = eState.eClosed;
            return;
        }

        // Sounds play only on a change, since this runs every frame; eLeftTop and eClosed share
        // bleep1, and the paired states get no bleep.
        if (itsState != theState)
        {
            if (theState == eState.eLeftTop)
            {
                itsKGFSoundManager.PlaySFX("bleep1");
            }
            else if (theState == eState.eLeftBottom)
            {
                itsKGFSoundManager.PlaySFX("bleep2");
            } 
            else if (theState == eState.eRightTop)
            {
                itsKGFSoundManager.PlaySFX("bleep3");
            }
            else if (theState == eState.eRightBottom)
            {
                itsKGFSoundManager.PlaySFX("bleep4");
            } 
            else if (theState == eState.eClosed)
            {
                itsKGFSoundManager.PlaySFX("bleep1");
            }

            // The electric sound runs only in the paired states and is stopped on a change to any
            // other state.
            if (theState == eState.eLeftTopRightBottom || theState == eState.eRightTopLeftBottom)
            {
                itsKGFSoundManager.Play("electric", KGFSoundManager.KGFAudioType.SFX, true, KGFSoundManager.ChangeOtherType.No, false, true);
            }
            else
            {
                itsKGFSoundManager.Stop("electric");
            }

            
        }
       
        itsState = theState;
    }

    /// <summary>
    /// thePart must be 0 or 1, an ePart value; the arrays hold two slots.
    /// </summary>
    void SetTargetDistance(int thePart, float theDistance)
    {
        itsDistancesTarget[thePart] = theDistance;
    }

    void SetTargetDistanceAllParts(float theDistance)
    {
        for (int i = 0; i < itsDistancesTarget.Length; i++)
        {
            itsDistancesTarget[i] = theDistance;
        }
    }

    /// <summary>
    /// Toggles only the renderers cached in KGFAwake.
    /// </summary>
    public void Show(bool theShow)
    {
        foreach (MeshRenderer aRenderer in itsMeshRenderers)
        {
            aRenderer.active = theShow;
        }
    }

    public void Accelerate()
    {
        // Ignored while already accelerating or during an explosion, so the shake loop and turn
        // tween start once per acceleration.
        if (itsAccelerating || itsExplosionRunning)
        {
            return;
        }

        itsAccelerating = true;
        ShakeAccelerateStart();
        itsParticleSystemAccelerate.renderer.active = true;
        TurnAround();
    }

    /// <summary>
    /// Has no guard, so calling it when not accelerating just clears the effects again.
    /// </summary>
    public void StopAccelerating()
    {
        ShakeAccelerateStop();
        itsAccelerating = false;
        itsParticleSystemAccelerate.renderer.active = false;
        itsParticleSystemAccelerate.Clear();
    }

    /// <summary>
    /// Repeat calls during the 1.5 second explosion are ignored. StopAccelerating runs before
    /// itsExploding is set because ShakeAccelerateStop does nothing once it is true, and the
    /// accelerate handler would stay registered.
    /// </summary>
    public void Explode()
    {
        if (itsExplosionRunning)
        {
            return;
        }

        StopAccelerating();
        itsExplosion.Play();
        ShakeExplosionStart();
        itsExploding = true;
        itsExplosionRunning = true;

        itsKGFSoundManager.Stop("scrape");
        itsKGFSoundManager.Stop("electric");
        itsKGFSoundManager.Stop("accelerate");

        // Music and 3D sounds are switched off here and restored from saved settings at the end of
        // Fade.
        GRIStarter aStarter = KGFAccessor.GetObject<GRIStarter>();
        aStarter.MusicEnable(false);
        aStarter.Enable3DSounds(false);

        itsKGFSoundManager.PlaySFX("explode");

        Show(false);

        StartCoroutine("Fade");
    }

    /// <summary>
    /// Clears both flags and shows the meshes at once, without the mode change and audio restore of
    /// Fade; a Fade already running still continues.
    /// </summary>
    public void StopExplosion()
    {
        itsExploding = false;
        itsExplosionRunning = false;
        Show(true);
    }

    /// <summary>
    /// Timeline after Explode: at 1 s itsExploding clears, so light range and scrape-shake
    /// cancelling return to normal; at 1.5 s itsExplosionRunning clears, the mode becomes Menu,
    /// audio settings are restored and the meshes reappear.
    /// </summary>
    IEnumerator Fade()
    {
        yield return new WaitForSeconds(1.0f);
        itsExploding = false;
        yield return new WaitForSeconds(0.5f);
        itsExplosionRunning = false;

        GRIStarter.SetMode(GRIStarter.Mode.Menu);

        GRIStarter aStarter = KGFAccessor.GetObject<GRIStarter>();
        aStarter.MusicRestoreFromPlayerPrefs();
        aStarter.SFXRestoreFromPlayerPrefs();

        Show(true);
        yield return null;
    }
} 
