/*
 * Drives a dragon's random fire breath and roars. Each frame, random rolls may set Animator
 * triggers, and then the current layer 0 Animator state starts the breath particles and, after a
 * delay, the matching sound. The breathing and roaring flags make each state entry count once. The
 * timer flags and last-time fields delay fireSound by 1.5 seconds and roarSound by 2 seconds after
 * that entry.
 */
using UnityEngine;

public class Dragon : MonoBehaviour {
    static readonly int fireTrigger = Animator.StringToHash("FIRE!");
    static readonly int roarTrigger = Animator.StringToHash("ROAR!");
    

    [Header("References")]
    [SerializeField] Animator animator;
    [SerializeField] ParticleSystem fireBreath;
    [SerializeField] AudioSource roarSound;
    [SerializeField] AudioSource fireSound;

    float lastTime;
    bool timerStarted;

    float roarLastTime;
    bool roarTimerStarted;


    bool breathing, roaring;

    [Header("Config")]
    [SerializeField, Range(0,1)] float fireChance = 0.1f;
    [SerializeField, Range(0,1)] float roarChance = 0.5f;

    void Start () {
    }
	
	
	void Update () {
        // As in the roar roll below, the 0 to 100 range makes each chance a percent per frame.
        if (Random.Range(0f, 100f) < fireChance) {
            spewFire();
        }

        if (Random.Range(0f, 100f) < roarChance) {
            roar();
        }

        // states
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dragon Armature|FireBreath")) {
            // Particles start only on the first frame the FireBreath state is seen; breathing
            // clears once the state changes, so the next entry plays them again.
            if (!breathing) {
                timerStarted = true;
                breathing = true;
                fireBreath.Play();
            }

        } else {
            breathing = false;
        }

        if (timerStarted) {
            // For example, with lastTime at 10.0 s, the sound plays on the first frame after 11.5
            // s, and the timer then stops until the next entry.
            if (Time.time > lastTime + 1.5) {
                lastTime = Time.time;
                fireSound.Play();
                timerStarted = false;
            }
        } else {
            // While no timer runs, lastTime follows the clock, so the wait counts from the frame
            // just before the breath state was first seen.
            lastTime = Time.time;
        }
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dragon Armature|Roar")) {
            if (!roaring) {
                roarTimerStarted = true;
                roaring = true;
            }
        } else {
            roaring = false;
        }

        if (roarTimerStarted) {
            if (Time.time > roarLastTime + 2) {
                roarLastTime = Time.time;
                roarSound.Play();
                roarTimerStarted = false;
            }
        } else {
            roarLastTime = Time.time;
        }
    }


    [ContextMenu("Roar")]
    public void roar () {
        animator.SetTrigger(roarTrigger);
    }

    [ContextMenu("Spew fire")]
    public void spewFire () {
        animator.SetTrigger(fireTrigger);
    }


    [ContextMenu("Roar sound")]
    public void playRoarSound () {

    }

    /// <summary>
    /// Fills in missing references from components on the same GameObject while editing.
    /// </summary>
    void OnValidate ()
    {
        if (animator == null)
            animator = GetComponent<Animator>();

        if (fireBreath == null)
            fireBreath = GetComponent<ParticleSystem>();
    }
}
