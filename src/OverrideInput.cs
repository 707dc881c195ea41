/*
 * Maps eight named actions to joystick input names, detects them from logged presses, and captures
 * and stores new bindings. Start builds ListKeyA, eight binding lists in ButtonName order, with a
 * parallel ListBoolKey of flags; it then adds defaults and loads any saved bindings. Outside the
 * start menu, Update logs button releases through DoubleClick and runs DelayReadClik one window at
 * a time. Each window clears the log and flags, waits 0.35 s, and flags every binding whose one or
 * two entries equal the log; GetButtonUp reads those flags. In the start menu, Menu clears a
 * binding, sets WaitingButton and calls WaitButton each frame. TimeButton then copies the log into
 * the empty binding and ends capture, and SaveSettingsKey writes what LoadSettingsKey reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OverrideInput : MonoBehaviour
{

    /// <summary>
    /// Set in Start to the number of bindings in ListKeyA, which is eight.
    /// </summary>
    public int count ;

    /// <summary>
    /// Holds the very list objects of the key fields below, so adding or clearing through either
    /// shows in both.
    /// </summary>
    List<List<string>> listKeyA = new List<List<string>>();

    /// <summary>
    /// A binding holds one input name, or two for a two-press binding matched within one read
    /// window.
    /// </summary>
    [SerializeField] List<string>   keyForvardA = new List<string>();

    [SerializeField] List<string>   keyBakvardA = new List<string>();
                     
    [SerializeField] List<string>   keyRightA   = new List<string>();

    [SerializeField] List<string>   keyLeftA    = new List<string>();

    [SerializeField] List<string>   keyUpA      = new List<string>();

    [SerializeField] List<string>   keyDownA    = new List<string>();

    [SerializeField] List<string>   keyRotateRightA = new List<string>();

    [SerializeField] List<string>   keyRotateLeftA  = new List<string>();

    [SerializeField] List<string>   keyMenuA    = new List<string>();

    [SerializeField] List<string>   keyAttackA  = new List<string>();

    [SerializeField] List<string>   keyAttackSpellA = new List<string>();

    [SerializeField] List<string>   keyAttackUltaA  = new List<string>();

    [SerializeField] List<string>   keyUseA    = new List<string>();

    private bool keyForvard;

    private bool keyBakvard;

    private bool keyRight;

    private bool keyLeft;

    private bool keyUp;

    private bool keyDown;

    private bool keyRotateRight;

    private bool keyRotateLeft;

    private bool keyMenu;

    private bool keyAttack;

    private bool keyAttackSpell;

    private bool keyAttackUlta;

    private bool keyUse;

    /// <summary>
    /// One detection flag per ListKeyA entry, in the same order; DelayReadClik sets them and
    /// GetButtonUp reads them.
    /// </summary>
    private List<bool> listBoolKey = new List<bool>();

    private bool getSave = true;

    /// <summary>
    /// Written between slots on save; on load, each of its two characters is a split separator.
    /// </summary>
    private string separators = "<>"; 

    /// <summary>
    /// Capture switch: set by Menu.ChangeInput through WaitingButton, cleared by TimeButton.
    /// </summary>
    private bool waitButton;

    /// <summary>
    /// True while no read window is running; DelayReadClik clears it outside the start menu so
    /// windows never overlap.
    /// </summary>
    private bool readyCoroutine = true;

    private bool doubClick;

    public void ClearKeyForvardA()
    {
        keyForvardA.Clear();
    }
    public void ClearKeyBakvardA()
    {
        keyBakvardA.Clear();
    }

    public void ClearKeyRightA()
    {
        keyRightA.Clear();
    }

    public void ClearKeyLeftA()
    {
        keyLeftA.Clear();
    }

    public void ClearKeyUpA()
    {
        keyUpA.Clear();
    }

    public void ClearKeyDownA()
    {
        keyDownA.Clear();
    }

    public void ClearKeyRotateRightA()
    {
        keyRotateRightA.Clear();
    }

    public void ClearKeyRotateLeftA()
    {
        keyRotateLeftA.Clear();
    }

    public void ClearKeyMenuA()
    {
        keyMenuA.Clear();
    }

    public void ClearKeyAttackAA()
    {
        keyAttackA.Clear();
    }

    public void ClearKeyAttackSpellA()
    {
        keyAttackSpellA.Clear();
    }

    public void ClearKeyAttackUltaA()
    {
        keyAttackUltaA.Clear();
    }

    public void ClearKeyUseA()
    {
        keyUseA.Clear();
    }

    public bool KeyForvard
    {
        get
        {
            return keyForvard;
        }

        set
        {
            keyForvard = value;
        }
    }

    public bool KeyBakvard
    {
        get
        {
            return keyBakvard;
        }

        set
        {
            keyBakvard = value;
        }
    }

    public bool KeyRight
    {
        get
        {
            return keyRight;
        }

        set
        {
            keyRight = value;
        }
    }

    public bool KeyLeft
    {
        get
        {
            return keyLeft;
        }

        set
        {
            keyLeft = value;
        }
    }

    public bool KeyUp
    {
        get
        {
            return keyUp;
        }

        set
        {
            keyUp = value;
        }
    }

    public bool KeyDown
    {
        get
        {
            return keyDown;
        }

        set
        {
            keyDown = value;
        }
    }

    public bool KeyRotateRight
    {
        get
        {
            return keyRotateRight;
        }

        set
        {
            keyRotateRight = value;
        }
    }

    public bool KeyRotateLeft
    {
        get
        {
            return keyRotateLeft;
        }

        set
        {
            keyRotateLeft = value;
        }
    }

    public bool KeyMenu
    {
        get
        {
            return keyMenu;
        }

        set
        {
            keyMenu = value;
        }
    }

    public bool KeyAttack
    {
        get
        {
            return keyAttack;
        }

        set
        {
            keyAttack = value;
        }
    }

    public bool KeyAttackSpell
    {
        get
        {
            return keyAttackSpell;
        }

        set
        {
            keyAttackSpell = value;
        }
    }

    public bool KeyAttackUlta
    {
        get
        {
            return keyAttackUlta;
        }

        set
        {
            keyAttackUlta = value;
        }
    }

    public bool KeyUse
    {
        get
        {
            return keyUse;
        }

        set
        {
            keyUse = value;
        }
    }

    /// <summary>
    /// Assigning a new list here drops the link to the key fields that Start set up.
    /// </summary>
    public List<List<string>> ListKeyA
    {
        get
        {
            return listKeyA;
        }

        set
        {
            listKeyA = value;
        }
    }

    public List<bool> ListBoolKey
    {
        get
        {
            return listBoolKey;
        }

        set
        {
            listBoolKey = value;
        }
    }

    /// <summary>
    /// Returns the press log list itself, so TimeButton and the read window clear the same list
    /// that DoubleClick fills.
    /// </summary>
    public List<string> PressLog
    {
        get
        {
            return doubleClick;
        }

        set
        {
            doubleClick = value;
        }
    }

    public List<string> KeyUseA
    {
        get
        {
            return keyUseA;
        }

        set
        {
            keyUseA = value;
        }
    }

    public List<string> KeyForvardA
    {
        get
        {
            return keyForvardA;
        }

        set
        {
            keyForvardA = value;
        }
    }

    public List<string> KeyBakvardA
    {
        get
        {
            return keyBakvardA;
        }

        set
        {
            keyBakvardA = value;
        }
    }

    public List<string> KeyRightA
    {
        get
        {
            return keyRightA;
        }

        set
        {
            keyRightA = value;
        }
    }

    public List<string> KeyLeftA
    {
        get
        {
            return keyLeftA;
        }

        set
        {
            keyLeftA = value;
        }
    }

    public List<string> KeyUpA
    {
        get
        {
            return keyUpA;
        }

        set
        {
            keyUpA = value;
        }
    }

    public List<string> KeyDownA
    {
        get
        {
            return keyDownA;
        }

        set
        {
            keyDownA = value;
        }
    }

    public List<string> KeyRotateRightA
    {
        get
        {
            return keyRotateRightA;
        }

        set
        {
            keyRotateRightA = value;
        }
    }

    public List<string> KeyRotateLeftA
    {
        get
        {
            return keyRotateLeftA;
        }

        set
        {
            keyRotateLeftA = value;
        }
    }

    public List<string> KeyMenuA
    {
        get
        {
            return keyMenuA;
        }

        set
        {
            keyMenuA = value;
        }
    }

    public List<string> KeyAttackA
    {
        get
        {
            return keyAttackA;
        }

        set
        {
            keyAttackA = value;
        }
    }

    public List<string> KeyAttackSpellA
    {
        get
        {
            return keyAttackSpellA;
        }

        set
        {
            keyAttackSpellA = value;
        }
    }

    public List<string> KeyAttackUltaA
    {
        get
        {
            return keyAttackUltaA;
        }

        set
        {
            keyAttackUltaA = value;
        }
    }

    public bool WaitingButton
    {
        get
        {
            return waitButton;
        }

        set
        {
            waitButton = value;
        }
    }

    void Start()
    {
        // The order of these Adds must match ButtonName and the ListBoolKey Adds below.
        listKeyA.Add(KeyForvardA);
        listKeyA.Add(KeyRightA);
        listKeyA.Add(KeyRotateRightA);
        listKeyA.Add(KeyMenuA);
        listKeyA.Add(KeyAttackA);
        listKeyA.Add(KeyAttackSpellA);
        listKeyA.Add(KeyAttackUltaA);
        listKeyA.Add(KeyUseA);
        count = ListKeyA.Count;

        // bool is a value type, so these entries are copies; later writes to KeyForvard and the
        // other bool properties never reach ListBoolKey.
        ListBoolKey.Add(KeyForvard);
        ListBoolKey.Add(KeyRight);
        ListBoolKey.Add(KeyRotateRight);
        ListBoolKey.Add(KeyMenu);
        ListBoolKey.Add(KeyAttack);
        ListBoolKey.Add(KeyAttackSpell);
        ListBoolKey.Add(KeyAttackUlta);
        ListBoolKey.Add(KeyUse);
        for (int i = 0; i < ListBoolKey.Count; i++)
        {
            ListBoolKey[i] = false;
        }


        // Defaults are added after ListKeyA is built, which works because it holds the same list
        // objects; each paired direction shares one axis name.
        KeyForvardA.Add("Axis2");
        // Backward, left, up and down are not in ListKeyA, so they keep these defaults: they are
        // never saved, loaded, remapped or matched.
        KeyBakvardA.Add("Axis2");
        KeyRightA.Add("Axis1");
        KeyLeftA.Add("Axis1");
        KeyUpA.Add("Axis3");
        KeyDownA.Add("Axis3");
        KeyRotateRightA.Add("Axis5");
        KeyRotateLeftA.Add("Axis5");
        KeyMenuA.Add("joystick button 3");
        KeyAttackA.Add("joystick button 1");
        KeyAttackSpellA.Add("joystick button 2");
        // Two entries make AttackUlta match two releases of button 2 in one window, while
        // AttackSpell's single entry matches only one.
        KeyAttackUltaA.Add("joystick button 2");
        KeyAttackUltaA.Add("joystick button 2");
        KeyUseA.Add("joystick button 0");

        // Saved bindings, if present, replace the defaults of all eight lists.
        LoadSettingsKey();
    }

    void Update()
    {
        // In-game, presses are logged and axis names are dropped from the press log; in the start
        // menu only WaitButton logs, while a capture runs.
        if (SceneManager.GetActiveScene().name != "StartMenu")
        {
            DoubleClick();
            // Removes at most the last copy of each axis name per frame.
            for (int i = 0; i < nameAxis.Length; i++)
            {
                if (PressLog.Count > 0)
                {                   
                    for (int j = PressLog.Count - 1; j >= 0; j--)
                    {
                        if (PressLog[j].Equals(nameAxis[i]))
                        {
                            PressLog.RemoveAt(j);
                            break;
                        }
                    }
                }
            }
        }

        // In the start menu, DelayReadClik returns without yielding and leaves this true, so it is
        // started every frame and does nothing.
        if (readyCoroutine)
        {
            StartCoroutine(DelayReadClik());
        }
    }    

    /// <summary>
    /// Values index ListBoolKey, so their order must stay that of Start's Adds.
    /// </summary>
    public enum ButtonName
    {
        KeyForvard, KeyRight, KeyRotateRight, KeyMenu, KeyAttack, KeyAttackSpell, KeyAttackUlta, KeyUse
    }

    /// <summary>
    /// Returns the flag set by the last read window. ListBoolKey is empty until Start runs, so an
    /// earlier call throws ArgumentOutOfRangeException.
    /// </summary>
    public bool GetButtonUp(ButtonName value)
    {
        return ListBoolKey[(int)value];
    }

    /// <summary>
    /// Appends each joystick button released this frame to the press log, and tracks one button for
    /// double presses. In the start menu it also logs every axis held past ±0.5. Returns the log
    /// itself.
    /// </summary>
    public List<string> DoubleClick()
    {

        for (int i = 0; i < nameButton.Length; i++)
        {
            if (Input.GetButtonUp(nameButton[i]))
            {
                // A release of a different button restarts the count for that button.
                if (nameButton[i] != onePushButton)
                {
                    onePushButton = nameButton[i];
                    clicked = 0;
                    clicktime = 0;
                }

                clicked++;
                // Every release is logged, double or not, so DelayReadClik's matching sees all of
                // them.
                doubleClick.Add(onePushButton);

                if (clicked == 1)
                {
                    clicktime = Time.time;
                }
            }

            // For example, releases of the tracked button at 5.0 s and 5.2 s give clicked 2 and a
            // gap of 0.2 < 0.3. The counters reset and the method returns early, skipping the
            // remaining buttons and the axis logging this frame.
            if (clicked > 1 && Time.time - clicktime < clickdelay && nameButton[i] == onePushButton)
            {
                clicked = 0;
                clicktime = 0;

                onePushButton = string.Empty;

                doubClick = true;

                return doubleClick;
            }
            else if (clicked > 2 && Time.time - clicktime > 0.4)
            {
                // A third release more than 0.4 s after the first resets the count; clicktime is
                // set again at the next first release.
                clicked = 0;
            }
        }
        if (SceneManager.GetActiveScene().name == "StartMenu")
        {
            for (int j = 0; j < nameAxis.Length; j++)
            {
                if (Input.GetAxis(nameAxis[j]) > 0.5 || Input.GetAxis(nameAxis[j]) < -0.5)
                {

                    // Logged on every frame the axis stays past the threshold, so a held stick
                    // repeats its name.
                    doubleClick.Add(nameAxis[j]);

                }

            }
        }
        

        doubClick = false;

        return doubleClick;
    }
    /// <summary>
    /// Axis names watched for logging, for removal from the in-game log, and for capture.
    /// </summary>
    string[] nameAxis = new string[] { "Axis1", "Axis2", "Axis3", "Axis5", "Axis6", "Axis7" };

    string[] nameButton = new string[] { "joystick button 0", "joystick button 1", "joystick button 2", "joystick button 3", "joystick button 4", "joystick button 5", "joystick button 6", "joystick button 7", "joystick button 8", "joystick button 9", "joystick button 10", "joystick button 11" };

    float clicked = 0;
    float clicktime = 0;
    /// <summary>
    /// Double-press window, in seconds.
    /// </summary>
    float clickdelay = 0.3f;

    string onePushButton;

    int countAxis = 0;

    /// <summary>
    /// The press log, exposed as PressLog and shown in the inspector.
    /// </summary>
    [SerializeField] List<string> doubleClick = new List<string>();


    /// <summary>
    /// While capture is on, the first key, or any logged press, starts TimeButton once;
    /// readyTimeButton blocks repeat starts until TimeButton has run.
    /// </summary>
    public void WaitButton()
    {
        if (waitButton)
        {
            DoubleClick();
            if (readyTimeButton == true && (Input.anyKey || PressLog.Count > 0))
            {                
                StartCoroutine(TimeButton());

                readyTimeButton = false;

            }
        }
    }

    bool readyTimeButton = true;

    /// <summary>
    /// One read window. Flags set at its end stay true only until OverrideInput's next Update
    /// starts a new window, so readers see them for about one frame.
    /// </summary>
    IEnumerator DelayReadClik()
    {
        if (SceneManager.GetActiveScene().name != "StartMenu")
        {
            readyCoroutine = false;

            doubleClick.Clear();

            for (int i = 0; i < ListBoolKey.Count; i++)
            {
                ListBoolKey[i] = false;
            }

            yield return new WaitForSeconds(0.35f);
        
            // Only the first two entries count. For example, [button 2, button 2, button 2]
            // becomes [button 2, button 2], which matches AttackUlta's default and not
            // AttackSpell's.
            if (doubleClick.Count > 2)
            {
                int i = 2;
                while (i < doubleClick.Count)
                {
                    doubleClick.RemoveAt(i);
                    if (doubleClick.Count == 2)
                    {
                        break;
                    }
                }
            }
        
            for (int i = 0; i < ListKeyA.Count; i++)
            {

                if (ListBoolKey.Count == ListKeyA.Count)
                {
                    List<string> listKey = ListKeyA[i];

                    // A match needs equal length and equal entries in order, so an empty log, or
                    // one longer than a binding, matches nothing.
                    if (listKey.Count == PressLog.Count)
                    {
                        if (PressLog.Count == 2)
                        {
                            if (listKey[0].Equals(PressLog[0]) && listKey[1].Equals(PressLog[1]))
                            {
                                ListBoolKey[i] = true;
                            }
                        }
                        else
                        {
                            if (PressLog.Count == 1)
                            {
                                if (listKey[0].Equals(PressLog[0]))
                                {
                                    ListBoolKey[i] = true;
                                }
                            }
                        }
                    }
               
                }
            
            }

            readyCoroutine = true;
        }
    }

    /// <summary>
    /// Runs once per capture attempt: waits 0.35 s for the log to gather, copies it into each empty
    /// binding, then ends capture.
    /// </summary>
    IEnumerator TimeButton()
    {
        yield return new WaitForSeconds(0.35f);

        // Nothing logged yet (a key still held): capture goes on and the next key starts it again.
        if (PressLog.Count == 0)
        {
            readyTimeButton = true;
            yield break;
        }

        for (int i = 0; i < ListKeyA.Count; i++)
        {
            // Only empty bindings are filled; Menu.ChangeInput cleared the one being remapped.
            if (ListKeyA[i].Count == 0 || ListKeyA[i] == null)
            {

                for (int j = 0; j < nameAxis.Length; j++)
                {
                    if (PressLog.Count > 0)
                    {

                        // An axis entry is stored alone: a held stick logged as [Axis1, Axis1,
                        // Axis1] binds just "Axis1".
                        if (PressLog[0].Equals(nameAxis[j]))
                        {
                            ListKeyA[i].Add(PressLog[0]);
                            PressLog.Clear();
                        }
                        else if (Array.IndexOf(nameAxis, PressLog[0]) < 0)
                        {
                            // One press or two, as a read window keeps its first two entries.
                            for (int k = 0; k < PressLog.Count && k < 2; k ++)
                            {

                                ListKeyA[i].Add(PressLog[k]);
                            }
                            PressLog.Clear();
                        }

                    }
                }

            }
            else
            {
                // Reached for each filled binding, so capture ends in the same run that fills the
                // empty one.
                WaitingButton = false;
                readyTimeButton = true;
            }
        }
    }

    /// <summary>
    /// Clears all eight lists first, so a repeated load never mixes saved entries with defaults or
    /// earlier ones. With no save, the lists keep what they hold.
    /// </summary>
    public void LoadSettingsKey()
    {
        if (PlayerPrefs.HasKey("listLenghtSettingsKey"))
        {
            foreach (List<string> listKey in ListKeyA)
            {
                listKey.Clear();

            }

            int listN = 0;

            // Saved data holds two slots per binding, with " " marking an empty slot.
            string[] savedKeys = PlayerPrefs.GetString("SettingsKey").Split(separators.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < PlayerPrefs.GetInt("listLenghtSettingsKey"); i++)
            {
                // Entries beyond the eighth binding or the end of the saved string are ignored.
                if (listN < ListKeyA.Count && i < savedKeys.Length)
                {
                    // The split drops only zero-length entries, so the " " marker survives and
                    // keeps slots paired: "Axis2<> <>" gives ["Axis2", " "], and the marker is
                    // then skipped.
                    if (savedKeys[i] != " ")
                    {
                        ListKeyA[listN].Add(savedKeys[i]);
                    }
                    // Slots 0 and 1 go to binding 0, slots 2 and 3 to binding 1, and so on.
                    if (i % 2 == 1)
                    {
                        listN++;
                    }
 
                }
            }
        }
    }
    /// <summary>
    /// Prints each saved slot to the Unity console, " " markers included.
    /// </summary>
    public void WriteConsoleSaveKey()
    {
        if (PlayerPrefs.HasKey("listLenghtSettingsKey"))
        {
            string[] savedKeys = PlayerPrefs.GetString("SettingsKey").Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < PlayerPrefs.GetInt("listLenghtSettingsKey"); i++)
            {
                if (i < savedKeys.Length)
                {
                    Debug.Log(savedKeys[i]);
                }
            }
        }
    }

    public void SaveSettingsKey()
    {
        // Two slots per binding: eight bindings give 16.
        PlayerPrefs.SetInt("listLenghtSettingsKey", ListKeyA.Count * 2);
        string inputKey = string.Empty;
        foreach (List<string> listKey in ListKeyA)
        {
            // Every list writes its pair, " " for an empty slot, so each loads into its own binding.
            if (listKey.Count == 2)
            {
                inputKey += listKey[0] + separators + listKey[1] + separators;
            }
            else
            {
                // A single entry is written followed by " "; an empty list, or one with more than
                // two entries, writes " " twice. For example, ["Axis1"] becomes "Axis1<> <>".
                inputKey += (listKey.Count == 1 ? listKey[0] : " ") + separators + " " + separators;
            }
        }
        PlayerPrefs.SetString("SettingsKey", inputKey);
    }
}
