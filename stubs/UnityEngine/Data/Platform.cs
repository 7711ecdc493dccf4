// Stands in for UnityEngine.TouchScreenKeyboard and UnityEngine.iOS: the on-screen keyboard (it
// keeps its text; nothing is typed) and the iOS device generations (Unity's values: inspector
// arrays store them as numbers).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4,
        PhonePad = 5, NamePhonePad = 6, EmailAddress = 7,
    }

    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard s_current;

        public static bool hideInput { get; set; }

        public string text { get; set; }
        public bool active { get; set; }
        public TouchScreenKeyboardType type { get; private set; }

        TouchScreenKeyboard(string text, TouchScreenKeyboardType type)
        {
            this.text = text ?? "";
            this.type = type;
            active = true;
        }

        /// <summary>
        /// Every argument but text and keyboardType is ignored, and the keyboard stays active with
        /// its starting text until the caller changes them, since nothing is typed; on a device the
        /// player edits text, and closing the keyboard clears active.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            s_current = new TouchScreenKeyboard(text, keyboardType);
            return s_current;
        }
    }
}

namespace UnityEngine.iOS
{
    public enum DeviceGeneration
    {
        Unknown = 0,
        iPhone = 1,
        iPhone3G = 2,
        iPhone3GS = 3,
        iPodTouch1Gen = 4,
        iPodTouch2Gen = 5,
        iPodTouch3Gen = 6,
        iPad1Gen = 7,
        iPhone4 = 8,
        iPodTouch4Gen = 9,
        iPad2Gen = 10,
        iPhone4S = 11,
        iPad3Gen = 12,
        iPhone5 = 13,
        iPodTouch5Gen = 14,
        iPadMini1Gen = 15,
        iPad4Gen = 16,
        iPhone5C = 17,
        iPhone5S = 18,
        iPadAir1 = 19,
        iPadMini2Gen = 20,
        iPhone6 = 21,
        iPhone6Plus = 22,
        iPadMini3Gen = 23,
        iPadAir2 = 24,
        iPhone6S = 25,
        iPhone6SPlus = 26,
        iPadPro1Gen = 27,
        iPadMini4Gen = 28,
        iPhoneUnknown = 10001,
        iPadUnknown = 10002,
        iPodTouchUnknown = 10003,
    }
}
