/*
 * Keeps one persistent AdsManager. On Reload it freezes the ball's physics and particles, then
 * raises GlobalVars.EventsClass.RestartGame so listeners such as Cam can reset.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{

    public static AdsManager Instance;
    public GameObject ball;
    public bool isEndPressed;


    private void Awake()
    {

        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }

        DontDestroyOnLoad(this);
    }


  

    public void Reload()
    {
        isEndPressed = true;
        Restart();
        GlobalVars.EventsClass.RestartGame?.Invoke();
    }
    private void Restart()
    {
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        // Making the body kinematic after zeroing its velocities keeps physics from moving the
        // ball until something turns that off again.
        ball.GetComponent<Rigidbody>().isKinematic = true;
        ball.GetComponentInChildren<ParticleSystem>().Stop();
       
    }
    }
