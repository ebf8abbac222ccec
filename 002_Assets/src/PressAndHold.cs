using UnityEngine;

/// <summary>
/// Repeats HoldForFunction while held, and each repeat comes sooner.
/// </summary>
public class PressAndHold : MonoBehaviour
{
    public EventDelegate HoldForFunction;

    private bool _pressed;
    private float _startTime;
    private float _holdTime;
    //delay in seconds before the first repeat
    private float _clickRateOrigin = 0.35f;  
    private float _clickRate;

    private UIDragScrollView _scrollViewItem;
    private bool _isInScrollView = false;

    void Awake()
    {
        //see if in a scroll view
        if (GetComponent<UIDragScrollView>() != null)
        {
            _scrollViewItem = GetComponent<UIDragScrollView>();
            _isInScrollView = true;
        }
    }

    void Update()
    {
        if (_pressed)
        {
            CheckHold();	
        }
    }

    void OnPress(bool isOn)
    {
        if (isOn)
        {
            _startTime = Time.time;
            _clickRate = _clickRateOrigin;
            _pressed = true;
        }
        else
        {
            _pressed = false;
            CancelHold();
        }
    }

    void CheckHold()
    {
        _holdTime = Time.time - _startTime;

        //see if scroll view is dragging - end function events if so
        if (_isInScrollView && _scrollViewItem.scrollView.isDragging)
        {
            // This resets only the hold time; it does not clear _pressed, so repeats can continue
            // if the check below passes.
            CancelHold();
        }

        //once the press has been held longer than the click rate - repeat the function callbacks
        if (_holdTime > _clickRate)
        {
            _startTime = Time.time;
            if (_clickRate > 0.1)
            {
                _clickRate = _clickRate * 0.7f;
            }
            // Stops repeating once the pointer's last hit is no longer this object.
            if (UICamera.lastHit.collider == null || UICamera.lastHit.collider.gameObject != gameObject)
            {
                _pressed = false;
                CancelHold();
                return;
            }
            HoldForFunction.Execute();
        }
    }

    void CancelHold()
    {
        _holdTime = 0.0f;
    }
}
