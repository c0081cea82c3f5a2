// Replacement for the Daikon Forge GUI plug-in, written from its callers: controls with visibility
// (hidden with a hidden parent control), size, a position relative to the parent control (top-left
// origin, y down) and a MouseUp event; Tap is the host's way to tap one. Nothing is drawn.
using UnityEngine;

public class dfMouseEventArgs
{
}

public class dfControl : MonoBehaviour
{
	public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);

	public event MouseEventHandler MouseUp;

	bool itsVisible = true;
	public float Width = 100;
	public float Height = 40;
	public Vector3 RelativePosition;

	dfControl Parent
	{
		get { return transform.parent == null ? null : transform.parent.GetComponent<dfControl>(); }
	}

	public bool IsVisible
	{
		get { return itsVisible && gameObject.activeInHierarchy && (Parent == null || Parent.IsVisible); }
		set { itsVisible = value; }
	}

	public Rect GetScreenRect()
	{
		Vector3 aPosition = RelativePosition;
		for (dfControl aParent = Parent; aParent != null; aParent = aParent.Parent)
			aPosition = aPosition + aParent.RelativePosition;
		return new Rect(aPosition.x, aPosition.y, Width, Height);
	}

	/// <summary>A tap of the host: a visible control raises MouseUp.</summary>
	public bool Tap()
	{
		if (!IsVisible)
			return false;
		if (MouseUp != null)
			MouseUp(this, new dfMouseEventArgs());
		return true;
	}
}

public class dfButton : dfControl
{
}

public class dfLabel : dfControl
{
	public string Text = "";
}

public class dfSprite : dfControl
{
	public string SpriteName;
	public Color Color = Color.white;
}
