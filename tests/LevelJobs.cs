using UnityEngine;
using Xunit;

public class LevelJobs : Play
{
    [Fact]
    public void J7_GamepadActions()
    {
        StartLevel();
        Run("press joystick button 3", "wait 0.5");
        Assert.True(Host.Find("VR_Camera/VRCamera/RCamera/CanvasR/InventoryR").activeSelf);
    }
}
