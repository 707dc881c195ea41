using UnityEngine;

/// <summary>
/// Keeps the point the weapon trail is drawn from: the weapon's "Trail" child or the empty hand's.
/// </summary>
public class TrailWeapon : MonoBehaviour {
    public Transform trail;

    public void SetTrail(Transform point)
    {
        trail = point;
    }
}
