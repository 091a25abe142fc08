/*
 * Level-complete popup: after the show tween it reveals the earned stars one by one, then the coin
 * and score rewards and the level number. Its buttons hide the popup and then move to the next
 * level, through a screenshot share, a rate prompt or the store page.
 */
using UnityEngine;
using System.Collections;

public class LevelComplete : BaseUIManager {
	
	public UILabel scoreLabel, coinReward, level;
	public UITweener[] stars;

	public void ShowStars(int numberStar, int numberCoin, int score, int moreLifeByCoin, int moreLifeByScore){
		
		Show(() => {
			StartCoroutine(AnimateShow(numberStar, numberCoin, score, moreLifeByCoin, moreLifeByScore));
		});
	}
	
	/// <summary>
	/// Stars appear 0.6 s apart and the labels 0.6 s after the last star; with 3 stars they show at
	/// 0, 0.6 and 1.2 s, and the labels at 1.8 s. stars must hold at least numberStar entries.
	/// </summary>
	IEnumerator  AnimateShow(int numberStar, int numberCoin, int score, int moreLifeByCoin, int moreLifeByScore){
		for(int i = 0 ; i < numberStar ; ++i){
			if(i != 0){
				yield return new WaitForSeconds(.6f);
			}
			stars[i].gameObject.SetActive(true);
			stars[i].PlayForward();
		}
		
		yield return new WaitForSeconds(.6f);
		
		coinReward.gameObject.SetActive(true);
		coinReward.text = numberCoin.ToString() + " coins : " + moreLifeByCoin + " lifes";
		
		scoreLabel.gameObject.SetActive(true);
		scoreLabel.text = score.ToString() + " score : " + moreLifeByScore + " lifes";

		level.text = "Level " + PrefManager.GetCurrentLevel().ToString();
	}
	
	public void ShowAdmob(){
	}
	
	public void OnFacebookClick(){

		BPFacebook.Instance.PostScreenShot("King of platform game (Old School game with new experience) Download for FREE " 
		    + "https://play.google.com/store/apps/details?id=com.example.platformer" , (action, state, message) =>{
			// Only a successful screenshot post moves on, through a confirmation popup; a callback
			// for any other action hides the popup and advances at once.
			if(action == FacebookAction.PostScreenShot){
				if(state == TaskState.Success){
					GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ShareSuccessAt: " + PrefManager.GetCurrentLevel());
					Utils.ShowPopup("Share facebook success", (ButtonName button) =>{
						Hide(() =>{
							LoadNextLevel();
						});
					});
				}
			}
			else {
				Hide(() =>{
					LoadNextLevel();
				});
			}
		});
	}
	
	public void OnContinousClick(){
		Hide(() =>{
			
			if(BPNetworkUtils.IsNetworkAvailable){
				
				Utils.ShowRate(() =>{
					LoadNextLevel();
				});
			}
			else {
				LoadNextLevel();
			}
		});
	}
	
	public void OnRateClick(){
		Hide(() =>{
			Application.OpenURL("market://details?id=com.example.platformer");
			
			LoadNextLevel();
		});
	}
	
	private void LoadNextLevel(){
		
		// Saves level+1 before loading, so the scene name uses the new number: level 4 saves 5 and
		// loads SCENE_LEVEL + "5".
		PrefManager.SaveCurrentLevel(PrefManager.GetCurrentLevel() + 1);
		
		Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
	}
}
