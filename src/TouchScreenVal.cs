using UnityEngine;

/// <summary>
/// An on-screen touch control over a screen rect, in pixels from the bottom-left as touches give
/// them. It keeps no state: each call reads the frame's touches.
/// </summary>
[System.Serializable]
public class TouchScreenVal
{
	public Rect Area;
	public Texture2D Texture;

	// A finger over the control, its edges included.
	bool IsOn(Touch touch)
	{
		Vector2 centre = Area.center;
		return Mathf.Abs(touch.position.x - centre.x) <= Area.width / 2 && Mathf.Abs(touch.position.y - centre.y) <= Area.height / 2;
	}

	bool IsDownOn(Touch touch)
	{
		return touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && IsOn(touch);
	}

	public bool OnTouchPress()
	{
		foreach (Touch touch in Input.touches) {
			if (IsDownOn(touch)) { return true; }
		}
		return false;
	}

	/// <summary>True on the frame a finger that was on the control lifts.</summary>
	public bool OnTouchRelease()
	{
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Ended && IsOn(touch)) { return true; }
		}
		return false;
	}

	/// <summary>The finger's offset from the centre, -1 to 1 a side, zero with no finger; normalized
	/// gives the direction alone, of length 1.</summary>
	public Vector2 OnTouchDirection(bool normalized)
	{
		foreach (Touch touch in Input.touches) {
			if (IsDownOn(touch)) {
				Vector2 offset = new Vector2((touch.position.x - Area.center.x) / (Area.width / 2), (touch.position.y - Area.center.y) / (Area.height / 2));
				return normalized ? offset.normalized : offset;
			}
		}
		return Vector2.zero;
	}

	public void Draw()
	{
		// GUI rects count from the top-left.
		GUI.DrawTexture(new Rect(Area.x, Screen.height - Area.yMax, Area.width, Area.height), Texture);
	}
}
