/*
 * Level tests that drive the running scene with text commands given to Run (turn, press, axis,
 * wait, call, drop, place) and then check the hero's inventory, equipment, gamepad bindings,
 * walking, menus and combat. Pick and PickOpen give most tests the same start: the level with all
 * seven items collected and, for PickOpen, the inventory open. Use steers the inventory cursor by
 * holding stick axes and then presses Fire2, so the numbers a test passes decide which slot is
 * used. The expected lists follow the order of Loot, which is also the slot order and the order of
 * the inventory list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelJobs : Play
{
    /// <summary>
    /// Prefix of every right-eye UI path; tests append panel names such as InventoryR or HeroR to
    /// it.
    /// </summary>
    const string R = "VR_Camera/VRCamera/RCamera/CanvasR/";
    /// <summary>
    /// The order matters: Pick faces the items in this order, and J9 and J15 expect the slots and
    /// the inventory list in the same order.
    /// </summary>
    static readonly string[] Loot = { "Food", "Sword", "SkillTrue", "SkillPain", "SkillCleave", "SkillPrecise", "SkillReaping" };

    // Starts the level and picks up the seven items around the player, looking at each in turn.
    static void Pick()
    {
        StartLevel();
        for (int i = 0; i < Loot.Length; i++)
        {
            // Pitch 30 and yaw i*45, so the seventh item (i = 6) is faced at yaw 270 before Fire2
            // picks it up.
            Run("turn VR_Camera 30 " + i * 45 + " 0", "press Fire2");
        }
        // Resets the view, so the tests that follow start from a zero rotation.
        Run("turn VR_Camera 0 0 0");
    }

    // Pick, then the inventory opens with the icons in Slot0..6.
    static void PickOpen()
    {
        Pick();
        Run("press I", "wait 0.1");
    }

    // Moves the cursor with the stick, 3 s a slot (diagonally when both are given), then presses use.
    static void Use(int right, int up = 0)
    {
        // Only each axis's sign is sent, and the wait is the larger magnitude; Use(6, -6) holds
        // right and down together for 6 s. The axes go back to 0 before Fire2, so the cursor is
        // stopped when use is pressed.
        Run("axis Axis1 " + System.Math.Sign(right), "axis Axis2 " + System.Math.Sign(up), "wait " + System.Math.Max(System.Math.Abs(right), System.Math.Abs(up)),
            "axis Axis1 0", "axis Axis2 0", "press Fire2", "wait 0.1");
    }

    /// <summary>
    /// Looked up on every access, so after a second StartLevel it reads that level's Player.
    /// </summary>
    static Inventory Inv { get { return Get<Inventory>("Player"); } }

    // Presses the button and watches the Timer's bindings for the action over the next read window.
    static bool Fires(string button, OverrideInput.ButtonName action, int presses = 1)
    {
        for (int i = 0; i < presses; i++)
        {
            Run("press " + button);
        }
        // Polls up to 25 times, 0.02 s apart (about half a second), and returns on the first frame
        // that reports the button up.
        for (int frame = 0; frame < 25; frame++)
        {
            if (Get<OverrideInput>("Timer").GetButtonUp(action))
            {
                return true;
            }
            Run("wait 0.02");
        }
        return false;
    }

    [Fact]
    public void J7_GamepadActions()
    {
        StartLevel();
        Assert.True(Fires("joystick button 0", OverrideInput.ButtonName.KeyUse));
        Assert.True(Fires("joystick button 1", OverrideInput.ButtonName.KeyAttack));
        Assert.True(Fires("joystick button 2", OverrideInput.ButtonName.KeyAttackSpell));
        // The same button as the spell, pressed twice, must give the ultimate.
        Assert.True(Fires("joystick button 2", OverrideInput.ButtonName.KeyAttackUlta, 2));
        Assert.True(Fires("joystick button 3", OverrideInput.ButtonName.KeyMenu));
        Run("wait 0.1");
        // Button 3 fired KeyMenu above, which opens the right-eye inventory panel.
        Assert.True(Host.Find(R + "InventoryR").activeSelf);
    }

    [Fact]
    public void J8_Walking()
    {
        StartLevel();
        Transform player = Host.Find("Player").transform;
        Run("axis Axis2 1", "wait 0.5", "axis Axis2 0", "axis Axis5 1", "wait 0.5", "axis Axis5 0");
        Assert.Equal(3.5f, player.position.z, 2);
        Assert.Equal(50f, player.eulerAngles.y, 1);
        // With the inventory open, forward input must not move the player, so z stays at 3.5.
        Run("press I", "wait 0.1", "axis Axis2 1", "wait 0.5");
        Assert.Equal(3.5f, player.position.z, 2);
    }

    [Fact]
    public void J9_Inventory()
    {
        PickOpen();
        foreach (string path in new[] { "InventoryR", "HeroR", "Quit", "Canvas/VRpointer" })
        {
            Assert.True(Host.Find(R + path).activeSelf);
        }
        for (int i = 0; i < Loot.Length; i++)
        {
            // Each right slot's icon has the sprite Sprites/<item>, and the left eye's matching
            // slot must also hold an icon.
            Assert.Equal("Sprites/" + Loot[i], Get<Image>(R + "InventoryR/Slot" + i + "/Icon(Clone)").sprite.name);
            Assert.NotNull(Host.Find("VR_Camera/VRCamera/LCamera/CanvasL/InventoryL/Slot" + i + "/Icon(Clone)"));
        }
        Run("press Fire3", "wait 0.1");
        Assert.False(Host.Find(R + "InventoryR").activeSelf);
        Assert.False(Host.Find(R + "HeroR").activeSelf);
        // Closing with Fire3 also clears the icons, so Slot0 has no child left.
        Assert.Equal(0, Host.Find(R + "InventoryR/Slot0").transform.childCount);
    }

    [Fact]
    public void J10_Cursors()
    {
        PickOpen();
        // Three seconds right moves the cursor from Slot0 (food) to Slot1 (sword), which opens the
        // sword's description.
        Run("axis Axis1 1", "wait 3", "axis Axis1 0", "wait 0.1");
        GameObject sword = Host.Find(R + "InventoryR/Slot1/Icon(Clone)");
        Assert.Same(sword, Get<MooveCursor>("Player").targetObjR);
        Assert.True(Host.Find(R + "HeroR/PanelDescription").activeSelf);
        Assert.Equal("Меч: урон 2-6, мастерство +2", Get<Text>(R + "HeroR/PanelDescription/Text").text);
    }

    [Fact]
    public void J11_UseItem()
    {
        PickOpen();
        // Food heals a quarter of the maximum 42, up to the maximum.
        Run("call Player СharacteristicsHero Damage 5", "press Fire2", "wait 0.1");
        // 42 − 5 = 37, plus a quarter of 42 (10.5) would be 47.5, so health is capped and reads
        // 42.
        Assert.Equal("42", Get<Text>(R + "Slider/TextHealth").text);
        Assert.True(Get<ParticleSystem>("Player/Particle_HealPotion").isPlaying);
        // Equipping the sword sets the animator's typeWeapon to 2 and saves its resource path
        // under weaponInHand.
        Use(3);
        Assert.NotNull(Host.Find(R + "HeroR/PanelEquip/PointEquipWeapon/Icon(Clone)"));
        Assert.Equal("Меч", Get<Text>(R + "HeroR/PanelEquip/nameWeapon").text);
        Assert.Equal(2, Get<Animator>("Player").GetInteger("typeWeapon"));
        Assert.Equal("Items/Sword", PlayerPrefs.GetString("weaponInHand"));
        // The next slot right is SkillTrue, which fills the always-on skill slot.
        Use(3);
        Assert.Equal("Верный удар", Get<Text>(R + "HeroR/PanelSkills/indefinitely/Text").text);
        // Another skill for that slot drops the first into the room, with its slot icon.
        Use(3);
        Assert.NotNull(Host.Find("Level_1/corridor_0/SkillTrue(Clone)"));
        // The slot still holds a single icon, the new skill's.
        Assert.Equal(1, Host.Find(R + "HeroR/PanelSkills/PointIindefinitely").transform.childCount);
        // Over to the equipped sword: using it drops it into the room.
        Use(6);
        Assert.Equal(" ", Get<Text>(R + "HeroR/PanelEquip/nameWeapon").text);
        Assert.False(PlayerPrefs.HasKey("weaponInHand"));
        Assert.NotNull(Host.Find("Level_1/corridor_0/Sword(Clone)"));
        // Skip(4) leaves SkillCleave, SkillPrecise and SkillReaping: the food was eaten, the sword
        // and SkillTrue were dropped, and SkillPain was equipped.
        Assert.Equal(Loot.Skip(4), Inv.GetList().Select(item => item.name));
    }

    [Fact]
    public void J12_HeroButtons()
    {
        StartLevel();
        // Button 3 is KeyMenu (see J7), which opens the hero panels.
        Run("press joystick button 3", "wait 0.5");
        Use(6, -6);
        Assert.Equal("2", Get<Text>(R + "HeroR/Exp/Level").text);
        Use(-3);
        Assert.Equal(1, Get<СharacteristicsHero>("Player").level);
        Use(6);
        Assert.False(Host.Find(R + "ChatR").activeSelf);
        Use(-9);
        // Use(-9) ends the session: the ad line is logged and the start menu loads.
        Assert.True(Printed("Appodeal: interstitial shown"));
        Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J13_SavedInventory()
    {
        PickOpen();
        // The off-session skill below, then the sword and a skill for the always-on slot.
        Use(0, -3);
        Assert.Equal("Точный удар", Inv.GetToSessionSkill().nameSkill);
        Use(3, 3);
        Use(3);
        // Down to the quit button, past a save.
        Use(-6, -6);
        // Starting again loads what was saved. Sword, SkillTrue and SkillPrecise come back
        // equipped, so the list holds only the four other items.
        StartLevel();
        Assert.Equal(new[] { "Food", "SkillPain", "SkillCleave", "SkillReaping" }, Inv.GetList().Select(item => item.name));
        Assert.Equal("Меч", Inv.GetWeapon().nameItem);
        Assert.Equal("Меч", Get<Text>(R + "HeroR/PanelEquip/nameWeapon").text);
        Assert.Equal("Верный удар", Inv.GetIndefinitelySkill().nameSkill);
        Assert.Equal("Точный удар", Inv.GetToSessionSkill().nameSkill);
    }

    [Fact]
    public void J14_DragAndDrop()
    {
        PickOpen();
        GameObject food = Host.Find(R + "InventoryR/Slot0/Icon(Clone)");
        GameObject sword = Host.Find(R + "InventoryR/Slot1/Icon(Clone)");
        // The single food item has a stack count of 1.
        Assert.Equal(1, food.GetComponent<Drag>().GetCount());
        Run("drop " + R + "InventoryR/Slot0/Icon(Clone) " + R + "InventoryR/Slot7");
        Assert.Equal("Slot7", food.transform.parent.name);
        // Dropping the sword onto the now-filled Slot7 swaps the two icons, so the food moves to
        // Slot1.
        Run("drop " + R + "InventoryR/Slot1/Icon(Clone) " + R + "InventoryR/Slot7");
        Assert.Equal("Slot7", sword.transform.parent.name);
        Assert.Equal("Slot1", food.transform.parent.name);
    }

    [Fact]
    public void J15_PickUpLoot()
    {
        Pick();
        foreach (string name in Loot)
        {
            // Each collected item is removed from the corridor.
            Assert.Null(Host.Find("Level_1/corridor_0/" + name));
        }
        Assert.Equal(Loot, Inv.GetList().Select(item => item.name));
    }

    [Fact]
    public void J16_PlayerAttack()
    {
        StartLevel();
        // Places the goblin 1.5 ahead of the player and waits 1 s before attacking.
        Run("place Level_1/corridor_0/Goblin 0 0 1.5", "wait 1");
        СharacteristicsHero player = Get<СharacteristicsHero>("Player");
        СharacteristicsHero goblin = Get<СharacteristicsHero>("Level_1/corridor_0/Goblin");
        // Attacks until one hits (a miss is 9 in 20); each writes its roll against the goblin's AC.
        for (int i = 1; goblin.GetHealth() == 20; i++)
        {
            // Thirty misses in a row at 9 in 20 has a chance of about 4e-11, so this limit only
            // stops a loop that would never end.
            Assert.True(i <= 30);
            Run("press Fire1");
            // Each press adds exactly one attack line, so after press i there are i of them.
            Assert.Equal(i, player.chatLog.Count(line => line.StartsWith("Атака по Гоблин 1 ур : ")));
            string[] roll = player.chatLog.First(line => line.StartsWith("Атака по")).Split(':')[1].Split('/');
            // The text after ':' splits at '/' into the roll and the goblin's AC. Health drops
            // below 20 exactly when the roll is strictly greater.
            Assert.Equal(int.Parse(roll[0]) > int.Parse(roll[1]), goblin.GetHealth() < 20);
        }
        // The damage line reports the health the goblin lost.
        Assert.Contains("Урон по Гоблин 1 ур : " + (20 - goblin.GetHealth()) + " урона", player.chatLog);
    }
}
