/*
 * Shows the end-of-game menu once count is 0 or less and acts on choices made in it. Start caches
 * the player's controller and cursor mover, the two cursors from Inventory, this object's
 * PurchaseManager, and the Timer object's Timer and OverrideInput, then subscribes to consumable
 * purchases. Update opens either the rating panels or the plain panels, locks player movement, and
 * when Fire2 or the override use key is released, acts on the object under the right cursor:
 * rating, quitting or buying time. A completed purchase deletes saveTime and loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityChan;
using UnityEngine.Purchasing;

public class EndGame : MonoBehaviour {
    private Inventory inventory;
    private UnityChanControlScriptWithRgidBody1 controller;
    GameObject[] cursors;
    GameObject cursorR;
    GameObject cursorL;
    MooveCursor mooveCursor;
    PurchaseManager purchaseManager;
    OverrideInput overrideInput;
    Timer timer;
    /// <summary>
    /// Public and never changed here; the menu appears only once it is 0 or less.
    /// </summary>
    public int count;
    public GameObject endPanelR;
    public GameObject endPanelL;
    public GameObject endPanelEstR;
    public GameObject endPanelEstL;

    // Use this for initialization
    void Start () {
        controller = GameObject.FindWithTag("Player").GetComponent<UnityChanControlScriptWithRgidBody1>();
        mooveCursor = GameObject.FindWithTag("Player").GetComponent<MooveCursor>();
        purchaseManager = GetComponent<PurchaseManager>();
        inventory = controller.gameObject.GetComponent<Inventory>();
        cursors = inventory.GetCursor();
        // GetCursor's result is read as right cursor at index 0, left at index 1.
        cursorR = cursors[0];
        cursorL = cursors[1];
        PurchaseManager.OnPurchaseConsumable += PurchaseManager_OnPurchaseConsumable;
        timer = GameObject.Find("Timer").GetComponent<Timer>();
        overrideInput = timer.gameObject.GetComponent<OverrideInput>();
    }
	
	// Update is called once per frame
	void Update () {
        if (count <= 0)
        {
            // Input is read once either end panel is open.
            if (!endPanelR.activeSelf && !endPanelEstR.activeSelf)
            {
                // The rating panels show while the estimate key holds a non-zero value; rating saves
                // 0. Without the key, GetInt returns 0, so the plain panels show.
                if (PlayerPrefs.HasKey("estimate" ) && PlayerPrefs.GetInt("estimate") != 0)
                {
                    endPanelEstR.SetActive(true);
                    endPanelEstL.SetActive(true);
                    cursorR.SetActive(true);
                    cursorL.SetActive(true);
                    controller.SetCanMoove(false);
                }
                else
                {
                    endPanelR.SetActive(true);
                    endPanelL.SetActive(true);
                    cursorR.SetActive(true);
                    cursorL.SetActive(true);
                    controller.SetCanMoove(false);
                }
            }
            else
            {
                // Movement is locked again on every frame the panels are open.
                controller.SetCanMoove(false);

                if (Input.GetButtonUp("Fire2") || overrideInput.GetButtonUp(OverrideInput.ButtonName.KeyUse))
                {
                    // Only the right cursor's target is checked; a name other than the three cases
                    // does nothing.
                    switch (mooveCursor.GetTargetObjR().name)
                    {
                        case "estimate":
                            {
                                // Saving 0 makes later end screens show the plain panels instead
                                // of the rating ones.
                                PlayerPrefs.SetInt("estimate", 0);
                                Application.OpenURL("https://play.google.com/store/apps/details?id=com.IxvoFen.VRAdventure");
                                break;
                            }
                        case "quit":
                            {
                                if (PlayerPrefs.HasKey("buyT") || PlayerPrefs.GetInt("buyT") != 0)
                                {
                                    timer.LoadADS();
                                }
                                if (PlayerPrefs.HasKey("buyT") || PlayerPrefs.GetInt("buyT") == 0)
                                {
                                    UnityEngine.SceneManagement.SceneManager.LoadScene(0);
                                }
                                break;
                            }
                        case "buyTime":
                            {
                                // Buys the consumable product at index 0; the outcome arrives
                                // through the OnPurchaseConsumable handler below.
                                purchaseManager.BuyConsumable(0);
                                break;
                            }

                    }
                }


            }
        }
       
    }
    private void PurchaseManager_OnPurchaseConsumable(PurchaseEventArgs args)
    {
        Debug.Log("You purchase: " + args.purchasedProduct.definition.id);
        // BuyTime handles the same event and also sets buyT to 0, so both scripts react to one
        // purchase.
        PlayerPrefs.DeleteKey("saveTime");
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
      
    }
}
