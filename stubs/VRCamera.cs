// Stand-in for the VR headset SDK's VRCamera component: only the two drift-correction flags the menu
// reads and flips.
using UnityEngine;

public class VRCamera : MonoBehaviour
{
    public bool useAntiDrift;
    public bool useCompassForAntiDrift;
}
