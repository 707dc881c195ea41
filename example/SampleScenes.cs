// Scenes 2 "UnityChan" and 3 "FirstPerson": the sample scripts that sit in neither game scene.
using UnityEngine;
using UnityChan;

namespace Example
{
    /// <summary>
    /// Builders for scenes 2 and 3.
    /// </summary>
    public static class SampleScenes
    {
        /// <summary>
        /// A scene loader, a splash screen and a character whose SpringManager holds three child
        /// spring bones, plus RandomWind on the same object.
        /// </summary>
        public static void BuildUnityChan()
        {
            new GameObject("SceneLoader").AddComponent<SceneLoader>();
            new GameObject("SplashScreen").AddComponent<SplashScreen>();

            GameObject unityChan = new GameObject("unitychan");
            SpringManager springManager = unityChan.AddComponent<SpringManager>();
            string[] names = { "Hair_L", "Hair_R", "Ribbon" };
            springManager.springBones = new SpringBone[names.Length];
            // Each bone is parented under unitychan and stored at its own index, so springBones
            // matches names one to one.
            for (int i = 0; i < names.Length; i++)
            {
                GameObject bone = new GameObject(names[i]);
                bone.transform.SetParent(unityChan.transform);
                springManager.springBones[i] = bone.AddComponent<SpringBone>();
            }
            unityChan.AddComponent<RandomWind>();
        }

        /// <summary>
        /// A first-person rig. The Player has a CharacterController and a motor, with the Head
        /// child 1.6 up and the camera 0.1 above and ahead of it.
        /// </summary>
        public static void BuildFirstPerson()
        {
            new GameObject("SceneLoader").AddComponent<SceneLoader>();
            new GameObject("Controls").AddComponent<PlayerControls>();
            new GameObject("VR_Camera").AddComponent<VRCamera>();

            GameObject player = new GameObject("Player");
            player.AddComponent<CharacterController>();
            GameObject head = new GameObject("Head");
            head.transform.SetParent(player.transform);
            head.transform.localPosition = new Vector3(0, 1.6f, 0);
            GameObject view = new GameObject("Camera");
            view.transform.SetParent(head.transform);
            view.transform.localPosition = new Vector3(0, 0.1f, 0.1f);
            view.AddComponent<Camera>();
            // The motor is added last and handed the camera and head transforms directly.
            PlayerCharacterMotor motor = player.AddComponent<PlayerCharacterMotor>();
            motor.viewCamera = view.transform;
            motor.Head = head.transform;
        }
    }
}
