/*
 * Runs a full-screen reward-collection overlay built on pooled reward containers, with its phases
 * tracked in _collectionState. PreStartCollectAnimation tints the background, blocks input and
 * shows the title, and StartCollectAnimation then sends up to six rewards flying into a row. Each
 * AnimateReward call starts the next one 0.1 s later through NextReward. When every shown reward
 * is placed, AnimateQuantity runs on each container in turn and then sets the ShowingCollect
 * state. Update then waits for a tap or click to call CloseAnimation, which shrinks the containers
 * and 0.4 s later calls CloseScreen to unblock input, fade the tint, reset state and finally
 * invoke the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.MarkUX.ViewModels.Models;
using DG.Tweening;
using Jalberel.Shared.Models.Shared;
using TMPro;
using UnityEngine;
using SharedRewardType = Jalberel.Shared.Models.Shared.RewardType;


namespace JalberelViews
{
	public class RewardsCollector : MonoBehaviour
	{
		/// <summary>
		/// Caps how many rewards one collection can show; AnimateReward indexes the pool by
		/// collected count, so rewards past the sixth are not shown.
		/// </summary>
		const int PoolSize = 6;

		/// <summary>
		/// Placeholder sprite given to the presentations Awake puts in _rewards;
		/// StartCollectAnimation replaces that list before anything is shown.
		/// </summary>
		public Sprite TempSprite;

		/// <summary>
		/// Rewards for the current round; only the first _totalRewardsCount entries are scanned,
		/// and IsCollected on each marks which have already been placed.
		/// </summary>
		List<RewardPresentation> _rewards = new List<RewardPresentation>();
	    /// <summary>
	    /// Containers created once in Awake and reused every round; slot k always holds the k-th
	    /// reward collected.
	    /// </summary>
	    GameObject[] _rewardContainerPool;
	    GameObject _rewardPrefab;
        GameObject _bgTintImage;

        /// <summary>
        /// Pairs of reward and container in collection order; its Count is both the next pool slot
        /// and the layout index of the next reward.
        /// </summary>
        readonly List<KeyValuePair<RewardPresentation, GameObject>> _collectedRewards = new List<KeyValuePair<RewardPresentation, GameObject>>();

	    TextMeshPro _collectedText;

	    Action _animationEndedCallback;
	    /// <summary>
	    /// Rewards shown this round, capped at PoolSize; it sets the row layout and tells
	    /// AnimateQuantity when the last container is done.
	    /// </summary>
	    int _totalRewardsCount;

	    /// <summary>
	    /// Moves None, AnimatingIn, ShowingCollect, AnimatingOut, then None again; Update listens
	    /// for input only in ShowingCollect, and GetDuration gives count-ups time only in
	    /// AnimatingIn.
	    /// </summary>
	    CollectionState _collectionState;

         

		void Awake()
		{
			InitializePool();
		}

		void Update()
		{
		    if (_collectionState != CollectionState.ShowingCollect)
		        return;

		    // && binds tighter than ||, so this is true for a first touch ending or for a left
		    // mouse release.
		    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))
		        CloseAnimation();
		}

		void InitializePool()
		{
		    _rewardPrefab = Resources.Load<GameObject>("Prefabs/RewardContainer");
		    _bgTintImage = transform.FindChild("BackgroundTint").gameObject;
		    _collectedText = transform.FindChild("CollectedText").GetComponent<TextMeshPro>();

		    _rewardContainerPool = new GameObject[PoolSize];

		    for (var i = 0; i < PoolSize; i++)
		    {
		        var temp = new RewardPresentation { RewardItemSprite = TempSprite };
		        _rewards.Add(temp);
		        _rewardContainerPool[i] = Instantiate(_rewardPrefab);
		        // Containers sit under the first child and start at local (0, 6, 0), the point
		        // each reward flies down from.
		        _rewardContainerPool[i].transform.SetParent(transform.GetChild(0));
		        _rewardContainerPool[i].transform.localPosition = new Vector3(0, 6, 0);
		    }
		}

		/// <summary>
		/// Call this before StartCollectAnimation: without the AnimatingIn state it sets,
		/// GetDuration returns 0 and every count-up finishes at once.
		/// </summary>
		public void PreStartCollectAnimation(string title)
		{
		    _collectionState = CollectionState.AnimatingIn;

            UIManager.BlockAllInput(true);

		    FadeInBackground();

		    // From() makes the title grow from scale 0 to its current scale.
		    _collectedText.DOScale(0, 0.6f).From().SetEase(Ease.OutBack);
		    _collectedText.gameObject.SetActive(true);
		    _collectedText.text = title;

		    AudioHandler.Instance.FxManager.PlayFxAudio("Whoosh");
		}

		/// <summary>
		/// Turns shared rewards into presentations: currency rewards use the sprite keyed by the
		/// currency name and show their comma-formatted amount, civilian rewards use the "Civilian"
		/// sprite with Quantity 0 and text "1", and any other reward type throws.
		/// </summary>
		public void StartCollectAnimation(List<ISharedReward> rewards, Action callback)
		{
		    _animationEndedCallback = callback;

            var presentations = new List<RewardPresentation>(rewards.Count);
		    for (var i = 0; i < rewards.Count; i++)
		    {
		        var reward = rewards[i];
                Sprite sprite;
                if (reward is SharedCurrencyReward)
                {
                    var currency = ((SharedCurrencyReward)reward).Resource.Currency.ToString();
                    sprite = SpriteManager.Instance.Sprites[currency];
                }
                else if (reward is SharedCivilianReward)
                {
                    sprite = SpriteManager.Instance.Sprites["Civilian"];
                }
                else
                {
                    throw new NotImplementedException("Reward type not implemented");
                }

		        // Stays 0 for non-currency rewards, so AnimateQuantity skips the count-up and
		        // shows their Text directly.
		        var quantity = 0;
                if (reward.Type == SharedRewardType.CurrencyReward)
                {
                    quantity = (int) ((SharedCurrencyReward)reward).Resource.Amount;
                }

		        presentations.Add(new RewardPresentation
		        {
		            Text = reward.Type == SharedRewardType.CurrencyReward ? Util.FormatComma(quantity) : "1",
		            Quantity = quantity,
                    RewardItemSprite = sprite,
                    RewardBackgroundSprite = SpriteManager.Instance.Sprites["reward_standard"]
		        });
		    }

		    StartCollectAnimation(presentations, callback);
		}

		public void StartCollectAnimation(List<RewardPresentation> rewards, Action callback)
		{
			_rewards = rewards;
			_animationEndedCallback = callback;
			// For example, 8 rewards give 6 here, and rewards 7 and 8 are never collected or
			// shown.
			_totalRewardsCount = Math.Min(_rewards.Count, PoolSize);

			var uncollectedReward = GetUncollectedReward();
			// An empty list starts no animation.
			if (uncollectedReward != null)
				StartCoroutine(AnimateReward(uncollectedReward));
		}

		void NextReward()
		{
			var reward = GetUncollectedReward();
			if (reward != null)
			{
				StartCoroutine(AnimateReward(reward));
			}
			else
			{
				// Once every shown reward is placed, the count-up chain starts from the first
				// collected container.
				StartCoroutine(AnimateQuantity(_collectedRewards[0]));
			}
		}

		IEnumerator AnimateReward(RewardPresentation reward)
		{
			// A courotine is required to make some waiting between the animation of rewards
			_collectedRewards.Add(new KeyValuePair<RewardPresentation, GameObject>(reward, _rewardContainerPool[_collectedRewards.Count]));
			var newReward = _collectedRewards[_collectedRewards.Count-1];
			
		    // Starts fully transparent so the 0.25 s fade below brings it in.
		    newReward.Value.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
			reward.IsCollected = true;
				
			newReward.Value.GetComponent<SpriteRenderer>().sprite = reward.RewardItemSprite;
			newReward.Value.SetActive(true);

			newReward.Value.transform.DOScale(Vector3.one * 5, 0.25f).SetEase(Ease.OutCubic);
			newReward.Value.GetComponent<SpriteRenderer>().DOFade(1, 0.25f).SetEase(Ease.OutCubic);

		    var restingPosition = GetRestingPosition(_collectedRewards.Count - 1);
			// The move takes 0.6 s with a bounce, while the scale reaches 5 within 0.25 s.
			newReward.Value.transform.DOLocalMove(restingPosition, 0.6f).SetEase(Ease.OutBounce);
			newReward.Value.transform.DOScale(Vector3.one * 5, 0.6f).SetEase(Ease.OutBounce);
                
			// Each later reward starts 0.1 s after the one before, so the flights overlap.
			yield return new WaitForSeconds(0.1f);

			// After the last reward this starts the quantity phase instead of another flight.
			NextReward();
			var pitch = UnityEngine.Random.Range(0.9f, 1.1f);
			AudioHandler.Instance.FxManager.PlayOneShot("Plopp", pitch);
		}

        /// <summary>
        /// Lays out an evenly spaced row 6 units apart around x 0: for 3 rewards, x = -(1.5 -
        /// index) * 6 + 3 gives -6, 0 and 6; for 2 it gives -3 and 3.
        /// </summary>
        Vector3 GetRestingPosition(int index)
        {
            if (_totalRewardsCount <= 1)
                return new Vector3(0, 2f, 0);

            const float offset = 6f;
            var size = -(_totalRewardsCount * 0.5f - index) * offset;
            return new Vector3(size+offset/2, 2f, 0);
        }

		/// <summary>
		/// Shows a container's quantity, then starts the same step on the next container.
		/// </summary>
		IEnumerator AnimateQuantity(KeyValuePair<RewardPresentation, GameObject> reward)
		{
			var textMesh = reward.Value.GetComponentInChildren<TextMeshPro>();
			float tickVal = 0;
			var previous = 0f;
		    var duration = GetDuration();
			var savedScale = Vector3.one;
            textMesh.text = string.Empty;

			// Amounts over 20 count up from 0 over the duration, and the text changes only when
			// the tweened value has risen by at least 1 since the last update; smaller amounts
			// show their final text at once.
			if (reward.Key.Quantity > 20) {
                DOTween.To(() => {
				    return tickVal;
				}, x => {
				    tickVal = x;
				}, reward.Key.Quantity, duration).OnUpdate(() => {
				    if (tickVal >= previous + 1)
				    {
				        previous = tickVal;
				        textMesh.text = Mathf.RoundToInt(tickVal).ToString();
				    }
				});

                AudioHandler.Instance.FxManager.PlayMoneyRollSound(duration, 0.05f);
			} else {
                textMesh.text = GetDisplayText(reward.Key);
			}

		    var targetScale = textMesh.transform.localScale;
			// The text grows by 0.75 on each axis over the count-up, then springs back to scale
			// one below.
			targetScale += new Vector3(0.75f, 0.75f, 0.75f);
			textMesh.transform.DOScale(targetScale, duration);

		    // The extra 0.01 s lets the count tween end before the formatted final text replaces
		    // the plain rounded number.
		    yield return new WaitForSeconds(duration + 0.01f);

		    textMesh.text = GetDisplayText(reward.Key);

            // The last shown container sets ShowingCollect, which lets Update close the screen on
            // the next tap or click.
            if (GetIndexOf(reward.Key) < _totalRewardsCount - 1)
				StartCoroutine(AnimateQuantity(_collectedRewards[GetIndexOf(reward.Key) + 1]));
			else
				_collectionState = CollectionState.ShowingCollect;

			textMesh.transform.DOScale(savedScale, 0.2f).SetEase(Ease.OutElastic);
			AudioHandler.Instance.FxManager.PlayOneShot("new_mail");
		}

	    float GetDuration()
	    {
	        if (_collectionState == CollectionState.AnimatingIn)
	            return 0.5f;

	        return 0;
	    }

		/// <summary>
		/// Returns the first shown reward whose IsCollected is false, or null once AnimateReward
		/// has marked all of them.
		/// </summary>
		RewardPresentation GetUncollectedReward()
		{
			for (var i = 0; i < _totalRewardsCount; i++) 
			{
				var reward = _rewards[i];
				if (!reward.IsCollected)
					return reward;
			}
			return null;
		}

		/// <summary>
		/// Shrinks used containers to scale zero so they are invisible until reused.
		/// </summary>
		void Reset()
		{
            if (_collectedRewards != null)
            {
                foreach (var reward in _collectedRewards)
                {
                    reward.Value.transform.localScale = Vector3.zero;
                }
                _collectedRewards.Clear();
            }
            _collectedText.gameObject.SetActive(false);
		    _collectionState = CollectionState.None;
			_totalRewardsCount = _rewards.Count;
		    // Clear also empties the list object passed to StartCollectAnimation, which the caller
		    // may still hold, and the new list detaches this component from it.
		    _rewards.Clear();
            _rewards = new List<RewardPresentation>();
		}

		public void CloseAnimation()
		{
			_collectionState = CollectionState.AnimatingOut;
            // The scramble erases the title over 0.4 s, the same delay used before CloseScreen
            // runs.
            _collectedText.DOText(string.Empty, 0.4f, false, ScrambleMode.Uppercase);
            for (var i = 0; i < _collectedRewards.Count; i++)
            {
                var reward = _collectedRewards[i];

                reward.Value.transform.DOScale(Vector3.zero, 0.25f);
                reward.Value.GetComponent<SpriteRenderer>().DOFade(0, 0.25f);

                var pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                AudioHandler.Instance.FxManager.PlayOneShot("Fap", pitch);
            }

            // Completes any tween still running on the title's transform, such as its entry scale.
            _collectedText.transform.DOComplete();
            Invoke("CloseScreen", 0.4f);
		}

		void CloseScreen()
		{
            UIManager.UnblockInputs(false, false);
			FadeOutBackground();
			// Reset runs before the background fade ends, so the callback in FadeOutBackground
			// fires after the state has been cleared.
			Reset();
		}

	    string GetDisplayText(RewardPresentation reward)
	    {
	        // Text wins when set; otherwise the raw Quantity is shown.
	        return string.IsNullOrEmpty(reward.Text) ? reward.Quantity.ToString() : reward.Text;
	    }

	    /// <summary>
	    /// Finds the reward's position in collection order by reference, or -1 when absent.
	    /// </summary>
	    int GetIndexOf(RewardPresentation reward)
	    {
	        for (var i = 0; i < _collectedRewards.Count; i++)
	        {
                var item = _collectedRewards.ElementAt(i);
	            if (reward == item.Key)
	                return i;
	        }
	        return -1;
	    }

	    void FadeInBackground()
	    {
	        _bgTintImage.SetActive(true);
	        _bgTintImage.GetComponent<SpriteRenderer>().DOFade(0.5f, 1);
	    }

        void FadeOutBackground()
        {
            // The end callback runs only when this 0.4 s fade completes.
            _bgTintImage.GetComponent<SpriteRenderer>().DOFade(0, 0.4f).OnComplete(() =>
            {
                _bgTintImage.SetActive(false);
                _animationEndedCallback();
                _collectionState = CollectionState.None;
            });
        }
	}
}
