/*
 * Animates label numbers and sprite fill or width toward target values. add records a FillItem,
 * caps its target at Max, and converts sprite values into a fill fraction or a pixel width. Every
 * 0.1 seconds, FixedUpdate moves each value halfway to its target and drops items once they are
 * close enough.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Filler : MonoBehaviour
{
	private float _timer;

	private readonly List<FillItem> _items = new List<FillItem>();

	/// <summary>
	/// Pass max -1 for no cap. For a fill sprite, values are divided by max: from 50 to 80 with max
	/// 100 fills from 0.5 to 0.8. For a tiled sprite, values are scaled by spriteMax/max: spriteMax
	/// 200 with max 100 turns from 30 into width 60. A max of 0 or less pins the sprite at zero.
	/// </summary>
	public void add(float from, float to, TextMeshPro label = null, UISprite sprite = null, float max = -1, bool tiled = false, int spriteMax = 0)
	{
		var newItem = new FillItem
		{
			From = from,
			To = to,
			Label = label,
			Sprite = sprite,
			Max = max,
			Tiled = tiled
		};

		// The target is capped at Max before any scaling.
		if (newItem.Max > -1f && newItem.To > newItem.Max)
		{
			newItem.To = newItem.Max;
		}

		if (label != null)
		{
			newItem.Val = Mathf.RoundToInt(newItem.From);
			label.text = Util.FormatComma(Mathf.RoundToInt(newItem.Val));
		}
		else if (sprite != null)
		{
			if (tiled == false)
			{
				if (newItem.Max > 0)
				{
					newItem.Val = newItem.From / newItem.Max;
					newItem.To = newItem.To / newItem.Max;
					newItem.Sprite.fillAmount = newItem.Val;
				}
				else
				{
					newItem.From = 0;
					newItem.To = 0;
					newItem.Max = .01f;
					newItem.Val = 0;
					newItem.Sprite.fillAmount = 0;
				}
			}
			else
			{
				if (max > 0)
				{
					float spriteSize = spriteMax / max;
					newItem.From *= spriteSize;
					newItem.To *= spriteSize;
					newItem.Max *= spriteSize;
					newItem.Val = newItem.From;
					newItem.Sprite.width = Mathf.RoundToInt(newItem.Val);
				}
				else
				{
					newItem.From = 0;
					newItem.To = 0;
					newItem.Max = .01f;
					newItem.Val = 0;
					newItem.Sprite.width = 0;
				}
			}
		}

		_items.Add(newItem);
	}

	private void FixedUpdate()
	{
		if (_items.Count == 0 || _timer > Time.time)
		{
			return;
		}

		// Updates are throttled to one step per 0.1 seconds, whatever the FixedUpdate rate.
		_timer = Time.time + .1f;

		for (int i = 0; i < _items.Count; i++)
		{
			// Halves the remaining gap each step. For a label going from 0 to 100, the gaps are
			// 50, 25, 12.5, 6.25, 3.125 and 1.5625, so it snaps to 100 on the sixth step once the
			// gap is 3 or less.
			_items[i].Val = Mathf.Lerp(_items[i].Val, _items[i].To, .5f);
			if (_items[i].Label != null)
			{
				if (Mathf.Abs(_items[i].Val - _items[i].To) <= 3)
				{
					_items[i].Label.text = Util.FormatComma(Mathf.RoundToInt(_items[i].To));
					_items.Remove(_items[i]);
				}
				else
				{
					_items[i].Label.text = Util.FormatComma(Mathf.RoundToInt(_items[i].Val));
				}
			}
			else if (_items[i].Sprite != null)
			{
				// Sprite values finish once within 0.05 of the target.
				if (Mathf.Abs(_items[i].Val - _items[i].To) <= .05f)
				{
					_items[i].Sprite.fillAmount = _items[i].To;
					_items.Remove(_items[i]);
				}
				else
				{
					if (_items[i].Tiled == false)
					{
						_items[i].Sprite.fillAmount = _items[i].Val;
					}
					else
					{
						_items[i].Sprite.width = Mathf.RoundToInt(_items[i].Val);
					}
				}
			}
		}
	}
}

/// <summary>
/// Holds one animated value: Val is the current value and To is the target, both already scaled by
/// add.
/// </summary>
public class FillItem
{
	public bool Tiled;
	public float To;
	public float From;
	public float Max;
	public float Val;
	public TextMeshPro Label;
	public UISprite Sprite;
}
