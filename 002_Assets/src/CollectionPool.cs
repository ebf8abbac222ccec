/*
 * Keeps a fixed set of effect pieces that fly to a UI target, and shows a running "+N" total on
 * that target's label as they are collected. InitializeInstances must run once, after Target,
 * Effect, TypeIdentifier and EffectPool are set, to fill every slot and link each piece back to
 * this pool. PlayEffect then launches idle pieces one per fixed update and resets the
 * once-per-batch flag. CollectionUpdate adds each amount it receives to the total, refreshes the
 * matching resource meter once per batch, and wobbles the icon. The label clears two seconds after
 * the last update.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class CollectionPool : MonoBehaviour
{
    /// <summary>
    /// Prefab for each piece. It needs a GotoTarget and a Visibility component, and for Oil also a
    /// UISprite.
    /// </summary>
    public GameObject Effect;
    public Transform Target;
    public string TypeIdentifier;
    /// <summary>
    /// The caller sets the length; InitializeInstances fills every slot.
    /// </summary>
    public GameObject[] EffectPool { get; set; }

    private GameObject _quantityLabel;
    /// <summary>
    /// Sum of amounts since the label was last cleared. ClearText resets it to zero.
    /// </summary>
    private float _collectionQuantity;
    /// <summary>
    /// Cleared by PlayEffect, so that Oil, Money and Food refresh their meter only on the first
    /// CollectionUpdate of a batch.
    /// </summary>
    private bool _valueIsUpdated;

    /// <summary>
    /// Scale for the piece being built. For an identifier other than the four known ones, it keeps
    /// its previous value, which is 0 at first, so such pieces get zero scale.
    /// </summary>
    private float _sizeValue;
    private TweenColor2 _xpColor;
    private Animator _animator;
    /// <summary>
    /// Saved so that LabelBop can return the label to its starting size.
    /// </summary>
    private float _quantityLabelOriginalFontSize;
    
    private TextMeshPro _textMesh;

    public void InitializeInstances()
    {
        // Target must have a child named QuantityLabel with a TextMeshPro component.
        _quantityLabel = Target.FindChild("QuantityLabel").gameObject;
        _textMesh = _quantityLabel.GetComponent<TextMeshPro>();
        _quantityLabelOriginalFontSize = _textMesh.fontSize;

        for (var i = 0; i < EffectPool.Length; i++)
        {
            // Oil pieces get a random size between 0.8 and 1.2. Money, Xp and Food use full size.
            if (TypeIdentifier == "Oil")
                _sizeValue = UnityEngine.Random.Range(0.8f, 1.2f);
            else if (TypeIdentifier == "Money" || TypeIdentifier == "Xp" || TypeIdentifier == "Food")
                _sizeValue = 1f;

            EffectPool[i] = NGUITools.AddChild(gameObject, Effect);
            EffectPool[i].transform.localPosition = Vector3.zero;
            EffectPool[i].transform.localScale = Vector3.one * _sizeValue;
            EffectPool[i].GetComponent<GotoTarget>().Target = Target;
            // Gives each piece a link back to the pool it belongs to.
            EffectPool[i].GetComponent<GotoTarget>().ParentPool = GetComponent<CollectionPool>();

            switch (TypeIdentifier)
            {
                case "Money":
                    EffectPool[i].transform.localEulerAngles = new Vector3(90, 0, 0);
                    _animator = Target.GetComponent<Animator>();
                    break;
                case "Food":
                    EffectPool[i].transform.localEulerAngles = new Vector3(90, 0, 0);
                    _animator = Target.GetComponent<Animator>();
                    break;
                case "Xp":
                    // Only Xp fills _xpColor. CollectionUpdate starts this tween on every Xp
                    // update.
                    _xpColor = Target.FindChild("barFill").GetComponent<TweenColor2>();
                    _animator = Target.GetComponent<Animator>();
                    break;
                case "Oil":
                    EffectPool[i].GetComponent<UISprite>().depth = 4;
                    _animator = Target.GetComponent<Animator>();
                    break;
            }
        }
    }

    /// <summary>
    /// Claims up to `iterations` idle pieces, one per fixed update, and gives each the same start
    /// position and an equal share of the amount. For example, amount 100 with iterations 4 gives
    /// four pieces 25 each. If fewer pieces are idle, fewer launch and less than the full amount is
    /// carried. With iterations 0 or less, the check at the top of the loop stops it before any
    /// piece launches.
    /// </summary>
    public IEnumerator PlayEffect(
        Vector3 particlePosition,
        Transform particleOrigin,
        int iterations,
        float amount)
    {
        _valueIsUpdated = false;
        var foundIdle = 0;

        foreach (var resourceInstance in EffectPool)
        {
            // This is checked before each slot, so the loop stops as soon as enough pieces are
            // out.
            if (foundIdle >= iterations)
                yield break;

            if (resourceInstance.GetComponent<GotoTarget>().Idle)
            {
                resourceInstance.GetComponent<GotoTarget>().ParticlePosition = particlePosition;
                resourceInstance.GetComponent<Visibility>().show();
                // This is float division. Amount 100 over 3 pieces gives 33.33 each.
                resourceInstance.GetComponent<GotoTarget>().Amount = amount / iterations;
                foundIdle++;
                yield return new WaitForFixedUpdate();
            }
        }
    }

    /// <summary>
    /// Plays the collect sound, refreshes the resource display, restarts the label pop, and adds
    /// the amount to the shown total.
    /// </summary>
    public void CollectionUpdate(float amount)
    {
        AudioHandler.Instance.FxManager.PlayCollect(TypeIdentifier);

        switch (TypeIdentifier)
        {
            case "Oil":
                // Only the first call after PlayEffect refreshes the oil meter. Later arrivals in
                // the same batch only add to the label.
                if (!_valueIsUpdated)
                {
                    _valueIsUpdated = true;
                    UserObject.Instance.UserBaseUiValues.UpdateOilValueUi();
                }

                break;
            case "Money":
                if (!_valueIsUpdated)
                {
                    _valueIsUpdated = true;
                    UserObject.Instance.UserBaseUiValues.UpdateMetalValueUi();
                }

                break;
            case "Food":
                if (!_valueIsUpdated)
                {
                    _valueIsUpdated = true;
                    UserObject.Instance.UserBaseUiValues.UpdateFoodValueUi();
                }

                break;
            case "Xp":
                _xpColor.StartTween();
                break;
        }

        // Cancelling the pending clear keeps the label up while pieces keep arriving. The Invoke
        // at the end then clears it 2 seconds after the last one. For example, arrivals at 0, 0.5
        // and 1.0 seconds clear the label at 3.0.
        CancelInvoke("ClearText");
        StopCoroutine("LabelBop");
        StartCoroutine(LabelBop());
        
        _collectionQuantity += amount;
        // With two shares of 33.33, the total is 66.66, and the label shows "+67".
        _quantityLabel.GetComponent<TextMeshPro>().text = "+" + Mathf.RoundToInt(_collectionQuantity);
        // _animator is null when Target has no Animator, and then no wobble is triggered.
        if (_animator != null)
        {
            _animator.SetTrigger("IconWobble");
        }

        Invoke("ClearText", 2f);
    }
    
    // ReSharper disable Unity.PerformanceAnalysis
    void ClearText()
    {
        // Clearing the total as well as the text means the next batch counts from zero.
        _quantityLabel.GetComponent<TextMeshPro>().text = string.Empty;
        _collectionQuantity = 0;
    }

    /// <summary>
    /// Pops the label over three fixed updates. A size of 10 becomes 15, then 12.5, then back to
    /// 10.
    /// </summary>
    IEnumerator LabelBop()
    {
        yield return new WaitForFixedUpdate();
        _textMesh.fontSize = _quantityLabelOriginalFontSize * 1.5f;
        yield return new WaitForFixedUpdate();
        _textMesh.fontSize = _quantityLabelOriginalFontSize * 1.25f;
        yield return new WaitForFixedUpdate();
        _textMesh.fontSize = _quantityLabelOriginalFontSize;
    }
}
