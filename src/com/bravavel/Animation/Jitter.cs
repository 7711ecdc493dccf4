/*
 * Behavior that never completes and on each update returns m_base plus uniform noise within
 * strength: base 10 and strength 2 give values from 8 to 12.
 */
using UnityEngine;
using System;


/// =========================================
/// Jitter
/// =========================================
namespace com.bravavel.Animation{
public class Jitter : IBehavior
{
    public float m_base;
    public float strength;
    public Jitter(float nBase, float strength)
    {
        this.m_base= nBase;
        this.strength = strength;
    }
    public float update(float dt)
    {
        return m_base + UnityEngine.Random.value * 2 * strength - strength;
    }

    public bool isComplete()
    {
        return false;
    }    
} 
}
