/*
 * Pulses a UISprite's colour from StartColor toward EndColor and back over Duration seconds,
 * updating on each fixed update. StartTween ignores calls while a pulse runs, and disabling the
 * object clears that flag.
 */
using System.Collections;
using UnityEngine;

public class TweenColor2 : MonoBehaviour {
	public Color StartColor;
	public Color EndColor;
	public float Duration;

	bool _playing;
	
	Color _tempColor;

	UISprite _objSprite;
	float _startTime;
	float _lrpValue;


	void Start(){
		_objSprite = gameObject.GetComponent<UISprite>();
	}

	void OnDisable(){
		_playing = false;
	}

	public void StartTween(){
		if(_playing==true){
			return;
		}
	
		_tempColor = new Color(StartColor.r,StartColor.g,StartColor.b,StartColor.a);
		_lrpValue = 0;
		StartCoroutine("Pulse");

	}

	IEnumerator Pulse(){		
		_playing = true;
		_startTime = Time.time;
		
		while(_lrpValue < 0.5f){
			_lrpValue =(Time.time-_startTime)/Duration;		
			_tempColor = Color.Lerp(StartColor,EndColor, _lrpValue);	
			UpdateColor( _tempColor);
			yield return new WaitForFixedUpdate();
		}
		// The same t drives a lerp from EndColor back to StartColor, so at t 0.5 both loops give
		// the midpoint colour and at t 1 the sprite is back at StartColor; EndColor itself is
		// never fully reached.
		while(_lrpValue > 0.5f && _lrpValue < 1 ){
			_lrpValue =(Time.time-_startTime)/Duration;		
			_tempColor = Color.Lerp(EndColor, StartColor, _lrpValue);			
			UpdateColor( _tempColor);
			yield return new WaitForFixedUpdate();
		}

		_playing =false;
		yield return null;
	}
	
	void UpdateColor(Color value){
		_objSprite.color = value;
	}
}
