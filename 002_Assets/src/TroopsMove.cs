/*
 * Moves a troop-movement marker between two points over the movement's departure-to-arrival time,
 * advancing every 0.1 seconds through InvokeRepeating. StartMovement must be called first to set
 * the endpoints, the times and the local clock. On arrival the repeating call is cancelled and the
 * attack or return effects are played. The optional callback runs last.
 */
using System;
using System.Collections;
using Jalberel.Shared.Models.Dto;
using UnityEngine;
using Random = UnityEngine.Random;

public class TroopsMove : MonoBehaviour
{
	private const float TimeStep = 0.1f;
	private const int AttackCountDownAudioSourceId = 10;
	private TroopMovementNotification _attackUi;
    private Vector3 _destination;
    private Vector3 _origin;
	private double _timeStart;
	private double _timeEnd;
	private double _timeGame;
	private double _totalTime;
	private TroopMovement _troopMovement;
	private Action _callback;

	public void StartMovement(Vector3 from, Vector3 to, TroopMovement attackmovement, Action callback)
	{
		// Both endpoints are lifted 75 units so the marker travels above the map.
		_origin = from + new Vector3(0f, 75f, 0f);
		_destination = to + new Vector3(0f, 75f, 0f); ;
		_troopMovement = attackmovement;
		_timeStart = attackmovement.DepartureTime;
		_timeEnd = attackmovement.ArrivalTime;
		// The local clock starts at the current server time and then advances by the fixed step
		// instead of being read again.
		_timeGame = Server.TimeStamp;
	    _totalTime = _timeEnd - _timeStart;
		_attackUi = Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").GetComponent<TroopMovementNotification>();
		_callback = callback;
		// The method is named by string, so renaming LerpMovement silently stops the movement.
		InvokeRepeating("LerpMovement", TimeStep, TimeStep);
	}

	public void DeleteMovement()
	{
        Debugger.Info("Deleting movement", Debugger.LogCategory.None);
		// Also destroys the sibling named after this object plus "target".
		Destroy(transform.parent.Find(transform.name + "target").gameObject);
		Destroy(gameObject);
	}

    // ReSharper disable once ArrangeTypeMemberModifiers
    void LerpMovement()
    {
	    // While the game is not started the clock does not advance, so the marker pauses.
	    if (!Init.IsGameStarted) return;

        _timeGame += TimeStep;
        // With a start of 100, an end of 160 and a clock at 130, the progress is 0.5; Vector3.Lerp
        // clamps values outside 0 to 1.
        var lerpscale = (float)((_timeGame - _timeStart)/_totalTime);
        transform.position = Vector3.Lerp(_origin, _destination, lerpscale);
		_attackUi.ReadAttack();

		// Fires between 8 and 10 seconds before arrival; the playing check keeps the countdown
		// from restarting on every 0.1-second tick.
		if (_timeEnd - _timeGame <= 10f && _timeEnd - _timeGame > 8 && !AudioHandler.Instance.AudioSourceIsPlaying(AttackCountDownAudioSourceId))
		{
			AudioHandler.Instance.PlayAudio("incoming_attack_player_countdown_sfx", AudioChannel.Music, false, null, 0, AttackCountDownAudioSourceId);
		}

	    if (Math.Abs(lerpscale) >= 1 || transform.position == _destination)
	    {
		    TroopMovementArrived();
	    }
    }

	private void TroopMovementArrived()
	{
		CancelInvoke("LerpMovement");

		// Only non-attack movements are removed from Troops here.
		if (_troopMovement.IsAttack)
		{
			PlayAttackArrivedEffects();
		}
		else
		{
            Troops.RemoveMovement(_troopMovement);
		}
			

		PlayTroopMovementArrivedEffects();

		if (_callback != null) _callback();
	}

	private void PlayAttackArrivedEffects()
	{
		var targetPosition = new Vector3(Map.GridToWorldPos(_troopMovement.TargetPoint).x , 100.0f, Map.GridToWorldPos(_troopMovement.TargetPoint).z + 9);

		ParticleManager.WarStrategyEffect.PlayEffect(targetPosition, false);

		StartCoroutine(FigureAttackShake(transform.FindChild("FigureOfWar")));
		transform.FindChild("FigureOfWar").GetComponent<TweenColor>().PlayForward();
	}

	private void PlayTroopMovementArrivedEffects()
	{
		gameObject.GetComponent<TweenLineRenderer>().PlayReverse();
		transform.parent.Find(transform.name + "target").GetComponent<TweenScale>().PlayReverse();
		transform.FindChild("FigureOfWar").GetComponent<TweenAlpha>().PlayForward();
	}

	/// <summary>
	/// Shakes the figure in two phases of about 0.033 seconds per step. First come 7 steps whose x
	/// spread shrinks from 3.5 to 0.5 times ±6. Then come 6 steps whose range narrows from ±5.5 to
	/// ±3.
	/// </summary>
	IEnumerator FigureAttackShake(Transform figure)
	{
		var iterations = 7;
		var originPos = figure.localPosition;

		var max = 6.0f;
		var min = -6.0f;

		while (iterations > 0)
		{
			figure.localPosition = originPos;
			var xShake = Random.Range(min, max) * (iterations * 0.5f);
			var zShake = Random.Range(-1.0f, 1.0f);
			figure.localPosition = new Vector3(originPos.x + xShake, originPos.y, originPos.z + zShake);
			iterations--;
			yield return new WaitForSeconds(0.033f);
		}

		while (iterations < 6)
		{
			figure.localPosition = originPos;
			max -= 0.5f;
			min += 0.5f;
			var xShake = Random.Range(min, max);
			var zShake = Random.Range(-1.0f, 1.0f);
			figure.localPosition = new Vector3(originPos.x + xShake, originPos.y, originPos.z + zShake);
			iterations++;
			yield return new WaitForSeconds(0.033f);
		}
	}
}
