using UnityEngine;

/// <summary>
/// Picks up loot: while the inventory is closed, the use input on an "Item" the VR camera looks at,
/// within 2 units of the player, puts the item's prefab into the inventory list and destroys the
/// world copy.
/// </summary>
public class Use : MonoBehaviour
{
    private Inventory inventory;
    private TargetIdentity targetIdentity;
    private OverrideInput overrideInput;

    // Use this for initialization
    void Start()
    {
        inventory = GetComponent<Inventory>();
        targetIdentity = FindObjectOfType<TargetIdentity>();
        overrideInput = GameObject.Find("Timer").GetComponent<OverrideInput>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!inventory.inventoryR.activeSelf)
        {
            if (Input.GetButtonUp("Fire2") || overrideInput.GetButtonUp(OverrideInput.ButtonName.KeyUse))
            {
                GameObject item = targetIdentity.GetTargetObject();
                if (item != null && item.tag == "Item" && Vector3.Distance(transform.position, item.transform.position) <= 2f)
                {
                    // The prefab's Item goes into the list, the way Inventory.Start loads saved items.
                    inventory.SetList(Resources.Load<GameObject>(item.GetComponent<Item>().prefab).GetComponent<Item>());
                    Destroy(item);
                }
            }
        }
    }
}
