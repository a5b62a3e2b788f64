// Replacement for the outside 2D Toolkit sprite parts: sprites and sliced sprites (which sprite is
// set, colour, size), sprite animators (frame played), camera anchors (pin an object to a point of
// the camera's view) and the UI mask. Nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public string spriteName = string.Empty;
    public Color color = Color.white;

    public bool SetSprite(string name)
    {
        spriteName = name;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    /// <summary>Size in pixels (100 to a world unit).</summary>
    public Vector2 dimensions;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public int CurrentFrame;
    public bool Playing;

    public void PlayFromFrame(int frame)
    {
        CurrentFrame = frame;
        Playing = true;
    }

    public void StopAndResetFrame()
    {
        CurrentFrame = 0;
        Playing = false;
    }
}

/// <summary>Keeps its object at a point of the camera's view (0..1 on each axis) plus an offset.</summary>
public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera;
    public Vector2 anchorPoint = new Vector2(0.5f, 0.5f);
    public Vector2 anchorOffset;

    void Update() { ForceUpdateTransform(); }

    public void ForceUpdateTransform()
    {
        Camera cam = AnchorCamera != null ? AnchorCamera : Camera.main;
        Vector3 p = cam.ScreenToWorldPoint(new Vector3(anchorPoint.x * Screen.width, anchorPoint.y * Screen.height, 0));
        transform.position = new Vector3(p.x + anchorOffset.x, p.y + anchorOffset.y, transform.position.z);
    }
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1, 1);

    /// <summary>Sizes the mask's renderer to the mask's size.</summary>
    public void Build()
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null) r.size = new Vector3(size.x, size.y, 0);
    }
}
