// Stand-in for the phone's gyroscope: "head nod" and "head shake" turn the VR rig's head down and up,
// or left and right, over a moment of game time, as a user wearing the headset would.
using UnityEngine;

namespace VrPlayer.Player
{
    public static class Head
    {
        const float Angle = 25f;
        const float Seconds = 0.8f;

        public static void Move(bool nod)
        {
            Transform head = BaseVRModule.SetupVRModule().HeadObj;
            int frames = Mathf.RoundToInt(Seconds / EngineLoop.FrameStep);
            for (int i = 1; i <= frames; i++)
            {
                // One full swing each way and back: 0 → +A → -A → 0.
                float a = Angle * Mathf.Sin(2f * Mathf.PI * i / frames);
                head.localRotation = nod ? Quaternion.Euler(a, 0, 0) : Quaternion.Euler(0, a, 0);
                EngineLoop.Step();
            }
            head.localRotation = Quaternion.identity;
        }
    }
}
