/*
 * Holds the wave direction for a captain position, which SpotTheCapnGame1 reads to pick its wave
 * trigger.
 */
using UnityEngine;

public class WaveSide : MonoBehaviour 
{
    public WaveDirectionEnum m_waveDirection;
}
