/*
 * Mission popup that fills in a fixed hint and the coin target, shows itself, and hides when the
 * player agrees.
 */
using UnityEngine;

public class MissionManager : BaseUIManager {

	public UILabel coinReward, content;

	public void ShowMission(int coinMustCollect){
		
		content.text = "Try to kill enemy, collect potential coin and score. You will get more life";
		coinReward.text = coinMustCollect.ToString();
		
		Show(null);
		
	}
	
	public void OnAgreeClick(){
		Hide(null);
	}
}
