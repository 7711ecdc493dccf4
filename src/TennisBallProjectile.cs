/*
 * Tweens the object to a target over one second and then calls Destroy. If popOnLand is set and
 * TennisBall_Main is active, Destroy plays the AudioSource and Pop_Particle, hides the ball and
 * calls itself again a second later. That second call finds the ball inactive and removes the
 * GameObject, so a popped ball lives two seconds and an unpopped one lives one.
 */
using com.bravavel.ActionChain;
using com.bravavel.util;
using UnityEngine;

public class TennisBallProjectile : MonoBehaviour
{
    protected Disposer _disposer;
    protected ActionChain _chain;
    protected bool _popOnLand;

	// Use this for initialization
	void Start ()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
    }

    public void Launch(Vector3 target, bool popOnLand = true)
    {
        _popOnLand = popOnLand;
        LeanTween.move(gameObject, target, 1.0f);
        LeanTween.delayedCall(1.0f, Destroy);
    }

    private void Destroy()
    {
        if(transform.FindChild("TennisBall_Main").gameObject.activeInHierarchy && _popOnLand == true)
        {
            transform.GetComponent<AudioSource>().Play();
            transform.FindChild("Pop_Particle").GetComponent<ParticleSystem>().Play();
            transform.FindChild("TennisBall_Main").gameObject.SetActive(false);
            LeanTween.delayedCall(1.0f, Destroy);
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
}
