/*
 * Plain data holder: item names and descriptions as strings, plus one float, set in the inspector.
 */
using UnityEngine;


public class Item : MonoBehaviour
{
    public string sprite;
    public string prefab;
    public string type;
    public string typeWeapon;
    public float respTime;
    public string nameItem;
    [TextArea]
    public string info;
}
