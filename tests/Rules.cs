// The rules and branches the jobs rest on, through the objects the example builds: combat and
// levels, skills, loot, bindings, the inventory save, the motor's angles, the wizard's retreat
// point and the first-person key states.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base for tests that act on the Level scene. Its helpers reach the player and the first
/// corridor's enemies by scene path, so Room must match the hierarchy that the level builds.
/// </summary>
public abstract class LevelRules : Play
{
    protected const string Room = "Level_1/corridor_0/";

    protected static СharacteristicsHero Hero()
    {
        return Get<СharacteristicsHero>("Player");
    }

    protected static СharacteristicsHero Enemy(string name)
    {
        return Get<СharacteristicsHero>(Room + name);
    }

    // The scene's sword in the player's hand as typeWeapon (none for null), sure to hit, dealing
    // exactly damage.
    protected static void Wield(string typeWeapon, int damage = 3)
    {
        HandItem sword = Get<HandItem>(Room + "Sword");
        sword.typeWeapon = typeWeapon;
        sword.prof = 100;
        sword.minDamage = sword.maxDamage = damage;
        // A null typeWeapon passes null to SetWeapon, which leaves the player unarmed for the
        // no-weapon rows.
        Get<Inventory>("Player").SetWeapon(typeWeapon == null ? null : sword);
    }

    // The player's attack with that slot's skill; the health the enemy lost.
    protected static int Hit(СharacteristicsHero enemy, string typeSkill = "indefinitely")
    {
        // The result is read from GetHealth before and after Attack, so damage the attack does to
        // any other enemy is not counted here.
        int before = enemy.GetHealth();
        Hero().Attack(enemy.gameObject, typeSkill);
        return before - enemy.GetHealth();
    }
}

public class HeroRules : LevelRules
{
    /// <summary>
    /// The rows fix the rounding. Distance 5 (15) gives 2 and distance 3 (7) also gives 2, and a
    /// stat below 10 still gives a positive modifier (8 gives 1).
    /// </summary>
    [Theory]
    [InlineData(14, 2)]
    [InlineData(15, 2)]
    [InlineData(8, 1)]
    [InlineData(7, 2)]
    public void Modify_HalfTheDistanceFromTen(int charact, int modifier)
    {
        StartLevel();
        Assert.Equal(modifier, Hero().Modify(charact));
    }

    /// <summary>
    /// Each row raises one stat above the rest, and the defense equals 10 plus that stat's
    /// modifier: dextery 14 gives 12, inteligence 16 gives 13, strange 16 gives 13 and vitality 18
    /// gives 14. An attack equal to the defense misses, one above it hits, and def records the
    /// defense either way.
    /// </summary>
    [Theory]
    [InlineData("AC", 10, 10, 14, 10, 12)]
    [InlineData("AC", 10, 10, 10, 16, 13)]
    [InlineData("fortitude", 16, 10, 10, 10, 13)]
    [InlineData("fortitude", 10, 18, 10, 10, 14)]
    public void Defense_HitsOnlyAboveTheHigherStat(string type, int strange, int vitality, int dextery, int inteligence, int value)
    {
        StartLevel();
        СharacteristicsHero goblin = Enemy("Goblin");
        goblin.strange = strange;
        goblin.vitality = vitality;
        goblin.dextery = dextery;
        goblin.inteligence = inteligence;
        Assert.False(goblin.Defense(type, value));
        Assert.Equal(value, goblin.def);
        // def is cleared so that the second assert shows Defense writes it again rather than the
        // first value surviving.
        goblin.def = 0;
        Assert.True(goblin.Defense(type, value + 1));
        Assert.Equal(value, goblin.def);
    }

    [Fact]
    public void Defense_UnknownTypeMissesAndKeepsDef()
    {
        StartLevel();
        СharacteristicsHero goblin = Enemy("Goblin");
        goblin.def = 7;
        // The attack value of 100 shows that the miss comes from the type, not the number.
        Assert.False(goblin.Defense("reflex", 100));
        Assert.Equal(7, goblin.def);
    }

    // Sword 3: "Верный удар" x2 in the indefinitely slot, "Пробуждение чувства боли" x2 with its own
    // 5..5 in the toBattle slot; charModyfy adds that stat's modifier (wisdom 20: 5), an unknown one 0.
    [Theory]
    [InlineData("indefinitely", null, 6)]
    [InlineData("toBattle", null, 5)]
    [InlineData("indefinitely", "wisdom", 11)]
    [InlineData("toBattle", "luck", 5)]
    public void Attack_DamageFromTheSlotsSkill(string typeSkill, string charModyfy, int damage)
    {
        StartLevel();
        Wield("sword");
        Skills multiplier = Get<Skills>(Room + "SkillTrue");
        Skills range = Get<Skills>(Room + "SkillPain");
        // A 5..5 range fixes the toBattle skill's extra damage, so every row is exact.
        range.addDamageMin = range.addDamageMax = 5;
        foreach (Skills skill in new[] { multiplier, range })
        {
            skill.damage = 2;
            // modyfy is on only when a stat is named. In the wisdom row the indefinitely slot
            // gives 3 x 2 + 5 = 11.
            skill.modyfy = charModyfy != null;
            skill.charModyfy = charModyfy;
        }
        Inventory inventory = Get<Inventory>("Player");
        inventory.SetIndefinitelySkill(multiplier);
        inventory.SetToBattleSkill(range);
        Hero().wisdom = 20;
        Assert.Equal(damage, Hit(Enemy("Goblin"), typeSkill));
    }

    // Armed on a hit of an enemy at half health, used up by the next hit whatever its target, added
    // only when that is the same enemy.
    [Fact]
    public void Hitting_HalfHealthBonusGoesToTheNextHitOnTheSameEnemy()
    {
        StartLevel();
        Wield("sword", 1);
        Skills pain = Get<Skills>(Room + "SkillPain");
        pain.damage = 1;
        pain.addDamageMin = 0;
        pain.halfHealth = pain.nextHit = true;
        pain.addDamage = 4;
        Get<Inventory>("Player").SetIndefinitelySkill(pain);
        СharacteristicsHero goblin = Enemy("Goblin");
        goblin.health = 100;
        // Expected 1, 5, 1, 1. The second goblin hit carries the 4 bonus. A bonus armed again by
        // that hit is spent on the wizard, so the last goblin hit gets none.
        int[] taken = { Hit(goblin), Hit(goblin), Hit(Enemy("Wizard")), Hit(goblin) };
        Assert.Equal(new[] { 1, 5, 1, 1 }, taken);
    }

    [Fact]
    public void Hitting_CleaveDamagesANeighbourOfBoth()
    {
        StartLevel();
        // The 0.1 s wait lets Goblin(Clone) exist before it is placed. The two goblins stand 1
        // apart in front of the player.
        Run("wait 0.1", "place " + Room + "Goblin 0 0 3", "place " + Room + "Goblin(Clone) 1 0 3", "wait 0.02");
        Wield("sword", 2);
        Skills cleave = Get<Skills>(Room + "SkillCleave");
        cleave.damage = 1;
        cleave.addDamage = 5;
        Get<Inventory>("Player").SetToBattleSkill(cleave);
        СharacteristicsHero other = Enemy("Goblin(Clone)");
        int before = other.GetHealth();
        // The target takes only the sword's 2, the neighbour takes the skill's addDamage 5, and
        // the chat log's second line records the cleave on it.
        Assert.Equal(2, Hit(Enemy("Goblin"), "toBattle"));
        Assert.Equal(5, before - other.GetHealth());
        Assert.Equal("Рассечение по Гоблин 1 ур : 5 урона", Hero().chatLog[1]);
    }

    // Unarmed against dextery 100 (AC 55) every attack misses; the log shows the AC it met.
    [Theory]
    [InlineData(20, 3)]
    [InlineData(1, 0)]
    public void Hitting_MissDamageOnlyWhenMaxHealthAboveOne(int maxHealth, int taken)
    {
        StartLevel();
        Skills skill = Get<Skills>(Room + "SkillTrue");
        skill.missDamage = 3;
        Get<Inventory>("Player").SetIndefinitelySkill(skill);
        СharacteristicsHero goblin = Enemy("Goblin");
        goblin.dextery = 100;
        goblin.health = maxHealth;
        // AC 55 is 10 plus the modifier 45 of dextery 100.
        Assert.Equal(taken, Hit(goblin));
        Assert.Contains(Hero().chatLog, line => line.StartsWith("Атака по Гоблин 1 ур : ") && line.EndsWith("/55"));
    }

    [Fact]
    public void LevelUp_ThresholdsGrowAndStatsRiseAt11And21()
    {
        StartLevel();
        СharacteristicsHero hero = Hero();
        // Experience is added, not set. 999 keeps level 1, the next 1 reaches the 1000 threshold,
        // and each pass then adds exactly the gap to the shown maximum, so each frame raises one
        // level.
        hero.SetExperience(999);
        // A frame is run before level and the maximum text are read.
        Host.Frame();
        Assert.Equal(1, hero.level);
        var max = new Dictionary<int, int>();
        var strange = new Dictionary<int, int>();
        hero.SetExperience(1);
        do
        {
            Host.Frame();
            max[hero.level] = int.Parse(hero.maxExpTextR.text);
            strange[hero.level] = hero.strange;
            hero.SetExperience(max[hero.level] - hero.experience);
        }
        while (hero.level < 21);
        // Level 21's bar starts at the threshold that ended level 20.
        Assert.Equal(max[20], hero.sliderExpR.minValue);
        // The thresholds keep growing, with a larger step from 14 to 15 (4775) than from 2 to 3
        // (1500).
        Assert.Equal(new[] { 2250, 3750, 36750, 41525 }, new[] { max[2], max[3], max[14], max[15] });
        // strange rises by one on reaching level 11 and again on reaching level 21.
        Assert.Equal(new[] { 14, 15, 15, 16 }, new[] { strange[10], strange[11], strange[20], strange[21] });
    }
}

public class SkillRules : LevelRules
{
    /// <summary>
    /// Traced rows: a great sword keeps damage 1 and sets a miss damage of 2; a sword at level 21
    /// gives damage 2 and a miss damage of 1; unarmed keeps the preset 7.
    /// </summary>
    [Theory]
    [InlineData("greatSword", 1, 1, 2)]
    [InlineData("sword", 21, 2, 1)]
    [InlineData(null, 1, 1, 7)]
    public void TrueStrike_MissDamageFromTheWeapon(string typeWeapon, int level, int damage, int missDamage)
    {
        StartLevel();
        Skills skill = Get<Skills>(Room + "SkillTrue");
        skill.missDamage = 7;
        Wield(typeWeapon);
        Hero().level = level;
        skill.ReapingStrike();
        Assert.Equal((damage, missDamage), (skill.damage, skill.missDamage));
    }

    // The prefab's range is 1..4 and strange 14 gives 2 a call; a failed check resets the skill.
    [Theory]
    [InlineData(null, 2, 5, 8)]
    [InlineData("dagger", 1, 3, 6)]
    [InlineData("sword", 1, 0, 0)]
    public void Pain_MonkWeaponsOrNone(string typeWeapon, int calls, int min, int max)
    {
        StartLevel();
        Skills skill = Get<Skills>(Room + "SkillPain");
        skill.attack = "fortitude";
        skill.addAttack = 3;
        skill.modyfy = true;
        Wield(typeWeapon);
        for (int i = 0; i < calls; i++)
        {
            skill.ReapingStrike();
        }
        // max 0 marks the sword row, whose check fails. Unarmed, two calls give 1 + 2 + 2 = 5 up
        // to 4 + 2 + 2 = 8, and one dagger call gives 3..6.
        bool valid = max != 0;
        Assert.Equal((min, max), (skill.addDamageMin, skill.addDamageMax));
        Assert.Equal(valid, skill.halfHealth && skill.nextHit && skill.addDamage == 2);
        Assert.Equal((valid ? "fortitude" : "AC", valid ? 3 : 0, valid), (skill.attack, skill.addAttack, skill.modyfy));
    }

    /// <summary>
    /// strange 18 has modifier 4, which is the cleave row's addDamage. Precise at level 21 gets
    /// damage 2 and addAttack 2.
    /// </summary>
    [Theory]
    [InlineData("SkillPrecise", 21, 2, 2, 0)]
    [InlineData("SkillCleave", 1, 1, 0, 4)]
    public void PreciseAndCleave(string item, int level, int damage, int addAttack, int addDamage)
    {
        StartLevel();
        Hero().level = level;
        Hero().strange = 18;
        Skills skill = Get<Skills>(Room + item);
        skill.ReapingStrike();
        Assert.Equal((damage, addAttack, addDamage), (skill.damage, skill.addAttack, skill.addDamage));
    }

    /// <summary>
    /// These are the same rows as TrueStrike_MissDamageFromTheWeapon, but the values come from the
    /// component's own setup on its first frame, and the addAttack of 5 comes back as 0.
    /// </summary>
    [Theory]
    [InlineData("greatSword", 1, 1, 2)]
    [InlineData("sword", 21, 2, 1)]
    [InlineData(null, 1, 1, 7)]
    public void ReapingStrikeComponent_SetsItselfUpOnStart(string typeWeapon, int level, int damage, int missDamage)
    {
        StartLevel();
        Wield(typeWeapon);
        Hero().level = level;
        // The fields are set on the loaded prefab before Instantiate, so the instance starts with
        // them, and Host.Frame then runs its start.
        GameObject prefab = Resources.Load<GameObject>("Items/SkillReaping");
        prefab.GetComponent<ReapingStrike>().missDamage = 7;
        prefab.GetComponent<ReapingStrike>().addAttack = 5;
        ReapingStrike skill = Object.Instantiate(prefab).GetComponent<ReapingStrike>();
        Host.Frame();
        Assert.Equal((damage, missDamage, 0), (skill.damage, skill.missDamage, skill.addAttack));
    }
}

public class DropRules : LevelRules
{
    [Fact]
    public void Drop_PlacesItemsByTheirNumber()
    {
        StartLevel();
        GameObject goblin = Host.Find(Room + "Goblin");
        Transform room = goblin.transform.parent;
        DropList drop = goblin.GetComponent<DropList>();
        DropList.DropGroup food = drop.dropList0[0];
        // The list is rebuilt as food, group 1's first item, and food again. Each item is forced
        // to Untagged, so the tag assert shows that Drop sets Item itself.
        drop.dropList0 = new[] { food, new DropList.DropGroup { dropList = new[] { drop.dropList0[1].dropList[0] } }, food };
        foreach (DropList.DropGroup group in drop.dropList0)
        {
            group.dropList[0].tag = "Untagged";
        }
        // The room's children are recorded before the drop so the new ones can be told apart, in
        // the order they were added.
        var before = new List<Transform>();
        for (int i = 0; i < room.childCount; i++)
        {
            before.Add(room.GetChild(i));
        }
        Vector3 at = goblin.transform.position;
        drop.Drop();
        var added = new List<Transform>();
        for (int i = 0; i < room.childCount; i++)
        {
            if (!before.Contains(room.GetChild(i)))
            {
                added.Add(room.GetChild(i));
            }
        }
        Assert.Equal(new[] { "Food", "Sword", "Food" }, added.Select(t => t.name));
        Assert.All(added, t => Assert.Equal("Item", t.gameObject.tag));
        // The first drop sits 0.5 straight up, the second is also 0.5 along x, and the third is
        // off along both x and z. All three keep the same 0.5 height.
        Vector3[] offsets = { new Vector3(0, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5710f, 0.5f, -0.4882f) };
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Vector3.Distance(at + offsets[i], added[i].position) < 0.001f, "drop " + (i + 1) + " at " + added[i].position);
        }
    }

    // Food (group 0) at chance 0 never comes; group 1's items, all at 100, always one.
    [Fact]
    public void GetItem_KeepsAnEntryByItsChanceDrop()
    {
        StartLevel();
        DropList drop = Get<DropList>(Room + "Goblin");
        drop.dropList0[0].dropList[0].GetComponent<Type>().chanceDrop = 0;
        // 500 draws make a stray pick unlikely to pass unseen. Each draw must be exactly one item
        // taken from group 1.
        for (int i = 0; i < 500; i++)
        {
            List<GameObject> items = drop.getItem();
            Assert.Single(items);
            Assert.Contains(items[0], drop.dropList0[1].dropList);
        }
    }
}

public class InputRules : Play
{
    [Fact]
    public void Bindings_SaveThenLoadGiveTheSameLists()
    {
        OverrideInput input = Get<OverrideInput>("Menu");
        input.KeyMenuA[0] = "joystick button 5";
        input.SaveSettingsKey();
        Assert.Equal(16, PlayerPrefs.GetInt("listLenghtSettingsKey"));
        // Entries are joined by <>, and entries holding a single space sit among the bindings.
        Assert.Equal("Axis2<> <>Axis1<> <>Axis5<> <>joystick button 5<> <>joystick button 1<> <>joystick button 2<> <>"
            + "joystick button 2<>joystick button 2<>joystick button 0<> <>", PlayerPrefs.GetString("SettingsKey"));
        List<List<string>> saved = input.ListKeyA.Select(list => list.ToList()).ToList();
        // Axis7 is appended to every list, so the equality after LoadSettingsKey shows that
        // loading replaces the lists instead of adding to them.
        foreach (List<string> list in input.ListKeyA)
        {
            list.Add("Axis7");
        }
        input.LoadSettingsKey();
        Assert.Equal(saved, input.ListKeyA);
    }

    // Saved while the remapped binding is empty, then loaded by the next start of the menu.
    [Fact]
    public void Bindings_EmptyListKeepsItsPair()
    {
        // The remap is left waiting, so KeyMenu's list is empty when saved. The reload then shows
        // that the next row, KeyUse, still reads its own button.
        Run("call Menu Menu ChangeInput Keys/KeyMenu/ValueKey", "wait 0.1");
        Host.LoadScene(0);
        Host.Frame();
        Assert.Equal("joystick button 0", Get<Text>("Keys/KeyUse/ValueKey").text);
    }

    // A button held past the 0.35 s capture window is bound on its release.
    [Fact]
    public void Remap_HeldButton()
    {
        Run("call Menu Menu ChangeInput Keys/KeyMenu/ValueKey", "hold joystick button 5", "wait 0.5", "release joystick button 5", "wait 0.5");
        Assert.Equal("joystick button 5", Get<Text>("Keys/KeyMenu/ValueKey").text);
    }

    // The flags of a 0.35 s read window, frame by frame, for that many seconds.
    static HashSet<OverrideInput.ButtonName> Seen(OverrideInput input, float seconds)
    {
        var seen = new HashSet<OverrideInput.ButtonName>();
        // The frame count is the seconds divided by the frame time, rounded, so a gap of 0 runs no
        // frames.
        for (int frame = 0; frame < System.Math.Round(seconds / Time.deltaTime); frame++)
        {
            Host.Frame();
            seen.UnionWith(new[] { OverrideInput.ButtonName.KeyAttackSpell, OverrideInput.ButtonName.KeyAttackUlta }.Where(input.GetButtonUp));
        }
        return seen;
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(0.5f, false)]
    public void DoublePress_InOneWindowIsUlta(float gap, bool ulta)
    {
        StartLevel();
        OverrideInput input = Get<OverrideInput>("Timer");
        Run("press joystick button 2");
        int frames = 0;
        // Pressing and waiting for KeyAttackSpell closes any window that is already open, or gives
        // up after 30 frames.
        while (!input.GetButtonUp(OverrideInput.ButtonName.KeyAttackSpell) && frames++ < 30)
        {
            Host.Frame();
        }
        // A read window has just closed; the next opens with the first press.
        Run("press joystick button 2");
        // With gap 0 both presses fall in one window and give ulta only. With gap 0.5 they land in
        // separate windows and give spell only.
        HashSet<OverrideInput.ButtonName> seen = Seen(input, gap);
        Run("press joystick button 2");
        seen.UnionWith(Seen(input, 0.5f));
        Assert.Equal(ulta, seen.Contains(OverrideInput.ButtonName.KeyAttackUlta));
        Assert.Equal(!ulta, seen.Contains(OverrideInput.ButtonName.KeyAttackSpell));
    }

    [Fact]
    public void PlayerControls_KeyStates()
    {
        // A hold reads as press on its first frame and hold on the next, and release after letting
        // go. SpeedOn held alone leaves forward inactive and the player not moving.
        Host.LoadScene(3);
        Host.Frame();
        Run("hold Forward");
        Assert.True(PlayerControls.IsPress(PlayerControls.Key.forward));
        Host.Frame();
        Assert.True(PlayerControls.IsHold(PlayerControls.Key.forward));
        Assert.True(PlayerControls.IsMoving());
        Run("release Forward");
        Assert.True(PlayerControls.IsRelease(PlayerControls.Key.forward));
        Run("hold SpeedOn");
        Assert.False(PlayerControls.IsActive(PlayerControls.Key.forward));
        Assert.True(PlayerControls.IsPress(PlayerControls.Key.speedOn));
        Assert.False(PlayerControls.IsMoving());
    }
}

public class InventoryRules : LevelRules
{
    [Fact]
    public void SavedList_PathsEachWithSeparatorsLoadBack()
    {
        StartLevel();
        Inventory inventory = Get<Inventory>("Player");
        // Each SetList adds one item. After 5 s the save holds each prefab path ended by <>, with
        // listLenght 2, and loading scene 1 reads them back in order.
        inventory.SetList(Get<Item>(Room + "Food"));
        inventory.SetList(Get<Item>(Room + "Sword"));
        Run("wait 5");
        Assert.Equal("Items/Food<>Items/Sword<>", PlayerPrefs.GetString("inventory"));
        Assert.Equal(2, PlayerPrefs.GetInt("listLenght"));
        Host.LoadScene(1);
        Host.Frame();
        Assert.Equal(new[] { "Items/Food", "Items/Sword" }, Get<Inventory>("Player").GetList().Select(item => item.prefab));
    }
}

public class MotorRules : Play
{
    [Theory]
    [InlineData(30, 0)]
    [InlineData(-70, -10)]
    [InlineData(75, 15)]
    [InlineData(-400, 0)]
    [InlineData(400, 0)]
    public void ClampAngle_OverflowPastTheLimits(float angle, float overflow)
    {
        // The result is the signed overshoot past -60..60: -70 gives -10 and 75 gives 15. The rows
        // 400 and -400 give 0, as 40 and -40 would.
        Assert.Equal(overflow, PlayerCharacterMotor.ClampAngle(angle, -60, 60), 3);
    }

    [Theory]
    [InlineData(190, -170)]
    [InlineData(-190, 170)]
    [InlineData(100, 100)]
    public void ClampAngle180_OneWrap(float angle, float wrapped)
    {
        // A single 360 step: 190 becomes -170 and -190 becomes 170, while 100 is left unchanged
        // through the ref.
        PlayerCharacterMotor.ClampAngle180(ref angle);
        Assert.Equal(wrapped, angle, 3);
    }
}

public class WizardRules : LevelRules
{
    // 10 from the player it holds its place; the farthest point is straight away from the player.
    [Fact]
    public void MaxDistance_FarthestOf36PointsOnTheRadius20Circle()
    {
        StartLevel();
        // The wizard at x -20 and the player at x -30 are 10 apart. The point (0, 0, 30) is 20
        // from the wizard and 30 from the player, which is the maxDistance checked.
        Run("place " + Room + "Wizard -20 0 30", "place Player -30 0 30", "wait 0.02");
        Wizard wizard = Get<Wizard>(Room + "Wizard");
        Assert.True(Vector3.Distance(new Vector3(0, 0, 30), wizard.coordM) < 0.001f, "coordM " + wizard.coordM);
        Assert.Equal(30, wizard.maxDistance, 3);
    }
}
