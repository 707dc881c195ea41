// Stand-in for UnityChan's spring bone components (UnityChan.SpringBone, UnityChan.SpringManager): only
// the bone's springForce and the manager's list of bones, which RandomWind writes to.
using UnityEngine;

namespace UnityChan
{
    public class SpringBone : MonoBehaviour
    {
        public Vector3 springForce;
    }

    public class SpringManager : MonoBehaviour
    {
        public SpringBone[] springBones;
    }
}
