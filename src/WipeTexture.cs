using UnityEngine;

/// <summary>
/// Wipe input. This object is the wipe plane, a quad in its local XY plane covered by a texture of
/// m_textureWidth by m_textureHeight texels, (0, 0) at its bottom-left corner: the space in which
/// the WipeSections give their areas. While enabled, the pointer (the first touch, else the mouse
/// while Fire1 is held) is followed across the plane, and each section whose area the stroke passes
/// over is wiped.
/// </summary>
public class WipeTexture : MonoBehaviour
{
	public int m_textureWidth = 512;
	public int m_textureHeight = 512;
	public WipeSection[] m_wipeSections;

	private bool _stroking;
	private Vector2 _lastPoint;

	void Update()
	{
		Vector2 point;
		if (!PointerOnPlane(out point))
		{
			_stroking = false;
			return;
		}

		// The stroke runs from last frame's point, so a fast swipe still wipes what lies between.
		Vector2 from = _stroking ? _lastPoint : point;
		foreach (WipeSection section in m_wipeSections)
		{
			if (!section.wiped && Covers(section, from, point))
			{
				section.wiped = true;
			}
		}

		_lastPoint = point;
		_stroking = true;
	}

	void OnDisable()
	{
		_stroking = false;
	}

	/// <summary>
	/// Wipes every section not yet wiped; each still signals once.
	/// </summary>
	public void WipeComplete()
	{
		foreach (WipeSection section in m_wipeSections)
		{
			if (!section.wiped)
			{
				section.wiped = true;
			}
		}
	}

	/// <summary>
	/// Where the pointer's ray meets the plane, in texels; false with no pointer down.
	/// </summary>
	private bool PointerOnPlane(out Vector2 point)
	{
		Vector3 screenPoint;
		if (Input.touchCount > 0)
		{
			screenPoint = Input.GetTouch(0).position;
		}
		else if (Input.GetButton("Fire1"))
		{
			screenPoint = Input.mousePosition;
		}
		else
		{
			point = Vector2.zero;
			return false;
		}

		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		Vector3 normal = transform.forward;
		float distance = Vector3.Dot(transform.position - ray.origin, normal) / Vector3.Dot(ray.direction, normal);
		Vector3 local = transform.InverseTransformPoint(ray.GetPoint(distance));
		point = new Vector2((local.x + 0.5f) * m_textureWidth, (local.y + 0.5f) * m_textureHeight);
		return true;
	}

	/// <summary>
	/// A circle section is centred on its texel with m_wipeRadius; a rect section spans
	/// m_wipeWidth by m_wipeHeight centred on it.
	/// </summary>
	private static bool Covers(WipeSection section, Vector2 from, Vector2 to)
	{
		Vector2 centre = new Vector2(section.m_textureX, section.m_textureY);

		CircleWipeSection circle = section as CircleWipeSection;
		if (circle != null)
		{
			Vector2 stroke = to - from;
			float along = stroke.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(centre - from, stroke) / stroke.sqrMagnitude) : 0f;
			return Vector2.Distance(from + stroke * along, centre) <= circle.m_wipeRadius;
		}

		RectWipeSection rect = (RectWipeSection)section;
		Vector2 half = new Vector2(rect.m_wipeWidth, rect.m_wipeHeight) * 0.5f;
		return StrokeCrossesRect(from, to, centre - half, centre + half);
	}

	/// <summary>
	/// Cuts the stroke against each side of the rect in turn; whatever is left lies inside it.
	/// </summary>
	private static bool StrokeCrossesRect(Vector2 from, Vector2 to, Vector2 min, Vector2 max)
	{
		Vector2 stroke = to - from;
		float enter = 0f;
		float exit = 1f;
		return Clip(-stroke.x, from.x - min.x, ref enter, ref exit)
			&& Clip(stroke.x, max.x - from.x, ref enter, ref exit)
			&& Clip(-stroke.y, from.y - min.y, ref enter, ref exit)
			&& Clip(stroke.y, max.y - from.y, ref enter, ref exit);
	}

	/// <summary>
	/// One side: the stroke's part at fractions enter to exit is narrowed to the side's inner
	/// half-plane, step * t &lt;= room; false once nothing is left.
	/// </summary>
	private static bool Clip(float step, float room, ref float enter, ref float exit)
	{
		if (step == 0f)
		{
			return room >= 0f;
		}

		float t = room / step;
		if (step < 0f)
		{
			if (t > exit)
			{
				return false;
			}
			enter = Mathf.Max(enter, t);
		}
		else
		{
			if (t < enter)
			{
				return false;
			}
			exit = Mathf.Min(exit, t);
		}
		return true;
	}
}
