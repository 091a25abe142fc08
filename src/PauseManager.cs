/*
 * Pause popup: once shown, it removes any FadeEffect object and sets Time.timeScale to 0. Each
 * button sets timeScale back to 1 before hiding, then resumes, reloads the level or goes home.
 */
using UnityEngine;

public class PauseManager : BaseUIManager {
	
	public override void Show(System.Action callbackWhenFinish){
		base.Show(() => {
			if(callbackWhenFinish != null){
				callbackWhenFinish();
			}
			
			FadeEffect mFadeEffect = FindObjectOfType(typeof(FadeEffect)) as FadeEffect;
			if(mFadeEffect != null){
				Destroy(mFadeEffect.gameObject);
			}
			
			Time.timeScale = 0;
		});
	}
	
	public void OnClickResume(){
		Time.timeScale = 1f;
		Hide(null);
	}
	
	public void OnClickReplay(){
		Time.timeScale = 1f;
		Hide(() =>{
			Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
		});
	}
	
	public void OnClickHome(){
		
		// Cancels a "ReloadScene" invoke pending on GameManager before leaving for home.
		GameManager.Instance.CancelInvoke("ReloadScene");
		
		Time.timeScale = 1f;
		Hide(() =>{
			Application.LoadLevel(Const.SCENE_HOME);
		});
	}
}
