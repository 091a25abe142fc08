/*
 * Game-over popup: plays the game-over sound, then hides and either reloads the scene, clearing
 * the mission-shown flag, or loads home.
 */
using UnityEngine;

public class GameOver : BaseUIManager {

	// Use this for initialization
	void Start () {
		SoundManager.Instance.playSfx("music_game_over");
	}
	
	public void OnReplayClick(){
		PrefManager.MissionShowed(false);
		Hide(() =>{
			Utils.ReloadCurrentScence();
		});
	}
	
	public void OnHomeClick(){
		Hide(() =>{
			Application.LoadLevel(Const.SCENE_HOME);
		});
	}
}
