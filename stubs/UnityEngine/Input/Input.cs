// Stands in for UnityEngine.Input: the device state that the host sets (mouse, keys, touches,
// accelerometer, orientation). Presses are seen by GetKeyDown / GetButtonDown only during the frame after they happen. As on a phone, touches also drive the
// mouse (simulateMouseWithTouches): the first touch moves mousePosition and holds button 0.
// On a press of mouse button 0 the frame raycasts from Camera.main through the mouse position and
// sends OnMouseDown to the GameObject of the collider hit (a 3D one first, else a 2D one); on release OnMouseUp goes to the same
// object (and OnMouseUpAsButton when the pointer is still over it), as Unity does.
// The members marked "host entry" are not Unity API; Host.Frame calls BeginFrame and EndFrame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_pendingUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_frameDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_frameUp = new HashSet<KeyCode>();
        static readonly List<KeyCode> s_taps = new List<KeyCode>();
        static readonly List<KeyCode> s_releaseNext = new List<KeyCode>();

        static Touch[] s_touches = new Touch[0];
        static Touch[] s_pendingTouches;
        static readonly HashSet<int> s_tapFingers = new HashSet<int>();

        static Vector3 s_mousePosition;
        static Vector3 s_lastMousePosition;
        static Vector3 s_mouseDelta;
        static Vector3 s_acceleration;
        static DeviceOrientation s_orientation = DeviceOrientation.Unknown;
        static GameObject s_mouseTarget;
        static bool s_mouseByTouch;

        public static bool simulateMouseWithTouches { get; set; } = true;

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static Vector3 acceleration { get { return s_acceleration; } }
        public static DeviceOrientation deviceOrientation { get { return s_orientation; } }

        public static int touchCount { get { return s_touches.Length; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_touches[index];
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_frameDown.Contains(key); }

        public static bool GetButton(string buttonName)
        {
            if (buttonName == "Fire1" && AnyTouch(false)) return true;
            foreach (KeyCode k in ButtonKeys(buttonName)) if (GetKey(k)) return true;
            return false;
        }

        public static bool GetButtonDown(string buttonName)
        {
            if (buttonName == "Fire1" && AnyTouchIn(TouchPhase.Began)) return true;
            foreach (KeyCode k in ButtonKeys(buttonName)) if (GetKeyDown(k)) return true;
            return false;
        }

        static KeyCode[] ButtonKeys(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
                case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt };
                case "Fire3": return new[] { KeyCode.Mouse2, KeyCode.LeftCommand };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter };
                case "Cancel": return new[] { KeyCode.Escape };
                case "Horizontal": return new[] { KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.D, KeyCode.A };
                case "Vertical": return new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.W, KeyCode.S };
            }
            throw new ArgumentException("Input Button " + name + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
        }

        static bool AnyTouch(bool includeEnded)
        {
            foreach (Touch t in s_touches)
                if (includeEnded || (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)) return true;
            return false;
        }

        static bool AnyTouchIn(TouchPhase phase)
        {
            foreach (Touch t in s_touches) if (t.phase == phase) return true;
            return false;
        }

        /// <summary>Host entry, not Unity API: a left click at a screen position: pressed in the next
        /// frame, released in the frame after it.</summary>
        public static void Click(Vector3 position)
        {
            s_mousePosition = position;
            PressKey(KeyCode.Mouse0);
        }

        /// <summary>Host entry, not Unity API: holds (true) or releases (false) a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                if (s_held.Add(key)) s_pendingDown.Add(key);
            }
            else if (s_held.Remove(key))
            {
                s_pendingUp.Add(key);
            }
        }

        /// <summary>Host entry, not Unity API: a key press: down in the next frame, up in the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            SetKey(key, true);
            s_taps.Add(key);
        }

        /// <summary>Host entry, not Unity API: the touches of the next frame. A touch left as it is
        /// moves on by itself in later frames: Began/Moved become Stationary, Ended/Canceled go away.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_pendingTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            s_tapFingers.Clear();
        }

        /// <summary>Host entry, not Unity API: a one-finger tap: Began in the next frame, Ended in the
        /// frame after, gone after that.</summary>
        public static void Tap(Vector2 position)
        {
            SetTouches(new Touch(0, position, TouchPhase.Began));
            s_tapFingers.Add(0);
        }

        /// <summary>Host entry, not Unity API: the accelerometer reading (in g; a phone lying flat
        /// face up reads (0, 0, -1)). Zero until set, as in the editor.</summary>
        public static void SetAcceleration(Vector3 acceleration) { s_acceleration = acceleration; }

        /// <summary>Host entry, not Unity API: releases everything and clears all device state.</summary>
        public static void ResetDevice()
        {
            s_held.Clear(); s_pendingDown.Clear(); s_pendingUp.Clear();
            s_frameDown.Clear(); s_frameUp.Clear(); s_taps.Clear(); s_releaseNext.Clear();
            s_touches = new Touch[0];
            s_pendingTouches = null;
            s_tapFingers.Clear();
            s_mousePosition = s_lastMousePosition = s_mouseDelta = Vector3.zero;
            s_acceleration = Vector3.zero;
            s_orientation = DeviceOrientation.Unknown;
            s_mouseTarget = null;
            s_mouseByTouch = false;
            simulateMouseWithTouches = true;
        }

        // ---- frame ----

        /// Called by Host.Frame before the frame's scripts run.
        internal static void BeginFrame()
        {
            var released = new List<KeyCode>();
            foreach (KeyCode k in s_releaseNext) if (s_held.Remove(k)) released.Add(k);
            s_releaseNext.Clear();

            s_frameDown.Clear();
            s_frameUp.Clear();
            s_frameDown.UnionWith(s_pendingDown);
            s_frameUp.UnionWith(s_pendingUp);
            s_frameUp.UnionWith(released);
            s_pendingDown.Clear();
            s_pendingUp.Clear();
            s_releaseNext.AddRange(s_taps);
            s_taps.Clear();

            AdvanceTouches();

            if (simulateMouseWithTouches && s_touches.Length > 0)
            {
                Touch t = s_touches[0];
                s_mousePosition = t.position;
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    if (s_mouseByTouch && s_held.Remove(KeyCode.Mouse0)) s_frameUp.Add(KeyCode.Mouse0);
                    s_mouseByTouch = false;
                }
                else if (!s_held.Contains(KeyCode.Mouse0))
                {
                    s_held.Add(KeyCode.Mouse0);
                    s_frameDown.Add(KeyCode.Mouse0);
                    s_mouseByTouch = true;
                }
            }
            else if (s_mouseByTouch)
            {
                // The finger went away without an Ended phase.
                if (s_held.Remove(KeyCode.Mouse0)) s_frameUp.Add(KeyCode.Mouse0);
                s_mouseByTouch = false;
            }

            s_mouseDelta = s_mousePosition - s_lastMousePosition;
            s_lastMousePosition = s_mousePosition;

            SendMouseEvents();
        }

        /// Called by Host.Frame once the frame's scripts have run: presses are seen for one frame only.
        internal static void EndFrame()
        {
            s_frameDown.Clear();
            s_frameUp.Clear();
        }

        static void AdvanceTouches()
        {
            if (s_pendingTouches != null)
            {
                s_touches = s_pendingTouches;
                s_pendingTouches = null;
                return;
            }
            var next = new List<Touch>();
            foreach (Touch t in s_touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch n = t;
                n.deltaPosition = Vector2.zero;
                n.phase = s_tapFingers.Remove(t.fingerId) ? TouchPhase.Ended : TouchPhase.Stationary;
                next.Add(n);
            }
            s_touches = next.ToArray();
        }

        static void SendMouseEvents()
        {
            bool down = s_frameDown.Contains(KeyCode.Mouse0);
            bool up = s_frameUp.Contains(KeyCode.Mouse0);
            if (!down && !up) return;
            GameObject hit = PointedObject();
            if (down)
            {
                s_mouseTarget = hit;
                if (hit) Host.Send(hit, "OnMouseDown");
            }
            if (up)
            {
                GameObject target = s_mouseTarget;
                s_mouseTarget = null;
                if (target)
                {
                    Host.Send(target, "OnMouseUp");
                    if (hit == target) Host.Send(target, "OnMouseUpAsButton");
                }
            }
        }

        static GameObject PointedObject()
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            RaycastHit hit;
            Ray ray = cam.ScreenPointToRay(s_mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, Physics.DefaultRaycastLayers))
                return hit.collider.gameObject;
            // As in Unity, 2D colliders get the pointer too: one under the ray at its own depth.
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || ray.direction.z == 0f) continue;
                if (c.OverlapPoint(ray.GetPoint((c.transform.position.z - ray.origin.z) / ray.direction.z))) return c.gameObject;
            }
            return null;
        }
    }
}
