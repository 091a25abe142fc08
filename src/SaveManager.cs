/*
 * Popup offering extra lives for inviting friends: Start sets its message, and the buttons hide it
 * and then report Yes or No to the registered callback.
 */
using UnityEngine;

public class SaveManager : BaseUIManager {

	public UILabel content;
	
	void Start(){
		content.text = "By Invite at least 3 friends to play this game! You will get more 3 life to continue this level";
	}
	
	public void OnYesClick() {
        Hide(() =>
        {
            DispatchTweenForButtonFinishEvent(ButtonName.Yes);
        });
    }

	public void OnNoClick(){
		Hide(() =>{
			DispatchTweenForButtonFinishEvent(ButtonName.No);
		});
	}
}
