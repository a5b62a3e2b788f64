// Replacement for the outside 2D Toolkit UI parts: the UI manager that turns the engine's touches
// into presses on the item under the finger, UI items with down/up/click events and messages to a
// target, tween items that scale on press, and scrollable areas that drag, overshoot, coast, fire
// OnScroll/OnScrollRunning and settle.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = string.Empty;
    public string SendMessageOnUpMethodName = string.Empty;
    public string SendMessageOnClickMethodName = string.Empty;
    /// <summary>Presses on child items also press this one.</summary>
    public bool registerPressFromChildren;

    public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem;

    void Fire(Action<tk2dUIItem> e, string method)
    {
        e?.Invoke(this);
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, this);
    }

    internal void Press() { Fire(OnDownUIItem, SendMessageOnDownMethodName); }
    internal void Release() { Fire(OnUpUIItem, SendMessageOnUpMethodName); }
    internal void Click() { Fire(OnClickUIItem, SendMessageOnClickMethodName); }

    public void SimulateClick()
    {
        Press();
        Release();
        Click();
    }
}

/// <summary>Raycasts each new touch from the main camera and presses the item it hits.</summary>
public class tk2dUIManager : MonoBehaviour
{
    readonly List<tk2dUIItem> pressed = new List<tk2dUIItem>();

    static tk2dUIItem ItemAt(Vector2 screen)
    {
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(screen), out RaycastHit hit)) return null;
        tk2dUIItem item = hit.collider.gameObject.GetComponent<tk2dUIItem>();
        return item != null && item.isActiveAndEnabled ? item : null;
    }

    void Update()
    {
        if (Input.touchCount == 0) return;
        // Only the first touch is read, whereas 2D Toolkit's UI manager can also follow the mouse
        // and several touches at once.
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            pressed.Clear();
            tk2dUIItem hit = ItemAt(touch.position);
            if (hit == null) return;
            pressed.Add(hit);
            for (Transform t = hit.transform.parent; t != null; t = t.parent)
            {
                tk2dUIItem parent = t.gameObject.GetComponent<tk2dUIItem>();
                if (parent != null && parent.isActiveAndEnabled && parent.registerPressFromChildren) pressed.Add(parent);
            }
            foreach (tk2dUIItem item in pressed.ToArray()) if (item != null) item.Press();
        }
        else if (touch.phase == TouchPhase.Ended && pressed.Count > 0)
        {
            var items = pressed.ToArray();
            pressed.Clear();
            foreach (tk2dUIItem item in items) if (item != null) item.Release();
            if (items[0] != null && items[0].isActiveAndEnabled && ItemAt(touch.position) == items[0]) items[0].Click();
        }
    }
}

public class tk2dUITweenItem : MonoBehaviour
{
    public Vector3 onDownScale = new Vector3(0.9f, 0.9f, 0.9f);
    public Vector3 onUpScale = Vector3.one;
    public float tweenDuration = 0.1f;

    void Awake()
    {
        tk2dUIItem item = GetComponent<tk2dUIItem>();
        // Scales through a DOTween tween, whereas 2D Toolkit's tween item runs its own scale
        // animation.
        item.OnDownUIItem += delegate { transform.DOScale(onDownScale, tweenDuration); };
        item.OnUpUIItem += delegate { transform.DOScale(onUpScale, tweenDuration); };
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }
    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;
    public tk2dUIItem backgroundUIItem;
    public GameObject SendMessageTarget;
    public string SendMessageOnScrollMethodName = string.Empty;
    [SerializeField] float contentLength;
    [SerializeField] float visibleAreaLength = 10;

    public event Action<tk2dUIScrollableArea> OnScroll;
    /// <summary>While the content moves on its own: (area, speed in units a frame, whether it is
    /// still coasting from a swipe).</summary>
    public event Action<tk2dUIScrollableArea, float, bool> OnScrollRunning;

    bool dragging, swiping, springing;
    float lastFinger, velocity;

    public float ContentLength { get { return contentLength; } set { contentLength = value; } }
    public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; } }
    float Max { get { return Math.Max(0, contentLength - visibleAreaLength); } }

    float Value
    {
        get { Vector3 p = contentContainer.transform.localPosition; return scrollAxes == Axes.YAxis ? p.y : -p.x; }
        set
        {
            Vector3 p = contentContainer.transform.localPosition;
            if (scrollAxes == Axes.YAxis) p.y = value; else p.x = -value;
            contentContainer.transform.localPosition = p;
        }
    }

    void Awake()
    {
        if (backgroundUIItem == null) backgroundUIItem = GetComponent<tk2dUIItem>();
        backgroundUIItem.OnDownUIItem += delegate
        {
            if (!enabled || Input.touchCount == 0) return;
            stop();
            dragging = true;
            lastFinger = Finger();
        };
        backgroundUIItem.OnUpUIItem += delegate
        {
            if (!enabled || !dragging) return;
            dragging = false;
            if (Value < 0 || Value > Max) springing = true;
            else if (Math.Abs(velocity) > 0.01f) swiping = true;
            else OnScrollRunning?.Invoke(this, 0, false);
        };
    }

    float Finger()
    {
        Vector3 w = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        Vector3 s = transform.lossyScale;
        return scrollAxes == Axes.YAxis ? w.y / s.y : -w.x / s.x;
    }

    void Scrolled()
    {
        OnScroll?.Invoke(this);
        if (SendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnScrollMethodName)) SendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this);
    }

    void Update()
    {
        if (dragging)
        {
            if (Input.touchCount == 0) return;
            float f = Finger();
            velocity = f - lastFinger;
            lastFinger = f;
            if (velocity != 0) { Value += velocity; Scrolled(); }
        }
        else if (springing)
        {
            float target = Math.Min(Math.Max(Value, 0), Max);
            Value += (target - Value) * 0.25f;
            if (Math.Abs(target - Value) < 0.01f) { Value = target; springing = false; }
            Scrolled();
        }
        else if (swiping)
        {
            Value += velocity;
            velocity *= 0.9f;
            Scrolled();
            if (Value < 0 || Value > Max) { swiping = false; springing = true; return; }
            if (Math.Abs(velocity) < 0.01f) { swiping = false; velocity = 0; OnScrollRunning?.Invoke(this, 0, false); }
            else OnScrollRunning?.Invoke(this, velocity, true);
        }
    }

    void OnDisable()
    {
        dragging = false;
        stop();
    }

    /// <summary>Ends any coasting or springing back.</summary>
    public void stop()
    {
        swiping = springing = false;
        velocity = 0;
    }

    public void SetScrollPercentWithoutEvent(float percent)
    {
        stop();
        Value = percent * Max;
    }
}
