/*
 * Drives the game camera. Each physics step it tilts the camera by its height in stepped bands and
 * widens the far clip plane once the target climbs high. After StartFollowingBall it also eases
 * toward the target while keeping the offset it had at start. It hands out three child particle
 * systems through a static PlayParticle, and returns to its start position when RestartGame fires.
 */
using UnityEngine;


public class Cam : MonoBehaviour
{

    // ---------------------------------------------------------------------
    [SerializeField] private Camera TheCam;


    // ---------------------------------------------------------------------
    static ParticleSystem CoinSplash;
    static ParticleSystem CoinColected;
    static ParticleSystem DiamondColected;

    /// <summary>
    /// Plays one of the systems found by Awake: 0 for the coin splash, 1 for coin collected and 2
    /// for diamond collected; any other value only logs an error. Because the fields are static,
    /// the last Cam to run Awake supplies them.
    /// </summary>
    public static void PlayParticle(int x)
    {
        switch (x)
        {
            case 0:
                CoinSplash.Play();
                break;
            case 1:
                CoinColected.Play();
                break;
            case 2:
                DiamondColected.Play();
                break;
            default:
                Debug.LogError("Wrong particle number");
                break;
        }
    }
    void Awake()
    {
        // Each child particle system is matched by exact object name. An unmatched one logs an
        // error, and a name that never appears leaves its static field null.
        ParticleSystem[] AllParticles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in AllParticles)
        {
            if (string.Equals("CoinsSplashParticel", particle.gameObject.name))
            {
                CoinSplash = particle;
                continue;
            }
            if (string.Equals("CoinColectedParticel", particle.gameObject.name))
            {
                CoinColected = particle;
                continue;
            }
            if (string.Equals("DiamondnColectedParticel", particle.gameObject.name))
            {
                DiamondColected = particle;
                continue;
            }
            Debug.LogError("didn't find: " + particle.gameObject.name);

        }


    }
    // ---------------------------------------------------------------------





    // ---------------------------------------------------------------------
    [SerializeField] private GameObject Target;

    [SerializeField] private float LerpSpeed;

    //Rotation Config

    [Space]
    [SerializeField] private int steps;

    [Space]
    [SerializeField] private float MinxAngle;
    [SerializeField] private float MaxxAngle;
    [SerializeField] private float DeltaAngle;

    [Space]
    [SerializeField] private float MinHight;
    [SerializeField] private float MaxHight;
    [SerializeField] private float DeltaHight;

    [Space]
    [SerializeField] private float RotSpeed;
    [SerializeField] private Vector3 rot;
    
    private Vector3 deltaPos;

    private Vector3 StartPos;
    // ---------------------------------------------------------------------



    // ---------------------------------------------------------------------
    private bool FollowBall;
    void Start()
    {
        StartPos = transform.position;
        deltaPos = transform.position - Target.transform.position;

        // steps must be positive; each band spans DeltaHight of height and adds DeltaAngle of
        // tilt. With MinxAngle 10, MaxxAngle 40 and steps 3, DeltaAngle is 10.
        DeltaAngle = (MaxxAngle - MinxAngle) / steps;
        DeltaHight = (MaxHight - MinHight) / steps;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means only an enabled camera is reset by
    /// RestartGame.
    /// </summary>
    void OnEnable()
    {
        GlobalVars.EventsClass.RestartGame += Reset;
    }

    void OnDisable()
    {
        GlobalVars.EventsClass.RestartGame -= Reset;
    }

	
    /// <summary>
    /// Puts the camera back at its start position and stops following; rotation is left to
    /// FixedUpdate, which eases it toward the angle for the new height.
    /// </summary>
    void Reset()
    {
        transform.position = StartPos;
        FollowBall = false;
    }
    // ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    void FixedUpdate()
    {
        TheCam.farClipPlane = GetCamView();

        // Each step closes RotSpeed * fixedDeltaTime of the remaining gap, so RotSpeed 5 with a
        // 0.02 second step closes a tenth of it.
        transform.rotation = Quaternion.Lerp(transform.rotation, GetCamRot(), RotSpeed * Time.fixedDeltaTime);

        if (!FollowBall) return;
        transform.position = Vector3.Lerp(transform.position, Target.transform.position + deltaPos, LerpSpeed * Time.fixedDeltaTime);
    }

    Quaternion GetCamRot()
    {
        rot = Vector3.zero;
        float hight = transform.position.y;

        // Heights at or below MinHight and at or above MaxHight pin the tilt to the end angles. In
        // between, the top band gives MinxAngle + DeltaAngle * (steps - 1), one step short of
        // MaxxAngle.
        if (hight <= MinHight)
        {
            rot.x = MinxAngle;
        }
        else if (hight >= MaxHight)
        {
            rot.x = MaxxAngle;
        }
        else
        {
            // The highest band whose threshold is below the height wins. With MinHight 10,
            // DeltaHight 10 and height 35, thresholds 10, 20 and 30 pass, giving rot.x = MinxAngle
            // + 2 * DeltaAngle.
            for (int i = 0; i < steps; i++)
            {
                float Threshold = MinHight + DeltaHight * i;
                if (hight <= Threshold) continue;

                rot.x = MinxAngle + DeltaAngle * i;
            }
        }

        return Quaternion.Euler(rot);
    }

    float GetCamView()
    {
        float ret = 1500;
        float targetY = Target.transform.position.y;
        // The far plane stays at 1500 up to a target height of 1000 and then tracks 500 above the
        // target, so 1200 gives 1700; the value is continuous at 1000.
        if (targetY <= 1000) return ret;
        ret = targetY + 500;
        return ret;
    }
    // ---------------------------------------------------------------------





    // ---------------------------------------------------------------------
    public void StartFollowingBall()
    {
        FollowBall = true;
    }
    // ---------------------------------------------------------------------




}
