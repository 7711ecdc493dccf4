/*
 * A WipeSection that adds a width and a height to the base's m_textureX and m_textureY.
 */
using UnityEngine;
using com.bravavel.util;

public class RectWipeSection : WipeSection 
{
	public int m_wipeWidth;
	public int m_wipeHeight;
}
