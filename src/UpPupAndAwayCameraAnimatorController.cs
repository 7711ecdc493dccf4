/*
 * Switches which of two pose objects shows its Chase_Base and ChaseLauncher/Launcher_Base
 * children. TransitionToReload shows them on the reload pose and hides them on the shoot pose, and
 * TransitionToShoot does the reverse, so after either call only one pose shows those parts.
 */
using UnityEngine;

public class UpPupAndAwayCameraAnimatorController : MonoBehaviour
{
    public GameObject m_chasePoseShoot;
    public GameObject m_chasePoseReload;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each child is looked up by name on every call.
    /// </summary>
    public void TransitionToReload()
    {
        m_chasePoseShoot.transform.FindChild("Chase_Base").gameObject.SetActive(false);
        m_chasePoseReload.transform.FindChild("Chase_Base").gameObject.SetActive(true);
        m_chasePoseShoot.transform.FindChild("ChaseLauncher").FindChild("Launcher_Base").gameObject.SetActive(false);
        m_chasePoseReload.transform.FindChild("ChaseLauncher").FindChild("Launcher_Base").gameObject.SetActive(true);
    }

    public void TransitionToShoot()
    {
        m_chasePoseShoot.transform.FindChild("Chase_Base").gameObject.SetActive(true);
        m_chasePoseReload.transform.FindChild("Chase_Base").gameObject.SetActive(false);
        m_chasePoseShoot.transform.FindChild("ChaseLauncher").FindChild("Launcher_Base").gameObject.SetActive(true);
        m_chasePoseReload.transform.FindChild("ChaseLauncher").FindChild("Launcher_Base").gameObject.SetActive(false);
    }
}
