/*
 * Moves the inventory's right and left cursors together along two input axes, and records what a
 * short forward ray from each cursor hits; GetTargetObjR and GetTargetObjL return those objects.
 * The axis names come from OverrideInput's right and forward bindings, read once shortly after
 * start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MooveCursor : MonoBehaviour
{

    RaycastHit hit;

    GameObject[] cursors = new GameObject[2];

    Transform canvas;

    Transform old;

    GameObject player;

    Transform cursor;

    public Inventory inventory;

    Use use;

    public GameObject cursorR;

    public GameObject cursorL;

    public GameObject targetObjR;
    public GameObject targetObjL;

    private OverrideInput overrideInput;

    private string horizontal;
    private string vertical;

    public GameObject GetTargetObjR()
    {
        return targetObjR;
    }
    public GameObject GetTargetObjL()
    {
        return targetObjL;
    }
    // Use this for initialization
    void Start()
    {
        player = GameObject.FindWithTag("Player");
        inventory = GameObject.FindWithTag("Player").GetComponent<Inventory>();
        use = GameObject.FindWithTag("Player").GetComponent<Use>();

        overrideInput = GameObject.Find("Timer").GetComponent<OverrideInput>();
        horizontal = "Horizontal";
        vertical = "Vertical";

        StartCoroutine(DelayStart());
    }

    /// <summary>
    /// Waits 0.1 s so that OverrideInput's Start has already filled the bindings. It takes only the
    /// first input of each binding, and falls back to Unity's default axis when a binding is empty;
    /// later remaps are not picked up.
    /// </summary>
    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(0.1f);
        if (overrideInput.KeyRightA.Count > 0)
        {
            horizontal = overrideInput.KeyRightA[0];
        }
        else
        {
            horizontal = "Horizontal";
        }
        if (overrideInput.KeyForvardA.Count > 0)
        {
            vertical = overrideInput.KeyForvardA[0];
        }
        else
        {
            vertical = "Vertical";
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Cursors are fetched from the inventory on first need: element 0 is the right cursor,
        // element 1 the left.
        if (cursorR == null)
        {
            cursors = inventory.GetCursor();
            cursorR = cursors[0];
            cursorL = cursors[1];
        }
        // Only the right cursor's active state gates both rays and all movement.
        if (cursorR.activeSelf)
        {

            Ray rayR = new Ray(cursorR.transform.position + cursorR.transform.forward * -0.04f, cursorR.transform.forward);

            Ray rayL = new Ray(cursorL.transform.position + cursorL.transform.forward * -0.04f, cursorL.transform.forward);

            RaycastHit hitR;

            RaycastHit hitL;

            // Targets change only when both rays hit; if either misses, both keep their last
            // objects.
            if (Physics.Raycast(rayR, out hitR, 1f) && Physics.Raycast(rayL, out hitL, 1f))
            {

                targetObjR = hitR.collider.gameObject;
                targetObjL = hitL.collider.gameObject;
            }

            float moveHorizontal = Input.GetAxis(horizontal);
            float moveVertical = Input.GetAxis(vertical);

            // Translate moves in local space by axis times deltaTime times 0.01. At full
            // deflection and 50 fps, that is 0.0002 units a frame, or 0.01 units a second.
            cursorR.transform.Translate(new Vector3(moveHorizontal, moveVertical, 0f) * Time.deltaTime * 0.01f);
            cursorL.transform.Translate(new Vector3(moveHorizontal, moveVertical, 0f) * Time.deltaTime * 0.01f);
        }
    }
}
