/*
 * Pulses an object by cloning it as a child and tweening the clone with DOTween to 1.5 times this
 * object's local scale while fading it out. The pulse repeats Loops times, and -1 loops forever.
 * The tweens are tagged with the clone as their id so that StopPulse and DeletePulse can kill them
 * together.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PulseIcon2 : MonoBehaviour
{
    public enum ImageType
    {
        Sprite,
        UiImage,
        Tk2dSprite,        
    }

    private bool _initialized = false;
    public ImageType SpriteType;
    private GameObject _pulseObject;
    public float PulseDuration = 0.6f;
    public int Loops = -1;

    private void Initialize()
    {
        // The clone is made on the first StartPulse and stays hidden until then.
        _pulseObject = Instantiate(gameObject);
        _pulseObject.transform.SetParent(transform);
        _pulseObject.transform.localScale = Vector3.one;
        _pulseObject.transform.localPosition = Vector3.zero;
        _pulseObject.SetActive(false);
        _initialized = true;
    }

    public void StartPulse()
    {
        if (!_initialized)
            Initialize();

        var startScale = transform.localScale;

        _pulseObject.SetActive(true);
        _pulseObject.transform.DOScale(startScale * 1.5f, PulseDuration).SetLoops(Loops, LoopType.Restart).SetEase(Ease.OutQuint).SetId(_pulseObject);

        // The fade uses the renderer that matches SpriteType, so that component must exist on the
        // clone.
        switch (SpriteType)
        {
            case ImageType.Sprite:
                _pulseObject.GetComponent<SpriteRenderer>().DOFade(0f, PulseDuration).SetLoops(Loops, LoopType.Restart).SetId(_pulseObject);
                break;
            case ImageType.Tk2dSprite:
                _pulseObject.GetComponent<tk2dSprite>().DOFade(0f, PulseDuration).SetLoops(Loops, LoopType.Restart).SetId(_pulseObject);
                break;
            case ImageType.UiImage:
                _pulseObject.GetComponent<Image>().DOFade(0f, PulseDuration).SetLoops(Loops, LoopType.Restart).SetId(_pulseObject);
                break;
        }
    }

    public void StopPulse()
    {
        // Killing with complete set to true jumps the tweens to their end values.
        DOTween.Kill(_pulseObject, true);
    }

    public void DeletePulse()
    {
        DOTween.Kill(_pulseObject, true);
        // Waits one pulse length, then destroys the clone and this component.
        Invoke("DeletePulseFinished", PulseDuration);
    }

    private void DeletePulseFinished()
    {
        Destroy(_pulseObject);
        Destroy(this);
    }
}
