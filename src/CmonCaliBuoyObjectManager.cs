/*
 * Shows one of three objects on a buoy and plays its exit. UpdateObjectIndex activates only the
 * chosen entry, and PlayObjectExitAnimation starts that object's own exit: a PlayAndComplete, a
 * Dive trigger, or an IceJump trigger. The first two connect their completion to
 * ExitAnimationComplete and schedule a water splash. ExitAnimationComplete emits
 * exitAnimationCompleteSignal and destroys the object shortly after, except for CALI, which
 * CaliJumpComplete moves before finishing the same way.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class CmonCaliBuoyObjectManager : MonoBehaviour {
    public Signal exitAnimationCompleteSignal = new Signal();
    public SoundFXPlayer m_soundFXPlayer;
    public GameObject[] m_objectsInBuoy;
    public AudioClip m_characterSplashSFX;
    public ParticleSystem m_splashParticles;

    /// <summary>
    /// -1 means nothing chosen yet; PlayObjectExitAnimation then matches no case and does nothing.
    /// </summary>
    private int _currentObjectIndex = -1;
    /// <summary>
    /// The enum values 0, 1 and 2 are used directly as indexes into m_objectsInBuoy.
    /// </summary>
    enum BuoyObjects {
        SNOW_KITTY,
        PENGUIN,
        CALI
    };

    private SignalConnection _signalConnection;

    public void UpdateObjectIndex (int index) {
        Debug.Log("CmonCaliBuoyObjectManager::UpdateObjectIndex() index:" + index);
        _currentObjectIndex = index;
        for (int i = 0; i < m_objectsInBuoy.Length; i++) {
            // Destroyed Unity objects compare equal to null, so entries removed by
            // DestroyCurrentObject are skipped.
            if (m_objectsInBuoy[i] != null) {
                m_objectsInBuoy[i].SetActive(i == _currentObjectIndex);
            }
        }
        if (_currentObjectIndex == (int)BuoyObjects.CALI) {
            m_objectsInBuoy[_currentObjectIndex].GetComponentInChildren<Animator>().SetTrigger("Smile");
        }
    }

    public void PlayObjectExitAnimation () {
        Debug.Log("CmonCaliBuoyObjectManager::PlayObjectExitAnimation() " + _currentObjectIndex);
        // Drops the previous object's completion connection so an earlier exit can't emit again
        // for the new one.
        if(_signalConnection != null) _signalConnection.dispose();
        switch(_currentObjectIndex) {
            case (int)BuoyObjects.SNOW_KITTY:
            PlayAndComplete playAndComplete = m_objectsInBuoy[_currentObjectIndex].GetComponent<PlayAndComplete>();
            _signalConnection = playAndComplete.CompletedSignal.connect(ExitAnimationComplete);
            playAndComplete.Play();
            // The splash delays (0.8 s here, 3.3 s for the penguin) time the sound and particles
            // after each exit starts.
            LeanTween.delayedCall(0.8f, SplashWater);
            break;

            case (int)BuoyObjects.PENGUIN:
            GenericAnimationComplete genericAnimationComplete = m_objectsInBuoy[_currentObjectIndex].GetComponent<GenericAnimationComplete>();
            _signalConnection = genericAnimationComplete.aniCompleteSignal.connect(ExitAnimationComplete);
            m_objectsInBuoy[_currentObjectIndex].GetComponent<Animator>().SetTrigger("Dive");
            genericAnimationComplete.transform.parent = null;
            LeanTween.delayedCall(3.3f, SplashWater);
            break;

            case (int)BuoyObjects.CALI:
            m_objectsInBuoy[_currentObjectIndex].GetComponentInChildren<Animator>().SetTrigger("IceJump");
            break;
        }
    }

    private void SplashWater () {
        m_soundFXPlayer.PlaySoundFXOneShot(m_characterSplashSFX, 1);
        m_splashParticles.Play();
    }

    private void ExitAnimationComplete () {
        Debug.Log("CmonCaliBuoyObjectManager::ExitAnimationComplete() _currentObjectIndex:" + _currentObjectIndex);
        if (_currentObjectIndex != (int)BuoyObjects.CALI) {
            // The 0.1 s delay lets listeners of the signal emitted below run before the object is
            // deactivated and destroyed.
            LeanTween.delayedCall(0.1f, DestroyCurrentObject);
        }
        exitAnimationCompleteSignal.emit();
    }

    private void DestroyCurrentObject () {
        m_objectsInBuoy[_currentObjectIndex].SetActive(false);
        Destroy(m_objectsInBuoy[_currentObjectIndex]);
    }

    private void CaliJumpComplete() {
        Debug.Log("CaliJumpComplete:"+m_objectsInBuoy[(int)BuoyObjects.CALI].transform.position);
        // Shifts the parent of the CALI object by a fixed offset, so its world position changes
        // while its local pose stays the same.
        m_objectsInBuoy[(int)BuoyObjects.CALI].transform.parent.position += new Vector3(-88.92f, 3.369f, 0); // Adjust for scene cut
        Debug.Log(" > "+m_objectsInBuoy[(int)BuoyObjects.CALI].transform.position);
        ExitAnimationComplete();
    }
}
