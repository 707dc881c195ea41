// Scene 0 "StartMenu", built in code as its scene file would hold it.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds scene 0: the camera, a hidden Settings object, a row of key-binding text per button
    /// and the Menu object wired to them.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            GameObject vrCamera = new GameObject("VR_Camera");
            vrCamera.AddComponent<VRCamera>();

            // Created and immediately deactivated.
            new GameObject("Settings").SetActive(false);

            // One row a binding, in the order of OverrideInput.ListKeyA.
            GameObject keys = new GameObject("Keys");
            // One child per name of the enum ButtonName, in declaration order, each holding a
            // ValueKey Text.
            foreach (string name in Enum.GetNames(typeof(OverrideInput.ButtonName)))
            {
                GameObject row = new GameObject(name);
                row.transform.SetParent(keys.transform);
                GameObject value = new GameObject("ValueKey");
                value.transform.SetParent(row.transform);
                value.AddComponent<Text>();
            }

            GameObject menuObject = new GameObject("Menu");
            menuObject.AddComponent<OverrideInput>();
            Menu menu = menuObject.AddComponent<Menu>();
            menu.IAD = new GameObject("AntiDrift").AddComponent<Image>();
            menu.ICAD = new GameObject("CompassAntiDrift").AddComponent<Image>();
            // The two sprites are told apart only by their names, true and false.
            menu._true = new Sprite();
            menu._true.name = "true";
            menu._false = new Sprite();
            menu._false.name = "false";
            menu.VRCam = vrCamera;
            menu.keyChangeContent = keys;
            // The same consumable id as in the level.
            menuObject.AddComponent<PurchaseManager>().consumableProducts = new string[] { "buy_time" };
            menuObject.AddComponent<BuyTime>();
        }
    }
}
