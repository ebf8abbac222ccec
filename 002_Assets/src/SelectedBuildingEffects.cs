/*
 * Highlights a selected building. StartEffect gathers up to five sprites (the required "graph"
 * child plus optional "upgrade" and three bars) and plays a quick scale pop to 1.15 and back, 0.1
 * s each way. While Pulsating, Update moves the sprites' RGB tint between 0.4 and 1.08 at one unit
 * per second, reversing at each limit. StopEffect ends the pulse and sets those sprites to white.
 */
using UnityEngine;

public class SelectedBuildingEffects : MonoBehaviour
{
    private const float MaxTint = 1.08f;
    private const float MinTint = 0.4f;

    /// <summary>
    /// Alpha stays 1; only the red, green and blue channels are changed, all to the same value.
    /// </summary>
    private Color _currentColor = new Color(1f, 1f, 1f, 1f);
    private float _currentTint;

    private tk2dSprite[] _sprites = new tk2dSprite[5];

    /// <summary>
    /// Direction of the tint change, +1 or -1; it flips each time the tint reaches MaxTint or
    /// MinTint.
    /// </summary>
    private int _modifier;

    public SelectedBuildingEffects()
    {
        Pulsating = false;
    }
    public bool Pulsating { get; set; }

    public void Update()
    {
        if(Pulsating)
        {
            // The tint moves by deltaTime times the direction, so falling from 1 to 0.4 takes 0.6
            // s and rising from 0.4 to 1.08 takes 0.68 s.
            _currentTint += Time.deltaTime * _modifier;

            if(_modifier > 0)
            {
                if(_currentTint > MaxTint)
                {
                    _currentTint = MaxTint;
                    _modifier *= -1;
                }
            }
            else
            {
                if (_currentTint < MinTint)
                {
                    _currentTint = MinTint;
                    _modifier *= -1;
                }
            }

            _currentColor.r = _currentColor.g = _currentColor.b = _currentTint;

            for (int i = 0; i < _sprites.Length; i++)
                if(_sprites[i] != null)
                    _sprites[i].color = _currentColor;
        }
    }

    public void StartEffect()
    {
        SetupPulsing();

        TweenScale tween = TweenScale.Begin(gameObject, 0.1f, new Vector3(1.15f, 1.15f, 1.15f));
        tween.AddOnFinished(ScaleDown);
    }

    private void ScaleDown()
    {
        TweenScale.Begin(gameObject, 0.1f, new Vector3(1f, 1f, 1f));
    }

    private void SetupPulsing()
    {
        // "graph" must exist, or this throws; the other four children may be missing, and their
        // slots are left null.
        _sprites[0] = transform.FindChild("graph").gameObject.GetComponent<tk2dSprite>();

        Transform upgrade = transform.FindChild("upgrade");
        Transform bar1 = transform.FindChild("graph/bar0");
        Transform bar2 = transform.FindChild("graph/bar1");
        Transform bar3 = transform.FindChild("graph/bar2");

        _sprites[1] = upgrade != null ? upgrade.gameObject.GetComponent<tk2dSprite>() : null;
        _sprites[2] = bar1 != null ? bar1.gameObject.GetComponent<tk2dSprite>() : null;
        _sprites[3] = bar2 != null ? bar2.gameObject.GetComponent<tk2dSprite>() : null;
        _sprites[4] = bar3 != null ? bar3.gameObject.GetComponent<tk2dSprite>() : null;

        // The pulse starts at full tint and dims first.
        _modifier = -1;
        _currentTint = 1f;
        Pulsating = true;
    }

    public void StopEffect()
    {
        Pulsating = false;

        // Sprites are reset to plain white, not to whatever color they had before StartEffect.
        for (int i = 0; i < _sprites.Length; i++)
            if(_sprites[i] != null)
                _sprites[i].color = Color.white;
    }
}
