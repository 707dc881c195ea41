/*
 * Tracks the collider a dragged inventory item last entered and how many colliders it currently
 * overlaps, and exposes these along with its item, starting parent and canvas. Start takes the
 * canvas from three parents up and stores the starting parent in both oldParent and the public old
 * field, which Drop uses to send a displaced item back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Drag : MonoBehaviour
{
    Transform canvas;
    Transform oldParent;
    Transform newParent;
    GameObject player;
    Transform cursor;

    Inventory inventory;
    Use use;

    bool exitCell;
    int count;

    public Transform old;
    [SerializeField]Item item;
    RaycastHit hit;

    public void SetItem(Item sItem){
        item = sItem;
    }
    public Item GetItem(){
        return item;
    }
    public Transform GetOldParent()
    {
        return oldParent;
    }

    public Transform GetNewParent()
    {
        return newParent;
    }
    public int GetCount()
    {
        return count;
    }
    public Transform GetCanvas()
    {
        return canvas;
    }
    void Start () {
        canvas = transform.parent.parent.parent;
        player = GameObject.FindWithTag("Player");
        inventory = GameObject.FindWithTag("Player").GetComponent<Inventory>();
        use = GameObject.FindWithTag("Player").GetComponent<Use>();
        oldParent = transform.parent;
        old = transform.parent;
        newParent = null;
        exitCell = false;   
        count = 0;
    }

    void Update () {
    }
    void OnTriggerEnter(Collider other)
    {
        newParent = other.transform;
        count++;
    }
    void OnTriggerStay(Collider other)
    {
    }
    void OnTriggerExit(Collider other)
    {
        // newParent is not cleared here, so it keeps the last entered collider even after count
        // falls back to 0.
        count--;
    }
}
