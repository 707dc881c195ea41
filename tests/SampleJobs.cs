// J31-J32: the first-person motor (scene 3) and the UnityChan samples (scene 2), opened as `-- 2` / `-- 3` opens them.
using System.Linq;
using UnityChan;
using UnityEngine;
using Xunit;

public class SampleJobs : Play
{
    static void Open(int scene)
    {
        // Runs one frame so that the new scene's objects have started before they are read.
        Host.LoadScene(scene);
        Host.Frame();
    }

    // How far the player walks in a second.
    static float Walk(Transform player)
    {
        // Only world z is measured, since the walk runs along z from the player's start.
        float z = player.position.z;
        Run("wait 1");
        return player.position.z - z;
    }

    [Fact]
    public void J31_FirstPersonMotor()
    {
        Open(3);
        Transform player = Host.Find("Player").transform;
        Run("axis Vertical 1", "hold Forward");
        float start = Walk(player);
        float normal = Walk(player);
        Run("hold SpeedOn");
        float fast = Walk(player);
        Run("release SpeedOn", "hold SneakOn");
        float sneak = Walk(player);
        Run("release SneakOn", "release Forward", "axis Vertical -1", "hold Backward");
        float back = Walk(player);
        // Rounded per second: 1 while speeding up, 2 at steady speed, 4 with SpeedOn, 1 sneaking
        // and -1 backwards.
        Assert.Equal("1 2 4 1 -1", string.Join(" ", new[] { start, normal, fast, sneak, back }.Select(x => x.ToString("0"))));
        // A tap comes to rest; braking after a strafe keeps to the strafe's line.
        Run("release Backward", "wait 1", "press Backward", "wait 0.5");
        float z = player.position.z;
        Run("wait 0.5", "axis Vertical 0", "axis Horizontal 1", "hold StrafeRight", "wait 1", "release StrafeRight", "wait 0.5");
        Assert.Equal(z, player.position.z);
        Run("axis Horizontal 0", "axis Mouse X 1", "wait 0.1");
        // Mouse X turns the camera first. After 0.1 s the head has not turned; after 0.5 s more
        // the camera sits at 60, the head at 15 and the body past 100.
        Assert.Equal(0, Host.Find("Player/Head").transform.localEulerAngles.y, 1);
        Run("wait 0.5");
        Assert.Equal(60, Host.Find("Player/Head/Camera").transform.localEulerAngles.y, 1);
        Assert.Equal(15, Host.Find("Player/Head").transform.localEulerAngles.y, 1);
        Assert.True(player.eulerAngles.y > 100);
    }

    [Fact]
    public void J32_UnityChanSamples()
    {
        Open(2);
        SpringBone bone = Get<SpringBone>("unitychan/Ribbon");
        Assert.True(bone.springForce.x > 0);
        Run("gui Random Wind", "wait 0.1");
        // Random Wind sets the ribbon's springForce to zero.
        Assert.Equal(Vector3.zero, bone.springForce);
        Run("gui Next");
        // Next goes from 2 to 3 and then to 1, Back from 2 goes to 1, and the splash screen's
        // NextLevel goes to 3.
        Assert.Equal(3, Application.loadedLevel);
        Run("gui Next");
        Assert.Equal(1, Application.loadedLevel);
        Open(2);
        Run("gui Back");
        Assert.Equal(1, Application.loadedLevel);
        Open(2);
        Run("event SplashScreen NextLevel");
        Assert.Equal(3, Application.loadedLevel);
    }
}
