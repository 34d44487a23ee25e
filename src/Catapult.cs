/*
 * Randomly plays a catapult's firing animation by setting the Shoot trigger on its Animator, which
 * OnValidate fills in from the same GameObject.
 */
using UnityEngine;

public class Catapult : MonoBehaviour {
    static readonly int fireTrigger = Animator.StringToHash("Shoot");


    [Header("References")]
    [SerializeField] Animator animator;

    [Header("Config")]
    [SerializeField, Range(0,1)] float fireChance = 0.1f;

    void Start () {
    }
	
	
	void Update () {
        // The roll spans 0 to 100, so fireChance is a percent per frame: 0.1 gives a 0.1% chance
        // each frame.
        if (Random.Range(0f, 100f) < fireChance) {
            animator.SetTrigger(fireTrigger);
        }
    }

    void OnValidate ()
    {
        if (animator == null)
            animator = GetComponent<Animator>();
    }
}
