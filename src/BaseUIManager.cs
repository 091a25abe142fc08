/*
 * Shared show/hide behaviour for tweened popups: Show activates the object and plays every tween
 * forward, and Hide plays them in reverse. When the longest tween ends, one finish handler runs
 * the caller's callback and then blocks or restores touches on the tk2d UI camera. While shown,
 * the camera's raycast mask is limited to the NGUI layer; on hide the mask saved at Show is
 * restored and the popup is destroyed or deactivated. Subclasses report button choices through
 * DispatchTweenForButtonFinishEvent to the single callback set by RegisterTweenForButtonFinish.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseUIManager : MonoBehaviour {
	public UITweener[] tweens;
	public GameObject transparent;
	public bool detroyOnHide = true;
	
	protected bool isShowed;
	protected bool isTweening;
	
	private System.Action<ButtonName> onButtonClickCallback;
	private System.Action tweenFinishCallback;
	
	
	private LayerMask tk2dInitLayerMark;
	
	public bool IsShowed{
		get{
			return isShowed;
		}
	}

	public float TotalTweenTime{
		get{
			// Valid only after Awake's sort, which moves the tween with the latest end time (delay
			// + duration) to the end.
			return tweens[tweens.Length - 1].duration + tweens[tweens.Length - 1].delay;
		}
	}
	
	void Awake(){
		//Sort by delay + duration
		for(int i = 0 ; i < tweens.Length ; ++i){
			for(int j = i ; j < tweens.Length ; ++j){
				if(tweens[i].delay + tweens[i].duration > tweens[j].delay + tweens[j].duration){
					UITweener temp = tweens[j];
					tweens[j] = tweens[i];
					tweens[i] = temp;
				}
			}
		}
		//Register last tween is finish tween
		Utils.RegisterTweenFinishListener(tweens[tweens.Length - 1], OnAnimateTweenFinish);
	}
	
	/// <summary>
	/// Fires after both show and hide tweens, because the listener sits on the last tween in both
	/// directions; isShowed tells which one ended.
	/// </summary>
	private void OnAnimateTweenFinish(){
		isTweening = false;
		
		if(tweenFinishCallback != null){
			// The caller's callback runs before the popup is destroyed or deactivated.
			tweenFinishCallback();
		}
		
		if(isShowed){
			if(transparent != null)
				transparent.SetActive(true);
			DisableTk2dTouchEvent();
		}
		else{
			if(transparent != null)
				transparent.SetActive(false);
			
			if(detroyOnHide){
				DestroyPopup();
			}
			else{
				gameObject.SetActive(false);
			}
			
			EnableTk2dTouchEvent();
		}
	}
	
	public void RegisterTweenForButtonFinish(System.Action<ButtonName> onButtonClick){
		onButtonClickCallback = onButtonClick;
	}
	
	protected void DispatchTweenForButtonFinishEvent(ButtonName buttonName){
		if(onButtonClickCallback != null){
			onButtonClickCallback(buttonName);
		}
	}
	
	public virtual void Show(System.Action callbackWhenFinish){
		if(!isShowed){			
			// The mask is captured before this popup narrows it, so that EnableTk2dTouchEvent can
			// restore it.
			tk2dUICamera mCamera =  FindObjectOfType(typeof(tk2dUICamera)) as tk2dUICamera;
			if(mCamera != null){
				tk2dInitLayerMark = mCamera.FilteredMask;
			}
			isShowed = true;
			
			ActivePopup();
			tweenFinishCallback = callbackWhenFinish;
			StartCoroutine(ShowWithTween());
		}
	}
	
	public virtual void Hide(System.Action callbackWhenFinish){
		if(isShowed){
			isShowed = false;
			tweenFinishCallback = callbackWhenFinish;
			StartCoroutine(HideWithTween());
		}
	}
	
	protected IEnumerator ShowWithTween(){
		//Wait for other popup have to hide
		while(isTweening){
			yield return new WaitForEndOfFrame();
		}
		
		this.isTweening = true;
		
		for(int i = 0 ; i < this.tweens.Length ; ++i){
			this.tweens[i].PlayForward();
		}
	}
	
	protected IEnumerator HideWithTween(){
		
		//Wait for other setion have to finish
		while(isTweening){
			yield return new WaitForEndOfFrame();
		}
		
		this.isTweening = true;
		
		for(int i = 0 ; i < this.tweens.Length ; ++i){
			this.tweens[i].PlayReverse();
		}
	}
	
	private void DisableTk2dTouchEvent(){
		tk2dUICamera mCamera =  FindObjectOfType(typeof(tk2dUICamera)) as tk2dUICamera;
		if(mCamera != null){
			mCamera.AssignRaycastLayerMask(1 << LayerMask.NameToLayer("NGUI"));
		}
	}
	
	private void EnableTk2dTouchEvent(){
		tk2dUICamera mCamera =  FindObjectOfType(typeof(tk2dUICamera)) as tk2dUICamera;
		if(mCamera != null){
			mCamera.AssignRaycastLayerMask(tk2dInitLayerMark);
		}
	}

	public void DestroyPopup(){
		if(gameObject.activeSelf)
			GameObject.Destroy(gameObject);
	}

	public void ActivePopup(){
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
	}
}
