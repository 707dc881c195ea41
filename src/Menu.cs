/*
 * Runs the start menu. Two buttons flip the VRCamera anti-drift flags; each stores its new state
 * as a "true"/"false" PlayerPrefs string and swaps its icon. StartGame loads build scene 1, but
 * only after IsReady has been given true. Each child of keyChangeContent is a remap row. Its
 * "ValueKey" label shows the first input of the OverrideInput binding at the same index, with "2x
 * " added for two-entry bindings. Rows and bindings pair up only when their counts match.
 * ChangeInput marks one row as pending through count and turns capture on; Update then calls
 * OverrideInput.WaitButton every frame, relabels the row once its binding fills, and saves the
 * bindings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;


public class Menu : MonoBehaviour
{

    private OverrideInput overrideInput;

    private bool waitButton;
    private bool ready;
    public Image IAD, ICAD;
    public Sprite _true, _false;
    public GameObject VRCam;
    /// <summary>
    /// Lets Update label the rows once after every Start call has run, because Menu.Start may run
    /// before OverrideInput.Start has filled ListKeyA.
    /// </summary>
    private bool firstFrame = true;

    [SerializeField] List<Transform> keyChangeList = new List<Transform>();
    public GameObject keyChangeContent;
    /// <summary>
    /// Index of the row waiting for a new input; -1 means no remap is pending.
    /// </summary>
    public int count = -1;

    void Start()
    {
        PlayerPrefs.SetInt("buyT", 1);
        if (VRCam.GetComponent<VRCamera>().useAntiDrift == true)
        {
            IAD.sprite = _true;
        }
        else
        {
            IAD.sprite = _false;
        }
        if (VRCam.GetComponent<VRCamera>().useCompassForAntiDrift == true)
        {
            ICAD.sprite = _true;
        }
        else
        {
            ICAD.sprite = _false;
        }

        overrideInput = gameObject.GetComponent<OverrideInput>();

        if (keyChangeContent != null)
        {
            for (int i = 0; i < keyChangeContent.transform.childCount; i++)
            {
                keyChangeList.Add(keyChangeContent.transform.GetChild(i));
            }
            // If OverrideInput.Start has not run yet, ListKeyA is still empty and this load
            // changes nothing; OverrideInput.Start loads again itself.
            if (PlayerPrefs.HasKey("listLenghtSettingsKey"))
            {
                overrideInput.LoadSettingsKey();
            }
            for (int i = 0; i < keyChangeList.Count; i++)
            {
                List<string> listKey = new List<string>();
                // When the counts differ, listKey stays empty and the label is left for Update's
                // first-frame pass.
                if (overrideInput.ListKeyA.Count == keyChangeList.Count)
                {
                    listKey = overrideInput.ListKeyA[i];
                }
                if (listKey.Count != 0)
                {
                    keyChangeList[i].FindChild("ValueKey").gameObject.GetComponent<Text>().text = listKey[0];
                }
            }
        }
    }

    public void IsReady(bool value)
    {
        ready = value;
    }

    public void StartGame()
    {
        if (ready)
        {
            // Both times are DateTime.Now.ToString() text, so their format follows the current
            // culture.
            PlayerPrefs.SetString("startTime", DateTime.Now.ToString());
            PlayerPrefs.SetString("saveTime", DateTime.Now.ToString());
            SceneManager.LoadScene(1);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void BuyTime()
    {
        GetComponent<PurchaseManager>().BuyConsumable(0);
    }

    public void AntiDrift()
    {
        if (VRCam.GetComponent<VRCamera>().useAntiDrift == true)
        {
            VRCam.GetComponent<VRCamera>().useAntiDrift = false;
            PlayerPrefs.SetString("AntiDrift", "false");
            IAD.sprite = _false;
        }
        else
        {
            VRCam.GetComponent<VRCamera>().useAntiDrift = true;
            PlayerPrefs.SetString("AntiDrift", "true");
            IAD.sprite = _true;
        }
    }

    public void CompassAntiDrift()
    {
        if (VRCam.GetComponent<VRCamera>().useCompassForAntiDrift == true)
        {
            VRCam.GetComponent<VRCamera>().useCompassForAntiDrift = false;
            PlayerPrefs.SetString("CompassAntiDrift", "false");
            ICAD.sprite = _false;
        }
        else
        {
            VRCam.GetComponent<VRCamera>().useCompassForAntiDrift = true;
            PlayerPrefs.SetString("CompassAntiDrift", "true");
            ICAD.sprite = _true;
        }
    }

    public void Back(GameObject other)
    {
        other.SetActive(false);
    }

    public void OpenSettings(GameObject other)
    {
        other.SetActive(true);
    }

    void Update()
    {
        if (keyChangeContent != null)
        {


            if (firstFrame == true)
            {
                for (int i = 0; i < keyChangeList.Count; i++)
                {
                    List<string> listKey = new List<string>();
                    if (overrideInput.ListKeyA.Count == keyChangeList.Count)
                    {
                        listKey = overrideInput.ListKeyA[i];
                    }
                    if (listKey.Count != 0)
                    {
                        // Two entries are a two-press binding; for example, AttackUlta's default
                        // of button 2 twice reads "2x joystick button 2".
                        if (listKey.Count == 2)
                        {
                            keyChangeList[i].FindChild("ValueKey").gameObject.GetComponent<Text>().text = "2x " + listKey[0];
                        }
                        else
                        {
                            keyChangeList[i].FindChild("ValueKey").gameObject.GetComponent<Text>().text = listKey[0];
                        }
                    }
                    // Cleared inside the loop, so with no rows the pass is tried again each frame.
                    firstFrame = false;
                }
            }
        }
        overrideInput.WaitButton();
        if (count != -1)
        {
            // ChangeInput only sets count below ListKeyA.Count. The row keeps its prompt until
            // TimeButton fills the binding that ChangeInput cleared.
            if (overrideInput.ListKeyA[count].Count != 0)
            {
                List<string> listKey = overrideInput.ListKeyA[count];
                if (listKey.Count == 2)
                {
                    keyChangeList[count].FindChild("ValueKey").GetComponent<Text>().text = "2x " + listKey[0];
                }
                else
                {
                    keyChangeList[count].FindChild("ValueKey").GetComponent<Text>().text = listKey[0];
                }
                count = -1;
            }

            // Runs every frame while count is not -1, including the frame the row completes, so
            // the new binding is saved at once.
            overrideInput.SaveSettingsKey();
            overrideInput.WriteConsoleSaveKey();
        }

    }

    public void ChangeInput(GameObject other)
    {
        // A remap still waiting for its button keeps its row; a second row waits its turn.
        if (count != -1)
        {
            return;
        }

        Text text = other.GetComponent<Text>();
        text.text = "Нажмите кнопку";

        for (int i = 0; i < keyChangeList.Count; i++)
        {
            // The row is found by its label showing the prompt just written, so other must be a
            // row's ValueKey Text. Clearing the binding makes it the empty list that TimeButton
            // fills. If several rows show the prompt, the last one wins.
            if (keyChangeList[i].FindChild("ValueKey").GetComponent<Text>().text.Equals("Нажмите кнопку") && i < overrideInput.ListKeyA.Count)
            {
                overrideInput.ListKeyA[i].Clear();
                count = i;                
            }          
        }
        // Set even when no row matched; count then stays -1 and Update relabels nothing.
        overrideInput.WaitingButton = true;
    }


}
