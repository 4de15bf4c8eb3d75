// Stand-in for Unity's Standard Assets cross-platform input: the axes come from the keyboard (A/D, W/S).
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            switch (name)
            {
                case "Horizontal":
                    return (Input.GetKey(KeyCode.D) ? 1f : 0f) - (Input.GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical":
                    return (Input.GetKey(KeyCode.W) ? 1f : 0f) - (Input.GetKey(KeyCode.S) ? 1f : 0f);
                default:
                    return 0f;
            }
        }
    }
}

namespace UnityStandardAssets.Utility
{
    // the namespace only needs to exist
    static class Namespace { }
}
