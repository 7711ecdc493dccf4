/*
 * Deactivates this GameObject at Start when SystemInfo.deviceModel exactly equals any entry of
 * m_androidDeviceNames; matching is case-sensitive and stops at the first hit.
 */
using com.bravavel.ActionChain;
using UnityEngine;

public class DisableForDevices : MonoBehaviour
{
    public UnityEngine.iOS.DeviceGeneration[] m_iOSDeviceGenerations;
    public string[] m_androidDeviceNames;

    void Start()
    {
        foreach (string deviceName in m_androidDeviceNames)
        {
            if (SystemInfo.deviceModel == deviceName)
            {
                gameObject.SetActive(false);
                break;
            }
        }
    }
}
