/*
 * Drives a ranged enemy that keeps a set distance from the player, attacks through the
 * СharacteristicsHero on the same object, and patrols when the player is far. Start caches
 * components and UI. Update mirrors health to the overhead text and slider, then either runs
 * Mooving and its attack coroutine or walks the patrol route. MaxDistance refreshes coordM every
 * frame as the retreat point. Mooving and WizardAttack share raund and readyMoove, which allow one
 * attack at a time and pause move orders while it plays. At zero health Dead rewards the player,
 * drops loot, lowers the EndGame counter and destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using UnityEngine.UI;

public class Wizard : MonoBehaviour
{
    private Animator animator;
    public NavMeshAgent agent;
    public GameObject player;
    public Transform target;
    public int damage;
    RaycastHit hit;

    private Vector3 startPosition;
    private DateTime time;
    private Respawn respawn;
    private Rigidbody rb;

    private TextMesh healthText;

    public EndGame endGame;

    private EnemyPatrool enemyPatrool;

    private GameObject canvas;
    private float angle;
    private float distance;
    private float distancePatrool;
    public Transform startPoint;
    private int targetPoint;
    private int oldPoint;
    private Vector3 speed;
    private Vector3 oldPosition;
    private bool death;
    private bool readyPatrool;
    private bool readyMoove;

    public GameObject targetParticleAttack;
    public float maxDistance;
    public Vector3 coordM;
    public UnityEngine.Object EnemyPrefab;


    private СharacteristicsHero charHero;

    private Slider sliderHealth;
    private Color sliderColor;
    /// <summary>
    /// Distance below which the wizard fights instead of patrolling; the default 20 matches the
    /// outer edge of Mooving's approach band.
    /// </summary>
    public float visible = 20;
    public float angleVisible = 360;
    public float distanceAttack = 10;
    public bool raund = true;
    private bool readyAtt = true;
    /// <summary>
    /// MaxDistance writes indexes 0 to 35 of both arrays directly, so each must keep at least 36
    /// entries even if resized in the inspector.
    /// </summary>
    public Vector3[] coordinateHit = new Vector3[36];
    public float[] distanceToHit = new float[36];
    public float Distance = 10;
    public float Angle = 360;
    public int count = 36;
    private int health;
    public string name = "Маг";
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
    /// <summary>
    /// Fills every reference Update uses, and calls MaxDistance once so that coordM holds a point
    /// before the first frame.
    /// </summary>
    void Start()
    {
        animator = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.FindWithTag("Player");
        target = player.transform;
        damage = 2;
        startPosition = gameObject.transform.localPosition;
        oldPosition = transform.position;
        rb = GetComponent<Rigidbody>();
        readyMoove = true;
        animator.SetBool("move_forward", false);
        animator.SetBool("attack_short_001", false);
        healthText = transform.Find("Canvas/UI/Health").GetComponent<TextMesh>();
        sliderHealth = transform.Find("Canvas/UI/Slider").GetComponent<Slider>();

        charHero = gameObject.GetComponent<СharacteristicsHero>();
        // The slider range is the maximum health field, and Update moves its value between 0 and
        // that maximum.
        sliderHealth.maxValue = charHero.health;
        health = charHero.health;
        sliderColor = sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color;
        canvas = GameObject.Find("Canvas/UI");
        endGame = GameObject.Find("OptionObject").GetComponent<EndGame>();
        enemyPatrool = GetComponent<EnemyPatrool>();
        oldPoint = -1;
        targetPoint = 0;
        readyPatrool = true;
        agent.updateRotation = false;
        targetParticleAttack = player.transform.Find("TargetPartcleAttack").gameObject;
        MaxDistance();
    }
    void Update()
    {
        // Faces the player every frame; in the patrol branch Rotate later turns it toward the
        // direction of travel instead.
        transform.LookAt(player.transform);

        // The value shown comes from СharacteristicsHero on every frame, which SetHealth changes.
        health = charHero.GetHealth();
        if (health <= 0)
        {
            health = 0;
        }
        healthText.text = health.ToString();

        sliderHealth.value = health;
        // Colour bands by share of the maximum: with maxValue 100, health 60 is green, 30 is
        // yellow and 15 or less is red.
        if (health > sliderHealth.maxValue / 2)
        {
            sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color = new Color(0, 255, 0);

        }
        if (health <= sliderHealth.maxValue / 2 && health > sliderHealth.maxValue / 100 * 15)
        {
            sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color = new Color(255, 255, 0);
        }
        if (health <= sliderHealth.maxValue / 100 * 15)
        {
            sliderHealth.transform.Find("Fill Area/Fill").GetComponent<Image>().color = new Color(255, 0, 0);
        }
        // Speed comes from the change in position rather than from the agent, so any displacement
        // counts; 0.5 units per second switches the walk animation on.
        speed = (transform.position - oldPosition) / Time.deltaTime;
        oldPosition = transform.position;
        if (speed.magnitude >= 0.5f)
        {
            animator.SetBool("move_forward", true);

        }
        else
        {
            animator.SetBool("move_forward", false);
        }
        MaxDistance();
        if (!death)
        {
            if (player != null)
            {
                distance = Vector3.Distance(transform.position, player.transform.position);
                if (distance < visible)
                {
                    Mooving();
                    animator.SetBool("idle_combat", true);
                    animator.SetBool("idle_normal", false);
                }
                else
                {
                    animator.SetBool("idle_combat", false);
                    animator.SetBool("idle_normal", true);
                    target = startPoint;
                    distancePatrool = Vector3.Distance(transform.position, target.transform.position);

                    // Patrol needs at least two points. The point advances when the enemy is
                    // within 1.8 of it. readyPatrool blocks a second advance during the 2 second
                    // wait.
                    if (enemyPatrool != null && enemyPatrool.patroolPoint.Count > 1)
                    {
                        startPoint = enemyPatrool.patroolPoint[targetPoint];
                        if (readyPatrool && distancePatrool < 1.8f)
                            StartCoroutine(Patrool());
                    }
                    Rotate();
                    agent.SetDestination(target.position);
                }
            }
            // Dead runs synchronously up to its first wait, so death is set before the next frame
            // and this branch starts it only once.
            if (GetComponent<СharacteristicsHero>().GetHealth() <= 0)
            {

                StartCoroutine(Dead());
            }

        }
    }

    /// <summary>
    /// readyMoove is false while an attack is playing, so no new move order is given then. At a
    /// distance of 20 or more this method gives no move order, even if visible is raised.
    /// </summary>
    private void Mooving()
    {
        if (readyMoove)
        {
            if (distance <= 20 && distance > 10.5f)
            {
                // Beyond 10.5 the wizard walks toward the player.
                Moove(player.transform.position);
            }
            else if (distance <= 10.5f && distance >= 9.5f)
            {
                // Between 9.5 and 10.5 its own position becomes the destination, which holds it in
                // place at firing range.
                Moove(transform.position);
                animator.SetBool("move_forward", false);
            }
            else if (distance < 9.5f)
            {
                // Closer than 9.5 it retreats to coordM; with the player 5 units straight ahead
                // along +z, that is the sample 20 units behind along -z, 25 from the player.
                Moove(coordM);
            }
        }
        // WizardAttack clears raund at once, so only one attack runs at a time. The next attack can
        // start 3 seconds after the previous one began.
        if (distance <= 10.5f && raund)
        {
            StartCoroutine(WizardAttack());
        }
    }
    /// <summary>
    /// Samples 36 points, 10 degrees apart, on a circle of radius 20 around the wizard. It measures
    /// each point's distance to the player and keeps the farthest point in coordM and its distance
    /// in maxDistance.
    /// </summary>
    private void MaxDistance()
    {
        // Starting from the current position keeps the wizard's own height in y for every sample.
        Vector3 coordinate = transform.position;
        float fullCircle = 360 * Mathf.Deg2Rad;
        // i runs from 1 to 36, so index 0 lies at 10 degrees and index 35 at 360, straight along
        // +z.
        for (int i = 1; i <= 36; i++)
        {
            float coorZ = transform.position.z + Mathf.Cos((fullCircle / 36) * i) * 20;
            float coorX = transform.position.x + Mathf.Sin((fullCircle / 36) * i) * 20;
            coordinate.x = coorX;
            coordinate.z = coorZ;
            coordinateHit[i - 1] = coordinate;
        }
        for (int i = 0; i < 36; i++)
        {
            distanceToHit[i] = Vector3.Distance(coordinateHit[i], player.transform.position);
        }

        maxDistance = distanceToHit[0];
        int farthest = 0;
        for (int i = 1; i < 36; i++)
        {
            // The strict comparison keeps the lowest index on ties.
            if (maxDistance < distanceToHit[i])
            {
                maxDistance = distanceToHit[i];
                farthest = i;
            }
        }
        coordM = coordinateHit[farthest];

    }

    /// <summary>
    /// Turns the wizard toward its travel direction on the horizontal plane; for an object named
    /// BeastFBX the direction is reversed.
    /// </summary>
    private void Rotate()
    {
        Vector3 dir = speed;
        if (gameObject.name == "BeastFBX")
        {
            dir = -dir;
        }
        dir.y = 0;
        // Slerp clamps its factor to 1, so at 100 frames per second or fewer the turn completes in
        // a single frame; at 60 fps the factor is about 1.67.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), 100f * Time.deltaTime);
    }
    /// <summary>
    /// Sets the agent's destination and forces the walk animation; Update may clear the animation
    /// on the next frame from the measured speed.
    /// </summary>
    private void Moove(Vector3 target)
    {
        transform.LookAt(player.transform);
        agent.SetDestination(target);
        animator.SetBool("move_forward", true);
    }
    /// <summary>
    /// Advances both indices modulo the point count: with three points targetPoint goes 0, 1, 2, 0,
    /// while oldPoint starts at -1 and trails through 0, 1, 2. Update reads the new target on the
    /// next frame. Holding readyPatrool false for 2 seconds makes one arrival advance only once.
    /// </summary>
    private IEnumerator Patrool()
    {

        readyPatrool = false;

        oldPoint = (oldPoint + 1) % enemyPatrool.patroolPoint.Count;
        targetPoint = (targetPoint + 1) % enemyPatrool.patroolPoint.Count;

        yield return new WaitForSeconds(2);
        readyPatrool = true;
    }
    private IEnumerator OffCanvas()
    {
        yield return new WaitForSeconds(1);
        canvas.SetActive(false);
    }

    /// <summary>
    /// One 3 second attack cycle: stop, aim and hit once; after 1 second movement is allowed again,
    /// and after 2 more seconds the next attack may start.
    /// </summary>
    private IEnumerator WizardAttack()
    {
        raund = false;
        readyMoove = false;
        transform.LookAt(player.transform);
        agent.SetDestination(transform.position);
        // The particle object must be a direct child here. It is moved to the player's anchor for
        // the effect and returned before raund is set again, so the next Find succeeds.
        Transform partAtt = transform.Find("particle_attack_short_01");
        partAtt.SetParent(targetParticleAttack.transform);
        partAtt.position = targetParticleAttack.transform.position + new Vector3(0, 1, 0);
        animator.SetBool("attack_short_001", true);
        // A null skill type sends Attack down the enemy path: a d20 roll plus addAttackEnemy
        // against the player's AC.
        GetComponent<СharacteristicsHero>().Attack(player,null);
        yield return new WaitForSeconds(1);
        animator.SetBool("attack_short_001", false);
        readyMoove = true;
        agent.SetDestination(player.transform.position);
        yield return new WaitForSeconds(2);
        partAtt.parent = transform;
        partAtt.position = transform.position + new Vector3(0, 1, 0);
        raund = true;
    }
    private IEnumerator Dead()
    {
        // SetExperience adds to the player's total, so the wizard's own experience value is the
        // reward.
        player.GetComponent<СharacteristicsHero>().SetExperience(gameObject.GetComponent<СharacteristicsHero>().experience);
        death = true;
        animator.SetBool("dead", true);
        target = transform;
        animator.SetBool("move_forward", false);
        animator.SetBool("attack_short_001", false);
        yield return new WaitForSeconds(3);
        // Requires a DropList component on the object.
        gameObject.GetComponent<DropList>().Drop();
        // The EndGame counter drops once per wizard death, after the 3 second animation wait.
        endGame.count--;
        Destroy(gameObject);
    }

}
