/*
 * Drives the start menu with typed commands and checks what its handlers leave behind: the active
 * scene, PlayerPrefs keys, printed host lines, the VR camera's anti-drift flags and the
 * key-binding rows. Each test starts from the Play base, which calls Game.Start. Several tests
 * call StartLevel to reach the Level scene and then go back to menu calls. Their later asserts
 * read the PlayerPrefs keys that the earlier steps of the same test wrote.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuJobs : Play
{
    [Fact]
    public void J1_Start()
    {
        // StartGame alone leaves the StartMenu scene active and writes no saveTime. StartLevel
        // first sends IsReady true, then reaches Level and writes both startTime and saveTime.
        Run("call Menu Menu StartGame", "wait 0.1");
        Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
        Assert.False(PlayerPrefs.HasKey("saveTime"));
        StartLevel();
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.True(PlayerPrefs.HasKey("startTime") && PlayerPrefs.HasKey("saveTime"));
    }

    [Fact]
    public void J2_Quit()
    {
        Run("call Menu Menu QuitGame");
        // Quitting is seen only through the host's printed lines.
        Assert.True(Printed("Application.Quit"));
    }

    [Fact]
    public void J3_AntiDrift()
    {
        VRCamera vr = Get<VRCamera>("VR_Camera");
        // Both toggles start off, with a sprite named false. Each call flips one flag, and every
        // flip is checked in three places: the VRCamera field, the PlayerPrefs string and the
        // sprite name. The flips go true then false, so each flag ends where it began.
        foreach (string flag in new[] { "AntiDrift", "CompassAntiDrift" })
        {
            Assert.Equal("false", Get<Image>(flag).sprite.name);
            foreach (string state in new[] { "true", "false" })
            {
                Run("call Menu Menu " + flag);
                Assert.Equal(state == "true", flag == "AntiDrift" ? vr.useAntiDrift : vr.useCompassForAntiDrift);
                Assert.Equal(state, PlayerPrefs.GetString(flag));
                Assert.Equal(state, Get<Image>(flag).sprite.name);
            }
        }
    }

    [Fact]
    public void J4_SettingsPanels()
    {
        // The last argument names the panel that the handler opens, and Back with the same name
        // deactivates it again.
        Run("call Menu Menu OpenSettings Settings");
        Assert.True(Host.Find("Settings").activeSelf);
        Run("call Menu Menu Back Settings");
        Assert.False(Host.Find("Settings").activeSelf);
    }

    [Fact]
    public void J5_Remap()
    {
        // A binding that needs a double press is shown with a 2x prefix, as in the ulta row's
        // starting text.
        Assert.Equal("2x joystick button 2", Get<Text>("Keys/KeyAttackUlta/ValueKey").text);
        // A stick pushed before the remap is not bound; a row clicked while the first waits keeps its binding.
        Run("axis Axis1 1", "wait 0.1", "axis Axis1 0", "call Menu Menu ChangeInput Keys/KeyMenu/ValueKey",
            "call Menu Menu ChangeInput Keys/KeyUse/ValueKey", "press joystick button 5", "wait 0.5");
        // KeyMenu takes button 5, while KeyUse, clicked while KeyMenu was still waiting, keeps
        // button 0. The save holds 16 entries and contains the new button.
        Assert.Equal("joystick button 5", Get<Text>("Keys/KeyMenu/ValueKey").text);
        Assert.Equal("joystick button 0", Get<Text>("Keys/KeyUse/ValueKey").text);
        Assert.Equal(16, PlayerPrefs.GetInt("listLenghtSettingsKey"));
        Assert.Contains("joystick button 5", PlayerPrefs.GetString("SettingsKey"));
        // At once the next row, on a double press.
        Run("call Menu Menu ChangeInput Keys/KeyAttack/ValueKey", "press joystick button 6", "press joystick button 6", "wait 0.5");
        // Two presses of button 6 inside one capture give the 2x form.
        Assert.Equal("2x joystick button 6", Get<Text>("Keys/KeyAttack/ValueKey").text);
        // The next start of the level opens the inventory on the new button.
        StartLevel();
        Run("press joystick button 5", "wait 0.5");
        Assert.True(Host.Find("VR_Camera/VRCamera/RCamera/CanvasR/InventoryR").activeSelf);
    }

    [Fact]
    public void J6_BuyTime()
    {
        // A played level's quit button leaves saveTime behind.
        StartLevel();
        // Holding Axis2 down for 6 s moves the pointer to the quit button, and Fire2 then presses
        // it.
        Run("press I", "axis Axis2 -1", "wait 6", "axis Axis2 0", "press Fire2", "wait 0.1");
        Assert.True(PlayerPrefs.HasKey("saveTime"));
        Run("call Menu Menu BuyTime");
        // The first purchase is declined and sets buyT to 1. After ApproveNextPurchase the second
        // succeeds, sets buyT back to 0 and deletes saveTime.
        Assert.True(Printed("Purchase failed: buy_time, PaymentDeclined"));
        Assert.Equal(1, PlayerPrefs.GetInt("buyT"));
        UnityEngine.Purchasing.StoreStandIn.ApproveNextPurchase();
        Run("call Menu Menu BuyTime");
        Assert.True(Printed("You purchase: buy_time"));
        Assert.Equal(0, PlayerPrefs.GetInt("buyT"));
        Assert.False(PlayerPrefs.HasKey("saveTime"));
    }
}
