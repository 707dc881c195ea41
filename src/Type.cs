using UnityEngine;

/// <summary>
/// What an enemy or a dropped item is: the name shown in the battle log and the chance, in percent,
/// that DropList keeps it when it is rolled.
/// </summary>
public class Type : MonoBehaviour
{
    public string name;
    public int chanceDrop;
}
