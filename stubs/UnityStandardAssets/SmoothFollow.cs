// Stand-in for the standard assets' SmoothFollow camera (UnityStandardAssets.Utility): keeps facing its target.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;

        void LateUpdate()
        {
            if (target) transform.LookAt(target);
        }
    }
}
