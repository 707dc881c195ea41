/*
 * Drives a NavMeshAgent enemy toward the object tagged Player, choosing by distance and view angle
 * each frame. Action is taken only when the player is under 15 units away and a ray from one unit
 * up hits something within that range. The raund flag, cleared and reset by TimeAttack, stops a
 * second attack from starting while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Goblin : MonoBehaviour {
    private Animator animator;
    private NavMeshAgent agent;
    private GameObject player;
    private Transform target;
    public float angle;
    public float distance;
    /// <summary>
    /// visible is both the detection distance and the ray length; angleVisible is compared in
    /// degrees with the angle between the goblin's facing and the direction to the player.
    /// </summary>
    float visible = 15;
    float angleVisible = 70;
    RaycastHit hit;
    bool raund = true;

    // Use this for initialization
    void Start () {
        animator = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.FindWithTag("Player"); 
        target = player.transform;
    }

    // Update is called once per frame
    void Update () {
        if (player != null)
        {
            distance = Vector3.Distance(transform.position, target.position);
            if (distance < visible)
            {
                Quaternion rot = Quaternion.LookRotation(player.transform.position - transform.position);
                angle = Quaternion.Angle(transform.rotation, rot);
                Ray ray = new Ray(transform.position + Vector3.up, target.position - transform.position + Vector3.up);
                // The hit collider is not checked; any hit within visible units lets the branches
                // below run, while no hit leaves destination and animation unchanged.
                if (Physics.Raycast(ray, out hit, visible))
                {
                    // Example: at distance 5 and angle 30 it chases with the walk animation; at
                    // distance 1 and angle 30 it stops walking and attacks if raund allows; at
                    // distance 1 and angle 90 it only retargets; at distance 5 and angle 90
                    // walking stops.
                    if ((distance > 1.5f) & (angle < angleVisible))
                    {
                        agent.SetDestination(target.position);
                        animator.SetBool("walk", true);
                    }
                    else if ((angle < angleVisible) & (distance <= 1.5f))
                    {
                        animator.SetBool("walk", false);
                        if (raund)
                            StartCoroutine(TimeAttack());       
                    }
                    else if ((angle > angleVisible) & (distance <= 1.5f))
                    {
                        agent.SetDestination(target.position);                       
                    }
                    else
                    {
                        animator.SetBool("walk", false);                       
                    }  
                }                          
            }                
        }
    }
    void TimeAttackM() // метод для того, чтобы запустить корутину Анимации 
    {
        animator.SetBool("attack01", true);
        StartCoroutine(TimeAttack());
    }
    /// <summary>
    /// Holds attack01 true for one second; raund stays false until the trailing two-second wait
    /// ends, so only one attack runs at a time.
    /// </summary>
    IEnumerator TimeAttack() // корутина Атака
    {
        raund = false;
        animator.SetBool("attack01", true);
        yield return new WaitForSeconds(1);
        animator.SetBool("attack01", false);
        yield return new WaitForSeconds(2);
        raund = true;
    }
    void Anim()
    {
        if (distance > 3f && distance < visible)
        {
            animator.SetBool("walk", true);
        }
        else if (distance <= 3f  && distance >= visible)
        {
            animator.SetBool("walk", false);
        }
    }
}
