/*
 * A WipeSection that adds one radius value to the base's m_textureX and m_textureY.
 */
using UnityEngine;

public class CircleWipeSection : WipeSection 
{
	public int m_wipeRadius;
}
