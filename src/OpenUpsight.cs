using UnityEngine;

/// <summary>
/// Opens an upsight message
/// </summary>
public class OpenUpsight : MonoBehaviour
{
    public void RequestAppOpen()
    {
        Upsight.requestAppOpen();
    }
}
