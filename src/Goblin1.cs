/*
 * Drives one enemy each frame. It mirrors its СharacteristicsHero health into a text and a slider,
 * and derives its velocity from position changes to pick the walk animation. It then either chases
 * and attacks the tagged player, when the player is within visible range and a ray from the goblin
 * hits something, or heads for startPoint and cycles through EnemyPatrool waypoints. Coroutines
 * run the timed parts, and the flags raund, readyPatrool and death keep each one from restarting
 * while it runs. Start caches every component and scene object the later code dereferences, so it
 * must run before Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Goblin1 : MonoBehaviour
{
    private Animator animator;
    public UnityEngine.AI.NavMeshAgent agent;
    public GameObject player;
    public Transform target;
    public int damage;

    public float visible = 15f;
    RaycastHit hit;

    Vector3 startPosition;
    System.DateTime time;

    Respawn respawn;
    Rigidbody rb;

    TextMesh healthText;

    public EndGame endGame;

    private EnemyPatrool enemyPatrool;
    private GameObject canvas;

    public float angleVisible = 360;
    private float angle;
    public string name = "Гоблин";

    private float distance;
    private float distancePatrool;

    public Transform startPoint;
    private int targetPoint;
    private int oldPoint;

    Vector3 speed;
    Vector3 oldPosition;
    /// <summary>
    /// death stops all chasing and attacking once Dead starts; readyPatrool gates waypoint
    /// advances; readyStartPoint lets only the first matching trigger set startPoint.
    /// </summary>
    bool death, readyPatrool, readyStartPoint;
    СharacteristicsHero charHero;
    Slider sliderHealth;
    Color sliderColor;
    int health;
    /// <summary>
    /// True when GoblAtt may start a new attack.
    /// </summary>
    public bool raund= true;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player");
        target = player.transform;
        damage = 2;
        startPosition = gameObject.transform.localPosition;
        oldPosition = transform.position;

        rb = GetComponent<Rigidbody>();
        readyStartPoint = true;
        animator.SetBool("walk", false);
        animator.SetBool("attack01", false);

        healthText = transform.Find("Canvas/UI/Health").GetComponent<TextMesh>();
        sliderHealth = transform.Find("Canvas/UI/Slider").GetComponent<Slider>();
        charHero = gameObject.GetComponent<СharacteristicsHero>();
        // The slider's maximum is fixed here from the starting health, so the colour bands in
        // Update scale to this value.
        sliderHealth.maxValue = charHero.health;
        health = charHero.health;
        sliderColor = sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color;
        canvas = GameObject.Find("Canvas/UI");

        endGame = GameObject.Find("OptionObject").GetComponent<EndGame>();
        enemyPatrool = GetComponent<EnemyPatrool>();

        oldPoint = -1;
        targetPoint = 0;
        readyPatrool = true;

        // Turning off the agent's automatic rotation leaves facing entirely to Rotate.
        agent.updateRotation = false;
    }
    public GameObject GetCanvas()
    {
        return canvas;
    }
    public void SetStartPoint(Transform point)
    {
       startPoint = point;
    }
    public void SetHealth(int value)
    {
        charHero.SetHealth(value);
    }
    // Update is called once per frame
    void Update()
    {
        // The displayed health is re-read every frame from СharacteristicsHero, which SetHealth
        // changes.
        health = charHero.GetHealth();
        if (health <= 0)
        {
            health = 0;

        }
        healthText.text = health.ToString();
        sliderHealth.value = health;
        // Colour bands, for example with maxValue 100: above 50 is green, above 15 up to 50 is
        // yellow, and 15 or less is red.
        if (health > sliderHealth.maxValue / 2)
            sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color = new Color(0, 255, 0);
        else if (health <= sliderHealth.maxValue / 2 && health > sliderHealth.maxValue / 100 * 15)
            sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color = new Color(255, 255, 0);
        else if (health <= sliderHealth.maxValue / 100 * 15)
            sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color = new Color(255, 0, 0);

        // Velocity is the distance moved since the last frame divided by the frame time; moving
        // 0.05 units in 0.02 s gives 2.5, above the 0.5 walk threshold.
        speed = (transform.position - oldPosition) / Time.deltaTime;
        oldPosition = transform.position;

        if (speed.magnitude >= 0.5f)
        {
            animator.SetBool("walk", true);
        }
        else
        {
            animator.SetBool("walk", false);
        }

        if (!death)
        {
            if (player != null)
            {
                distance = Vector3.Distance(transform.position, player.transform.position);
                if (distance < visible)
                {
                    target = player.transform;
                    Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
                    angle = Quaternion.Angle(transform.rotation, targetRotation);
                    Debug.DrawRay(transform.position + Vector3.up* 0.5f, target.position - transform.position + Vector3.up * 0.5f, Color.red, 30f);
                    UnityEngine.Ray ray = new UnityEngine.Ray(transform.position + Vector3.up * 0.5f, target.position - transform.position + Vector3.up * 0.5f);
                    // The chase and attack branches run only when the ray hits some collider
                    // within visible range.
                    if (Physics.Raycast(ray, out hit, visible))
                    {
                        // Branches are checked in order: beyond 1.9 units the goblin chases, so
                        // the attack branch only runs at 1.9 units or closer.
                        if (distance > 1.9f && angle < angleVisible)
                        {
                            Rotate();
                            agent.SetDestination(target.position);
                            animator.SetBool("walk", true);
                        }
                        else
                        if (angle < angleVisible && distance <= 2f)
                        {
                            animator.SetBool("walk", false);
                            if (raund)
                            {
                                // GoblAtt clears raund at once, so no second attack starts during
                                // its three-second cycle.
                                StartCoroutine(GoblAtt());

                            }
                        }
                        else if (angle > angleVisible&& distance <= 5f)
                        {
                            Rotate();
                            agent.SetDestination(target.position);
                        }
                        else
                        {
                            animator.SetBool("walk", false);
                            animator.SetBool("attack01", false);
                        }
                    }

                }
                else
                {
                    // Out of sight, the goblin heads for startPoint; the waypoint picked a few
                    // lines below only becomes the target on the next frame.
                    target = startPoint;
                    distancePatrool = Vector3.Distance(transform.position, target.transform.position);
                    if (enemyPatrool != null && enemyPatrool.patroolPoint.Count > 1)
                    {
                        startPoint = enemyPatrool.patroolPoint[targetPoint];
                        // readyPatrool blocks a new Patrool step during its two-second wait, so one
                        // arrival advances the waypoint only once.
                        if (readyPatrool && distancePatrool < 1.8f)
                            StartCoroutine(Patrool());
                    }
                    Rotate();
                    agent.SetDestination(target.position);
                }

            }
            // Dead sets death before its first wait, so this check starts the coroutine only once.
            if (GetComponent<СharacteristicsHero>().GetHealth() <= 0)
            {
                StartCoroutine(Dead());
            }
        }
    }
    /// <summary>
    /// Turns toward the current velocity rather than the target, blending part of the way each
    /// frame at three times the frame time; for the name "Крутик" the direction is reversed.
    /// </summary>
    private void Rotate()
    {
        Vector3 dir = speed;

        if (name == "Крутик")
        {
            dir = -dir;
        }
        // Zeroing the vertical part keeps the rotation level, so the model only turns about the up
        // axis.
        dir.y = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 3);
    }
    private void Moove(Transform target, float angle)
    {
        var direction = transform.position - target.position;
        transform.localPosition -= direction.normalized * 3.5f * Time.deltaTime;
    }

    IEnumerator Patrool()
    {
        readyPatrool = false;
        // Both indices wrap with the modulo; with three waypoints, targetPoint 2 becomes 0.
        oldPoint = (oldPoint + 1) % enemyPatrool.patroolPoint.Count;
        targetPoint = (targetPoint + 1) % enemyPatrool.patroolPoint.Count;
        yield return new WaitForSeconds(2);
        readyPatrool = true;
    }
    IEnumerator OffCanvas()
    {
        yield return new WaitForSeconds(1);
        canvas.SetActive(false);
    }

    IEnumerator GoblAtt()
    {
        raund = false;
        // Damage is dealt at once when the animation starts; the first wait only times the
        // animation, and the next two seconds are cooldown.
        animator.SetBool("attack01", true);
        GetComponent<СharacteristicsHero>().Attack(player, null);
        yield return new WaitForSeconds(1);
        animator.SetBool("attack01", false);
        yield return new WaitForSeconds(2);
        raund = true;
    }
    IEnumerator Dead()
    {
        // Experience goes to the player immediately, before the two-second death animation wait.
        player.GetComponent<СharacteristicsHero>().SetExperience(gameObject.GetComponent<СharacteristicsHero>().experience);
        death = true;
        animator.SetBool("Dead", true);
        target = transform;
        animator.SetBool("walk", false);
        animator.SetBool("attack01", false);
        yield return new WaitForSeconds(2);
        time = DateTime.Now;     
        gameObject.GetComponent<DropList>().Drop();
        // The EndGame count drops by exactly one per goblin, since death keeps Dead from starting
        // twice.
        endGame.count--;
        Destroy(gameObject);
    }
    private void OnTriggerEnter(Collider other)
    {
        // Only the first trigger whose object is named "startPoint" sets the return point; later
        // ones are ignored.
        if (readyStartPoint && other.gameObject.name == "startPoint")
        {
            startPoint = other.gameObject.transform;
            readyStartPoint = false;
        }
    }

}
