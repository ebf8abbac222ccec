/*
 * On click, stops and clears the glimmer particles, swaps the idle scale tween for a scale-4
 * special tween, and plays XP and oil collection effects from the object's on-screen spot. After 3
 * seconds it restores the particles and the idle tween.
 */
using UnityEngine;

public class CollectReward : InputDetector
{
	private ParticleSystem _rewardParticles;
	private float _startSpeed;
	private float _startLifetime;

	private void Awake()
	{
		_rewardParticles = transform.FindChild("GlimmerParticles").GetComponent<ParticleSystem>();
		// Captured once so ResetCollect can restore the original particle speed and lifetime.
		_startSpeed = _rewardParticles.startSpeed;
		_startLifetime = _rewardParticles.startLifetime;
	}

	public override void OnClick()
	{
		_rewardParticles.Stop();
		_rewardParticles.Clear();
		GetComponent<TweenScale>().enabled = false;
		transform.localScale = Vector3.one * 4;
		GetComponent<TweenSpecialScale>().PlayForward(0);

		// Projecting with the main camera and then unprojecting with the UI camera starts the
		// effects at the object's position in UI space.
		Vector2 pos = Init.Instance.mainCamera.WorldToScreenPoint(transform.position);

		StartCoroutine(CollectionManager.CollectXpEffect.PlayEffect(Init.Instance.uiCamera.ScreenToWorldPoint(pos), transform, Mathf.RoundToInt(10f), 50f));
		StartCoroutine(CollectionManager.CollectOilEffect.PlayEffect(Init.Instance.uiCamera.ScreenToWorldPoint(pos), transform, Mathf.RoundToInt(10f), 50f));

		// Invoke calls the method by its name, so the string must match ResetCollect.
		Invoke("ResetCollect", 3f);
	}

	public void ResetCollect()
	{
		GetComponent<TweenScale>().ResetToBeginning();
		_rewardParticles.startSpeed = _startSpeed;
		_rewardParticles.startLifetime = _startLifetime;
		GetComponent<TweenScale>().enabled = true;
		_rewardParticles.Play();
	}

}
