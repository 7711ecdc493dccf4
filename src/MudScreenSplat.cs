/*
 * Spawns a mud splat at a random size and place inside its parent's rect, then animates it and
 * removes it. Awake adds the Disposer and ActionChain that Start relies on. Start places the splat
 * and runs a single timed sequence that slides it down, stretches it, fades it and destroys it.
 */
using System;
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class MudScreenSplat : MonoBehaviour
{
	private Disposer _disposer;
	private ActionChain _chain;

	private void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
	}

	private void Start()
	{
		RectTransform parent = transform.parent.GetComponent<RectTransform>();
		
		// Each axis gets its own random factor between 3 and 4.5, so splats are both sized and
		// proportioned differently.
		transform.localScale = new Vector3(3 + UnityEngine.Random.value * 1.5f, 3 + UnityEngine.Random.value * 1.5f);
		// Random.value times the width, minus half the width, gives a range from -width/2 to
		// +width/2 around the parent's pivot. For example, with a width of 800 the x position
		// falls between -400 and 400; y works the same way with the height.
		transform.localPosition = new Vector3(UnityEngine.Random.value * parent.rect.width - parent.rect.width/2, UnityEngine.Random.value * parent.rect.height - parent.rect.height/2, 0);

		// In order: start the drift and stretch tweens, wait 1.25s, fade the alpha from 1 to 0
		// over a random 1 to 3 seconds, then destroy the splat.
		_disposer.add(_chain.run(new Sequence(
			new CallFunction(() => {
				// The splat sinks 100 units over 2.5s while, over 3s, its width eases to 80% and
				// its height to 120% of the values it has at this point.
				LeanTween.moveLocalY(gameObject, GetComponent<RectTransform>().localPosition.y - 100 , 2.5f).setEase(LeanTweenType.easeOutQuad);
				LeanTween.scaleX(gameObject, transform.localScale.x * 0.8f,3.0f).setEase(LeanTweenType.easeOutQuad);
				LeanTween.scaleY(gameObject, transform.localScale.y * 1.2f,3.0f).setEase(LeanTweenType.easeOutQuad);
			}),
			new Delay(1.25f),
			new PlayLTween(LeanTween.value(gameObject, SetAlpha, 1, 0, (UnityEngine.Random.value * 2) + 1)),
			new CallFunction(()=> {
				Destroy(gameObject);
			})
		)));
	}

	private void SetAlpha(float val)
	{
		Color col = transform.GetComponent<UnityEngine.UI.Image>().color;
		transform.GetComponent<UnityEngine.UI.Image>().color = new Color(col.r, col.g, col.b, val);
	}

	private void Update()
	{

	}
}
