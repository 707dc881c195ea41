// J17-J30: skills, enemies, loot, levels, death, the end of the level, ads and followers, through the example.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldJobs : Play
{
    const string Room = "Level_1/corridor_0/";

    static СharacteristicsHero Hero => Get<СharacteristicsHero>("Player");

    static bool Near(Vector3 a, Vector3 b, float d = 0.01f) => Vector3.Distance(a, b) < d;

    // The loot lying within 1 of a point.
    static GameObject[] Loot(Vector3 point)
    {
        Transform room = Host.Find("Level_1/corridor_0").transform;
        return Enumerable.Range(0, room.childCount).Select(i => room.GetChild(i).gameObject).Where(g => g.tag == "Item" && Near(g.transform.position, point, 1)).ToArray();
    }

    /// <summary>
    /// Counts exact log lines such as "Scene 0 StartMenu loaded", so loads are seen through the
    /// host's lines.
    /// </summary>
    static int Loads(string scene) => Host.Lines.Count(l => l == scene + " loaded");

    static void Kill(params string[] enemies)
    {
        // The wait lets Goblin(Clone) appear before it is looked up. Each enemy must exist, and
        // Damage 100 then ends it.
        Run("wait 0.1");
        foreach (string enemy in enemies)
        {
            Assert.NotNull(Host.Find(Room + enemy));
            Run("call " + Room + enemy + " СharacteristicsHero Damage 100");
        }
    }

    // The cursors one step right, then Use.
    static void Click() => Run("axis Axis1 1", "wait 3", "axis Axis1 0", "press Fire2");

    [Fact]
    public void J17_SkillStats()
    {
        StartLevel();
        foreach (string s in new[] { "SkillTrue", "SkillPain", "SkillPrecise", "SkillCleave" })
        {
            // The setup runs by command, at level 1 with the player's stats. Pain's 3..6 is the
            // 1..4 range plus 2.
            Run("call " + Room + s + " Skills ReapingStrike");
        }
        Skills t = Get<Skills>(Room + "SkillTrue"), p = Get<Skills>(Room + "SkillPain");
        Skills x = Get<Skills>(Room + "SkillPrecise"), c = Get<Skills>(Room + "SkillCleave");
        Assert.Equal(new[] { 1, 1, 2, 1, 2 }, new[] { t.damage, x.damage, x.addAttack, c.damage, c.addDamage });
        Assert.Equal(new[] { 2, 3, 6 }, new[] { p.addDamage, p.addDamageMin, p.addDamageMax });
        Assert.True(p.halfHealth && p.nextHit);
        Assert.Equal(1, Get<ReapingStrike>(Room + "SkillReaping").damage);
    }

    [Fact]
    public void J18_Goblin()
    {
        StartLevel();
        Transform goblin = Host.Find(Room + "Goblin").transform;
        Run("wait 1");
        // Within its first second the goblin moves along x by itself. With the player at z 18 it
        // stops 1.4 to 2 beyond and attacks.
        Assert.True(goblin.position.x > 0.5f);
        Run("place Player 0 0 18", "wait 4");
        Assert.InRange(goblin.position.z - 18, 1.4f, 2f);
        Assert.Contains(Hero.chatLog, l => l.StartsWith("Гоблин атакует вас"));
        Run("call " + Room + "Goblin СharacteristicsHero Damage 12");
        // 12 off leaves 8, so the goblin starts at 20. Once dead and 2.5 s later it is gone, the
        // player has 300 experience and EndGame counts 2.
        Assert.Equal("8", Get<TextMesh>(Room + "Goblin/Canvas/UI/Health").text);
        Kill("Goblin");
        Run("wait 2.5");
        Assert.Null(Host.Find(Room + "Goblin"));
        Assert.Equal(300, Hero.experience);
        Assert.Equal(2, Get<EndGame>("OptionObject").count);
        Assert.NotEmpty(Loot(goblin.position));
    }

    [Fact]
    public void J19_Wizard()
    {
        StartLevel();
        Transform wizard = Host.Find(Room + "Wizard").transform, player = Host.Find("Player").transform;
        Run("place Player -20 0 15", "wait 4");
        // The wizard keeps 10 to 10.5 from the player and attacks with a particle under the
        // player. When the player comes within 7 it moves back past 5.
        Assert.InRange(Vector3.Distance(wizard.position, player.position), 10, 10.5f);
        Assert.NotNull(Host.Find("Player/TargetPartcleAttack/particle_attack_short_01"));
        Assert.Contains(Hero.chatLog, l => l.StartsWith("Маг атакует вас"));
        Run("place Player -20 0 22", "wait 2");
        Assert.True(Vector3.Distance(wizard.position, player.position) > 5);
        Kill("Wizard");
        Run("wait 3.5");
        Assert.Null(Host.Find(Room + "Wizard"));
        // Killing the wizard alone gives 500 experience.
        Assert.Equal(500, Hero.experience);
        Assert.NotEmpty(Loot(wizard.position));
    }

    [Fact]
    public void J20_OldGoblin()
    {
        StartLevel();
        Run("place " + Room + "OldGoblin 0 0 -8", "wait 2.3");
        // Placed 8 behind, the old goblin stops 1.2 from the origin on z and plays attack01.
        Assert.True(Near(Host.Find(Room + "OldGoblin").transform.position, new Vector3(0, 0, -1.2f)));
        Assert.True(Get<Animator>(Room + "OldGoblin").GetBool("attack01"));
        // One attack a round of 3 s: the next one plays again.
        Run("wait 3");
        Assert.True(Get<Animator>(Room + "OldGoblin").GetBool("attack01"));
    }

    [Fact]
    public void J21_Respawn()
    {
        StartLevel();
        Run("wait 0.1");
        GameObject enemy = Host.Find(Room + "Goblin(Clone)");
        // The respawn puts Goblin(Clone) at (20, 0, 30) with its NavMeshAgent enabled.
        Assert.True(Near(enemy.transform.position, new Vector3(20, 0, 30)));
        Assert.True(enemy.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void J22_Loot()
    {
        StartLevel();
        Vector3 at = Host.Find(Room + "Goblin").transform.position;
        Run("call " + Room + "Goblin DropList Drop");
        GameObject[] loot = Loot(at);
        Assert.Equal(2, loot.Length);
        Assert.Equal("Food", loot[0].name);
        // Food lies 0.5 above the goblin, and a second item, any item prefab after the first, lies
        // 0.5 along x.
        Assert.True(Near(loot[0].transform.position, at + new Vector3(0, 0.5f, 0)));
        Assert.Contains(Example.Prefabs.Items.Skip(1), i => i.name == loot[1].name);
        Assert.True(Near(loot[1].transform.position, at + new Vector3(0.5f, 0.5f, 0)));
    }

    [Fact]
    public void J23_ExperienceAndLevels()
    {
        StartLevel();
        // The enemies' own experience never reaches the player's save.
        Assert.Equal(0, PlayerPrefs.GetInt("experience"));
        Kill("Goblin", "Wizard", "Goblin(Clone)");
        Run("wait 5");
        // Goblin 300 + wizard 500 + clone 300 = 1100, past the 1000 threshold. This gives level 2,
        // a maximum of 2250 and a bar from 1000.
        Assert.Equal(new[] { 2, 1100 }, new[] { Hero.level, Hero.experience });
        Assert.Equal("2250", Get<UnityEngine.UI.Text>("VR_Camera/VRCamera/RCamera/CanvasR/HeroR/Exp/MaxExperience").text);
        Assert.Equal(1000, Get<UnityEngine.UI.Slider>("VR_Camera/VRCamera/RCamera/CanvasR/HeroR/Exp").minValue);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void J24_PlayerDeath()
    {
        StartLevel();
        Animator animator = Get<Animator>("Player");
        Kill("Goblin");
        Run("call Player СharacteristicsHero Damage 100", "wait 1");
        Assert.True(animator.GetBool("Dead"));
        // The player's death saves the 300 experience, shows one interstitial and loads the menu a
        // second time, after the load at Game.Start.
        Assert.Equal(300, PlayerPrefs.GetInt("experience"));
        Assert.Single(Host.Lines, "Appodeal: interstitial shown");
        Assert.Equal(2, Loads("Scene 0 StartMenu"));
    }

    [Fact]
    public void J25_EndOfLevel()
    {
        // estimate 1 makes the end of the level show RateR. The clicks then reach the rate link
        // and the buy-time button, which is declined first and approved on the next press.
        PlayerPrefs.SetInt("estimate", 1);
        StartLevel();
        Kill("Goblin", "Wizard", "Goblin(Clone)");
        Run("wait 3.5", "axis Axis2 1", "wait 0.5", "axis Axis2 0");
        Assert.True(Host.Find("VR_Camera/VRCamera/RCamera/CanvasR/RateR").activeSelf);
        Assert.True(Host.Find("VR_Camera/VRCamera/RCamera/CanvasR/Canvas/VRpointer").activeSelf);
        Assert.Equal(Vector3.zero, Host.Find("Player").transform.position);
        Click();
        Assert.True(Printed("OpenURL: "));
        Click();
        Assert.True(Printed("Purchase failed: buy_time"));
        UnityEngine.Purchasing.StoreStandIn.ApproveNextPurchase();
        Run("press Fire2", "wait 1");
        Assert.False(PlayerPrefs.HasKey("saveTime"));
        // The approved purchase clears saveTime and loads Level again as level 2.
        Assert.Equal(2, Loads("Scene 1 Level"));
        // Level 2 now: the respawn point brings a wizard.
        Kill("Goblin", "Wizard", "Wizard(Clone)");
        Run("wait 3.5");
        // Rated (estimate 0): the plain panels.
        Assert.True(Host.Find("VR_Camera/VRCamera/RCamera/CanvasR/EndR").activeSelf);
        Assert.False(Host.Find("VR_Camera/VRCamera/RCamera/CanvasR/RateR").activeSelf);
        Click();
        Click();
        Click();
        // Three clicks through the end panels show an interstitial and go back to the menu.
        Assert.True(Printed("Appodeal: interstitial shown"));
        Assert.Equal(2, Loads("Scene 0 StartMenu"));
    }

    [Fact]
    public void J26_Ads()
    {
        StartLevel();
        Run("call Timer Timer LoadADS");
        Assert.True(Printed("Appodeal: interstitial shown"));
    }

    [Fact]
    public void J27_EnemyHealthCanvas()
    {
        StartLevel();
        GameObject canvas = Host.Find(Room + "Goblin/Canvas");
        // With the goblin 1.5 ahead its health canvas shows, and turning the VR camera away hides
        // it.
        Run("place " + Room + "Goblin 0 0 1.5", "wait 0.1");
        Assert.True(canvas.activeSelf);
        Run("turn VR_Camera 30 45 0", "wait 0.1");
        Assert.False(canvas.activeSelf);
    }

    [Fact]
    public void J28_AOEList()
    {
        StartLevel();
        Run("wait 0.1", "place " + Room + "Goblin 0 0 1.5", "place " + Room + "Goblin(Clone) 1 0 1.5", "wait 0.1");
        // Names are sorted, so the list's own order is not tested.
        Assert.Equal(new[] { "Goblin", "Goblin(Clone)" }, Get<AOEStack>("Player/AOETrigger1").GetAOEList().Select(g => g.name).OrderBy(n => n));
    }

    [Fact]
    public void J29_Footsteps()
    {
        StartLevel();
        Run("place Player 3 0 0", "wait 0.1");
        AudioSource source = Get<AudioSource>("Player/Foot");
        // Moving the player starts a footstep clip taken from FootSteps' clips.
        Assert.True(source.isPlaying);
        Assert.Contains(source.clip, Get<FootSteps>("Player/Foot").clips);
    }

    [Fact]
    public void J30_Followers()
    {
        StartLevel();
        Run("turn VR_Camera 30 45 0", "place Player 1 0 0", "wait 1");
        Transform camera = Host.Find("VR_Camera/VRCamera").transform, head = Host.Find("Player/Head").transform;
        // A camera yaw of 45 turns the head to 45, and the body follows within a second to the
        // nearest degree. The camera stays at the head, and LookPoint is 5 along its forward.
        Assert.Equal(45, head.eulerAngles.y, 1);
        Assert.Equal(45, Host.Find("Player/Body").transform.eulerAngles.y, 0);
        Assert.True(Near(camera.position, head.position));
        Assert.True(Near(Host.Find("LookPoint").transform.position, camera.position + camera.forward * 5));
    }
}
