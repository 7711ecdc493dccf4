// Part of the engine stand-in (not a Unity API): puts the device and global engine state that the
// stand-ins keep in statics back to how a fresh start has it, for Host.Reset (tests).
namespace UnityEngine
{
    internal static class StandInState
    {
        internal static void Reset()
        {
            Input.ResetDevice();
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            Screen.SetResolution(1024, 768, true);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            QualitySettings.SetQualityLevel(3);
            EventSystems.EventSystem.Select(null);
            EventSystems.EventSystem.current = null;
        }
    }
}
