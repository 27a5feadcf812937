// Stand-in for the touch controls asset's input (ControlFreak2.CF2Input): reads UnityEngine.Input.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}
