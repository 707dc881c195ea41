/*
 * Holds combat and progression numbers for the player and for enemies, choosing behaviour by tag.
 * Attack rolls damage and a d20 attack, the target's Defense compares the attack with AC or
 * fortitude, and Hitting applies damage and skill effects through Damage and SetHealth. Experience
 * is checked every frame in Update, and LevelUpHero moves the next threshold. For the player,
 * progression is stored in PlayerPrefs every 5 seconds and on death, and the health and experience
 * UI is refreshed every frame. ChatLog writes to one message list and one set of panel texts owned
 * by the player object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum Weapon
{
    UNARMED = 0,
    RELAX = 8
}


public class СharacteristicsHero : MonoBehaviour
{
    private Timer timer;
    public int level = 1;
    /// <summary>
    /// Maximum health; _health below holds the current value.
    /// </summary>
    public int health;
    private Color colorSiderHealth;
    private int _health;
    public int addAttackEnemy;
    public int damage;
    public int minDamage;
    private int _damage;

    private Slider healSliderR;
    private Slider healSliderL;
    private Text healthTextR;
    private Text healthTextL;
    private bool hit;
    private int damageWeapon;

    public int experience;
    private int minExperience;
    /// <summary>
    /// minExperience to maxExperience is the current level's range, addExperience is the width of
    /// the next range, and surplusExperience is how much that width grows per level.
    /// </summary>
    private int maxExperience = 1000;
    private int addExperience = 1000;
    private int surplusExperience = 250;
    /// <summary>
    /// Applied to surplusExperience only on certain level-ups in LevelUpHero.
    /// </summary>
    private float multiplierExperience = 2.1f;
    public int strange;
    public int vitality;
    public int dextery;
    public int inteligence;
    public int wisdom;
    public int charism;
    private int _strange;
    private int _vitality;
    private int _dextery;
    private int _inteligence;
    private int _wisdom;
    private int _charism;
    private int AC;
    private int fortitude;
    private int reflex;
    private int will;
    private Skills skills;
    private HandItem weapon;
    public GameObject heroInterface;
    private Skills indefinitelySkill;
    private Skills toBattleSkill;
    private GameObject oldTargetEnemy;
    private Skills oldSkill;
    private bool nextHit;
    public GameObject panelChatR;
    public GameObject panelChatL;

    public Slider sliderExpR;
    public Slider sliderExpL;
    public Text levelTextR;
    public Text expTextR;
    public Text maxExpTextR;
    public Text levelTextL;
    public Text expTextL;
    public Text maxExpTextL;
    public Text addExpText;
    public Text surpExpText;
    private UnityChan.UnityChanControlScriptWithRgidBody1 controller;
    private List<GameObject> listPlayerEnemy = new List<GameObject>();
    private List<GameObject> listEnemyEnemy = new List<GameObject>();
    public List<string> chatLog = new List<string>();
    private Inventory inventory;
    public List<Text> panelChatLogR = new List<Text>();
    public List<Text> panelChatLogL = new List<Text>();
    public int def;
    /// <summary>
    /// Lets Update start at most one timed save every 5 seconds.
    /// </summary>
    private bool getSave = true;
    // One generator for every roll: instances made in the same tick would share their seed.
    private static System.Random random = new System.Random();
    /// <summary>
    /// Found only for the player, in Start.
    /// </summary>
    private ParticleSystem lvlUpParticle;
    public int count;
    /// <summary>
    /// Resets progression, both stored and in memory, to the same values as the field initialisers;
    /// characteristics and health are left unchanged.
    /// </summary>
    public void ReRoll()
    {
        PlayerPrefs.SetInt("level", 1);
        PlayerPrefs.SetInt("experience", 0);
        PlayerPrefs.SetInt("minExperience", 0);
        PlayerPrefs.SetInt("maxExperience", 1000);
        PlayerPrefs.SetInt("addExperience", 1000);
        PlayerPrefs.SetInt("surplusExperience", 250);
        level = 1;
        experience = 0; 
        minExperience = 0;
        maxExperience = 1000;
        addExperience = 1000;
        surplusExperience = 250;
    }
    /// <summary>
    /// Raising experience to the threshold makes Update call LevelUpHero on the next frame, for
    /// exactly one level because the threshold then rises.
    /// </summary>
    public void LvlUp()
    {
        experience = maxExperience;
    }
    public int GetStrange()
    {
        return strange;
    }
    /// <summary>
    /// Adds rather than replaces; Wizard.Dead passes the defeated enemy's experience here.
    /// </summary>
    public void SetExperience(int value)
    {
        experience += value;
    }
    public int GetDamage()
    {
        return damage;
    }
    /// <summary>
    /// Also adds, to damage, which is the top of the base damage roll.
    /// </summary>
    public void SetDamage(int value)
    {
        damage += value;
    }

    public int GetHealth()
    {
        return _health;
    }
    /// <summary>
    /// Integer division: with health 15 the limit is 7, so current health 7 gives true and 8 gives
    /// false.
    /// </summary>
    public bool GetHalfHealth()
    {
        if (_health <= health / 2)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// value is negative for damage. _health is capped at the maximum, health, but can fall below
    /// zero. Only the player refreshes the eye-screen text.
    /// </summary>
    public void SetHealth(int value)
    {
        _health += value;
        if (_health > health)
        {
            _health = health;
        }
        if (gameObject.tag == "Player")
        {
            healthTextR.text = healthTextL.text = _health.ToString();
        }
    }
    void Start()
    {
        panelChatR =GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().panelChatR;
        panelChatL =GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().panelChatL;
        count = panelChatR.transform.childCount;
        // Collects the Text of every panel row. After Reverse, index 0 is the last child, which
        // ChatLog fills with the newest message.
        for (int i = 0; i < count; i++)
        {
            panelChatLogR.Add(panelChatR.transform.GetChild(i).gameObject.GetComponent<Text>());
            panelChatLogL.Add(panelChatL.transform.GetChild(i).gameObject.GetComponent<Text>());
        }
        panelChatLogR.Reverse();
        panelChatLogL.Reverse();
        // Enemies then point at the player's lists, so every instance writes to the same texts.
        if (gameObject.tag!= "Player")
        {
            panelChatLogR = GameObject.FindGameObjectWithTag("Player").GetComponent<СharacteristicsHero>().panelChatLogR;
            panelChatLogL = GameObject.FindGameObjectWithTag("Player").GetComponent<СharacteristicsHero>().panelChatLogL;
        }
        if (gameObject.tag == "Player")
        {
            inventory = GameObject.FindWithTag("Player").GetComponent<Inventory>();
            // Maximum health is base plus vitality plus 6 per level above 1: health 20, vitality 3
            // and level 2 give 29. The level used is the field's value at this point, before the
            // saved level is read below.
            _health = health + vitality + (level - 1) * 6;
            health = health + vitality + (level - 1) * 6;
            lvlUpParticle = transform.Find("Fairydust_LvlUp").GetComponent<ParticleSystem>();
            if (PlayerPrefs.HasKey("level"))
            {
                level = PlayerPrefs.GetInt("level");
                experience = PlayerPrefs.GetInt("experience");
                minExperience = PlayerPrefs.GetInt("minExperience");
                maxExperience = PlayerPrefs.GetInt("maxExperience");
                addExperience = PlayerPrefs.GetInt("addExperience");
                surplusExperience = PlayerPrefs.GetInt("surplusExperience");
            }
            healSliderR = GameObject.Find("/VR_Camera/VRCamera/RCamera/CanvasR/Slider").GetComponent<Slider>();
            healSliderL = GameObject.Find("/VR_Camera/VRCamera/LCamera/CanvasL/Slider").GetComponent<Slider>();
            healthTextR = healSliderR.transform.Find("TextHealth").GetComponent<Text>();
            healthTextL = healSliderL.transform.Find("TextHealth").GetComponent<Text>();
            healthTextR.text = healthTextL.text = _health.ToString();
            healSliderR.maxValue = healSliderL.maxValue = _health;
            sliderExpR.minValue = sliderExpL.minValue = minExperience;
            sliderExpR.maxValue = sliderExpL.maxValue = maxExperience;
        }
        if (gameObject.tag == "Enemy")
        {
            // Enemies start at full base health, with no vitality or level bonus.
            _health = health;
        }
            controller = GetComponent<UnityChan.UnityChanControlScriptWithRgidBody1>();
        // Every instance's damage is set to 4 here, replacing the inspector value; SetDamage adds
        // to this.
        damage = 4;
        nextHit = false;
        timer = GameObject.Find("Timer").GetComponent<Timer>();
    }

    void Update()
    {
        // getSave stays false for 5 seconds after each save starts, so the player's progress is
        // written about every 5 seconds.
        if (getSave && gameObject.tag == "Player")
            StartCoroutine(SaveCharacteristics());
        // One level per frame, so a large gain is worked off over several frames.
        if (experience >= maxExperience)
        {
            LevelUpHero(level + 1);
        }
        if (gameObject.tag == "Player")
        {
            healSliderR.value = healSliderL.value = _health;
            sliderExpR.value = sliderExpL.value = experience;
            levelTextR.text = levelTextL.text = level.ToString();
            expTextR.text = expTextL.text = experience.ToString();
            maxExpTextR.text = maxExpTextL.text = maxExperience.ToString();
        }
        // Dead is set once, so the save, the ad and the scene load start only on the first frame.
        if (_health <= 0 && !GetComponent<Animator>().GetBool("Dead"))
        {
            GetComponent<Animator>().SetBool("Dead", true);
            if (tag == "Player")
            {
                StartCoroutine(SaveCharacteristics());
                // GetInt returns 0 for a missing key, so this is true exactly when the key exists.
                if (PlayerPrefs.HasKey("buyT") || PlayerPrefs.GetInt("buyT") != 0)
                {
                    // Only in that case is an ad loaded and scene 0 reloaded half a second later.
                    timer.LoadADS();
                    StartCoroutine(Death());
                }

            }
        }
    }
    /// <summary>
    /// Maps a characteristic to a bonus. Even values use (c - 10) / 2 and odd values (c - 11) / 2,
    /// and the result is made non-negative: 14 and 15 give 2, 10 and 11 give 0, and 7 gives 2.
    /// </summary>
    public int Modify(int charact)
    {
        if (charact % 2 == 0)
            return Math.Abs((charact - 10) / 2);
        else
            return Math.Abs((charact - 11) / 2);
    }
    /// <summary>
    /// Resolves one attack on enemy, which must carry СharacteristicsHero and Type components.
    /// typeSkill picks the player's inventory skill; any other value, including null, attacks
    /// without a skill.
    /// </summary>
    public void Attack(GameObject enemy, string typeSkill)
    {
        skills = null;
        if (tag == "Player")
        {
            // Only the player reads Inventory; weapon and skills are used further on only in
            // branches for the player tag.
            weapon = inventory.GetWeapon();
            indefinitelySkill = inventory.GetIndefinitelySkill();
            toBattleSkill = inventory.GetToBattleSkill();
            switch (typeSkill)
            {
                case "indefinitely":
                    {
                        if (indefinitelySkill != null)
                            skills = indefinitelySkill;
                        break;
                    }
                case "toBattle":
                    {
                        if (toBattleSkill != null)
                            skills = toBattleSkill;
                        break;
                    }
            }

        }

        // Next excludes its upper bound, so the +1 makes the roll inclusive: minDamage 1 and
        // damage 4 give 1 to 4. A minDamage above damage + 1 makes Next throw.
        damageWeapon = random.Next(minDamage, damage + 1);
        if (tag == "Player")
        {
            if (weapon != null)
                damageWeapon = random.Next(weapon.minDamage, weapon.maxDamage + 1);
            if (skills != null)
            {

                // The skill first multiplies the roll, then a nonzero addDamageMin replaces that
                // result with a fresh roll in the skill's own range.
                damageWeapon = damageWeapon * skills.damage;
                if (skills.addDamageMin != 0)
                    damageWeapon = random.Next(skills.addDamageMin, skills.addDamageMax + 1);
            }
        }
        // d20 roll, 1 to 20.
        int attack = random.Next(1, 21);
        if (tag == "Player")
        {
            if (weapon != null)
                attack += weapon.prof;
            if (skills != null)
                attack += skills.addAttack;
            attack += Modify(dextery);
        }
        if (tag == "Enemy")
        {
            attack += addAttackEnemy;
        }
        if (tag == "Player" && skills != null && skills.modyfy)
        {
            // The default 10 gives a Modify of 0 when charModyfy names no characteristic.
            int mod = 10;
            switch (skills.charModyfy)
            {
                case "strange":
                    mod = strange;
                    break;
                case "vitality":
                    mod = vitality;
                    break;
                case "dextery":
                    mod = dextery;
                    break;
                case "inteligence":
                    mod = inteligence;
                    break;
                case "wisdom":
                    mod = wisdom;
                    break;
                case "charism":
                    mod = charism;
                    break;
            }
            damageWeapon += Modify(mod);
        }
        if (tag != "Player")
        {
            // Enemies add their strength bonus: with strange 14 and a roll of 3 the damage is 5.
            damageWeapon += Modify(strange);
        }
        if (tag == "Player")
        {
            if (skills != null)
            {
                // The skill chooses the defence, AC or fortitude; any other name makes Defense
                // return a miss.
                hit = enemy.GetComponent<СharacteristicsHero>().Defense(skills.attack, attack);
            }
            else if (skills == null)
            {
                hit = enemy.GetComponent<СharacteristicsHero>().Defense("AC", attack);
            }
            // Defense has just set the target's def, so the log shows this roll next to the value
            // it was compared with.
            ChatLog("Атака по " + enemy.GetComponent<Type>().name + " " + enemy.GetComponent<СharacteristicsHero>().level + " ур : "+attack+"/"+ enemy.GetComponent<СharacteristicsHero>().def);
        }
        else
        {
            hit = enemy.GetComponent<СharacteristicsHero>().Defense("AC", attack);
            ChatLog(
                gameObject.GetComponent<Type>().name + " атакует вас: " + attack + "/" + enemy.GetComponent<СharacteristicsHero>().def);
        }
        Hitting(hit, skills, enemy);
    }
    /// <summary>
    /// Applies the result of one attack. Skill effects apply only to the player's attacks: a hit
    /// can splash a neighbour and can consume or arm a follow-up bonus, and a miss can still deal
    /// fixed damage.
    /// </summary>
    private void Hitting(bool hit, Skills skills, GameObject enemy)
    {
        if (hit)
        {
            //ПОПАДАНИЕ-----------------------------------------------------------------------------
            if (tag == "Player" && skills != null && skills.typeAttack == "doubleNext")
            {
                // The splash target is any object in both the attacker's and the target's
                // AOETrigger1 lists; the first that is not the main target takes addDamage. Both
                // objects need an AOETrigger1 child with AOEStack.
                List<GameObject> listTargetEnemy = new List<GameObject>();
                listPlayerEnemy = gameObject.transform.Find("AOETrigger1").GetComponent<AOEStack>().GetAOEList();
                listEnemyEnemy = enemy.transform.Find("AOETrigger1").GetComponent<AOEStack>().GetAOEList();
                if (listEnemyEnemy != null && listEnemyEnemy.Count > 0)
                {
                    foreach (var pE in listPlayerEnemy)
                    {
                        foreach (var eE in listEnemyEnemy)
                        {
                            if (pE.Equals(eE))
                            {
                                listTargetEnemy.Add(pE);
                                break;
                            }
                        }
                    }
                    foreach (var enemyT in listTargetEnemy)
                    {
                        if (!enemyT.Equals(enemy))
                        {
                            enemyT.GetComponent<СharacteristicsHero>().Damage(skills.addDamage);
                            ChatLog("Рассечение по " + enemyT.GetComponent<Type>().name + " " + enemyT.GetComponent<СharacteristicsHero>().level + " ур : " + skills.addDamage + " урона");
                            break;
                        }
                    }
                }
            }
                // A bonus armed by an earlier hit is consumed here, before the current skill can
                // arm a new one. It applies only if this hit lands on the same target, and it is
                // cleared either way.
                if (tag == "Player" && nextHit)
            {
                nextHit = false;
                if (oldTargetEnemy != null)
                {
                    if (enemy.Equals(oldTargetEnemy))
                    {
                        if (oldSkill.addDamage != 0)
                        {
                            damageWeapon += oldSkill.addDamage;
                        }
                    }
                }
                oldTargetEnemy = null;
                oldSkill = null;
            }
            // Arms the bonus for the next hit when the target is already at half health or less
            // before this hit's damage.
            if (tag == "Player" && skills != null && skills.halfHealth)
            {
                if (enemy.GetComponent<СharacteristicsHero>().GetHalfHealth() && skills.nextHit)
                {
                    nextHit = true;
                    oldTargetEnemy = enemy;
                    oldSkill = skills;
                }
            }
            enemy.GetComponent<СharacteristicsHero>().Damage(damageWeapon);
            if (tag == "Enemy")
            {
                ChatLog(gameObject.GetComponent<Type>().name + " наносит: " + damageWeapon + " урона");
            }
            if (tag == "Player")
            {
                ChatLog("Урон по " + enemy.GetComponent<Type>().name + " " + enemy.GetComponent<СharacteristicsHero>().level + " ур : " + damageWeapon + " урона");
            }
        }
        else
        {
            if (tag == "Player")
            {
                // A miss clears any armed bonus.
                nextHit = false;
                // This checks the target's maximum health field, not its current health.
                if (skills != null && skills.missDamage!=0 && enemy.GetComponent<СharacteristicsHero>().health>1)
                    {
                    ChatLog("Промах: " + skills.missDamage + " урона");
                    enemy.GetComponent<СharacteristicsHero>().Damage(skills.missDamage);
                }
            }
        }
    }
    /// <summary>
    /// Positive damage lowers current health through SetHealth; a negative value would heal.
    /// </summary>
    public void Damage(int damage)
    {
        SetHealth(-damage);
    }
    /// <summary>
    /// Compares an attack total with a defence of 10 plus the Modify of the better of two
    /// characteristics: dextery or inteligence for AC, strange or vitality for fortitude. Only a
    /// strictly higher attack hits: dextery 16 and inteligence 10 give AC 13, so 14 hits and 13
    /// misses. def keeps the value for the attacker's log; any other type name returns false and
    /// leaves def unchanged.
    /// </summary>
    public bool Defense(string type, int attack)
    {
        switch (type)
        {
            case "AC":
                {
                    if (dextery >= inteligence)
                    {
                        AC = 10 + Modify(dextery);
                    }
                    else
                    {
                        AC = 10 + Modify(inteligence);
                    }
                    if (attack > AC)
                    {
                        def = AC;
                        return true;
                    }
                    else if(attack <= AC)
                    {
                        def = AC;
                        return false;
                    }
                    break;
                }
            case "fortitude":
                {
                    if (strange >= vitality)
                    {
                        fortitude = 10 + Modify(strange);
                    }
                    else
                    {
                        fortitude = 10 + Modify(vitality);
                    }
                    if (attack > fortitude)
                    {
                        def = fortitude;
                        return true;
                    }
                    else if (attack <= fortitude)
                    {
                        def = fortitude;
                        return false;
                    }
                    break;
                }
        }
        return false;
    }

    /// <summary>
    /// Raises the level by one and moves the thresholds. From the start values, addExperience
    /// becomes 1250 and the range 1000 to 2250; the next level makes them 1500 and 2250 to 3750.
    /// </summary>
    private void LevelUpHero(int newLevel)
    {
        lvlUpParticle.Play();
        // Each level reached that ends in 1 (11, 21, ...) raises all six characteristics by one.
        if (newLevel % 10 == 1)
        {
            strange++;
            vitality++;
            dextery++;
            inteligence++;
            wisdom++;
            charism++;
        }
        // With integer division, (newLevel + 1) / 4 is a multiple of 4 for newLevel 15 to 18, 31
        // to 34 and so on. On each of those level-ups surplusExperience is multiplied by 2.1 and
        // truncated.
        if (level > 4 && (newLevel + 1) / 4 % 4 == 0)
        {
            surplusExperience = (int)(surplusExperience * multiplierExperience);
        }
        addExperience = addExperience + surplusExperience;
        minExperience = maxExperience;
        maxExperience = maxExperience + addExperience;
        sliderExpR.minValue = sliderExpL.minValue = minExperience;
        sliderExpR.maxValue = sliderExpL.maxValue = maxExperience;
        // The level rises only after the thresholds move, so the level > 4 test above checks the
        // level being left.
        level++;
    }


    /// <summary>
    /// The newest message goes to index 0 of the single log kept on the player; non-player
    /// instances fetch that list first. The panels then show the newest messages, one per row, with
    /// row 0 the newest.
    /// </summary>
    public void ChatLog(string message)
    {
        if (gameObject.tag != "Player")
            chatLog = GameObject.FindGameObjectWithTag("Player").GetComponent<СharacteristicsHero>().chatLog;
        chatLog.Insert(0, message);
        if (panelChatR.transform.childCount < chatLog.Count)
        {
            for (int i = 0; i < panelChatR.transform.childCount; i++)
            {
                panelChatLogR[i].text = chatLog[i];
            }
            for (int i = 0; i < panelChatR.transform.childCount; i++)
            {
                panelChatLogL[i].text = chatLog[i];
            }
        }
        else
        {
            for(int i = 0; i < chatLog.Count; i++)
            {
                panelChatLogR[i].text = chatLog[i];
                panelChatLogL[i].text = chatLog[i];
            }
        }
    }
    /// <summary>
    /// Writes the six progression keys at once, then keeps getSave false for 5 seconds.
    /// </summary>
    private IEnumerator SaveCharacteristics()
    {
        getSave = false;
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("experience", experience);
        PlayerPrefs.SetInt("minExperience", minExperience);
        PlayerPrefs.SetInt("maxExperience", maxExperience);
        PlayerPrefs.SetInt("addExperience", addExperience);
        PlayerPrefs.SetInt("surplusExperience", surplusExperience);
        yield return new WaitForSeconds(5);
        getSave = true;
    }
    /// <summary>
    /// Half a second after death the first scene in the build is loaded.
    /// </summary>
    private IEnumerator Death()
    {
        yield return new WaitForSeconds(0.5f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }
}
