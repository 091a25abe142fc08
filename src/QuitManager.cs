/*
 * Quit confirmation popup whose buttons hide it and then report Yes or No to the registered
 * callback.
 */
using UnityEngine;

public class QuitManager : BaseUIManager {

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
