// Stands in for UnityEngine.Touch and TouchPhase: one finger on the screen, as the host reports it.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float radius { get; set; }

        /// <summary>Host entry, not Unity API: a touch of the given finger at a screen position.</summary>
        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            rawPosition = position;
            deltaPosition = Vector2.zero;
            deltaTime = 0f;
            tapCount = 1;
            this.phase = phase;
            type = TouchType.Direct;
            pressure = 1f;
            radius = 0f;
        }
    }
}
