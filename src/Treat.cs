/*
 * Hides a treat when it is consumed and emits VictorySignal once its first consume particle system
 * stops. Consume emits BoneConsumedSignal, turns off the renderers, stops the idle particle
 * systems and hides the optional blob shadow. It then plays every consume particle system and
 * starts a coroutine that polls the first one each frame.
 */
using UnityEngine;
using System.Collections;
using com.bravavel.util;

[RequireComponent(typeof(Collider))]
public class Treat : MonoBehaviour, IHaveAVictorySignal
{
	public ParticleSystem[] m_consumeParticleSystem;
	
	public Renderer[] m_renderers;
	public ParticleSystem[] m_particleSystems;
	
	public GameObject m_blobShadow;
	
	Signal _boneConsumedSignal = new Signal();
	Signal _victorySignal = new Signal();
	
	public Signal BoneConsumedSignal 
	{
		get
		{
			return _boneConsumedSignal;
		}
	}
	
	public Signal VictorySignal 
	{
		get
		{
			return _victorySignal;
		}
	}
	
	public void Consume()
	{
		BoneConsumedSignal.emit();
		
		foreach(Renderer r in m_renderers)
			r.enabled = false;
		
		foreach(ParticleSystem p in m_particleSystems)
			p.Stop();
		
		if(m_blobShadow != null)
			m_blobShadow.SetActive(false);
		
		for(int i = 0; i < m_consumeParticleSystem.Length; i++)
			m_consumeParticleSystem[i].Play();
		
		// Started by name, so the string must match the coroutine method name.
		StartCoroutine("WaitForParticleSystemStopCoroutine");
	}
	
	IEnumerator WaitForParticleSystemStopCoroutine()
	{
		// Only the first consume system is polled, so the others may still be playing when
		// VictorySignal fires; an empty array throws here.
		while(m_consumeParticleSystem[0].isPlaying)
			yield return null;
	
		VictorySignal.emit();
	}
}
