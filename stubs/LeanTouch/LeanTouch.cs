// Replacement for the outside Lean Touch library: the LeanTouch component in the scene reads the
// engine's touches each frame and raises finger down/up/tap and gesture events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition, StartScreenPosition, ScreenDelta;
        public float StartTime;
        public int TapCount;

        /// <summary>
        /// Always casts from Camera.main; Lean Touch's GetRay takes an optional camera argument.
        /// </summary>
        public Ray GetRay() { return Camera.main.ScreenPointToRay(ScreenPosition); }
    }

    public static class LeanGesture
    {
        /// <summary>The fingers' average movement in pixels this frame.</summary>
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
        {
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in fingers) sum += f.ScreenDelta;
            return fingers.Count == 0 ? sum : sum / fingers.Count;
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown, OnFingerUp, OnFingerTap;
        public static event Action<List<LeanFinger>> OnGesture;

        public float TapThreshold = 0.3f;
        public float SwipeThreshold = 50f;
        readonly List<LeanFinger> fingers = new List<LeanFinger>();
        float lastTapTime = -10;
        Vector2 lastTapPosition;
        int lastTapCount;

        void Update()
        {
            if (Input.touchCount == 0) return;
            // Only the first engine touch is read, so there is at most one finger and none from
            // the mouse; Lean Touch tracks every touch and can simulate a finger from the mouse.
            UnityEngine.Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                fingers.Clear();
                fingers.Add(new LeanFinger { ScreenPosition = touch.position, StartScreenPosition = touch.position, StartTime = Time.time });
                OnFingerDown?.Invoke(fingers[0]);
            }
            if (fingers.Count == 0) return;
            LeanFinger finger = fingers[0];
            finger.ScreenDelta = touch.position - finger.ScreenPosition;
            finger.ScreenPosition = touch.position;
            OnGesture?.Invoke(fingers);
            if (touch.phase != TouchPhase.Ended) return;
            fingers.Clear();
            OnFingerUp?.Invoke(finger);
            if (Time.time - finger.StartTime > TapThreshold || (touch.position - finger.StartScreenPosition).magnitude > SwipeThreshold) return;
            bool again = Time.time - lastTapTime <= TapThreshold * 2 && (touch.position - lastTapPosition).magnitude <= SwipeThreshold;
            finger.TapCount = lastTapCount = again ? lastTapCount + 1 : 1;
            lastTapTime = Time.time;
            lastTapPosition = touch.position;
            OnFingerTap?.Invoke(finger);
        }
    }
}
