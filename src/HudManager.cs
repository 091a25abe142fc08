/*
 * Turns on-screen HUD button events into input flags on the Player, which Start takes from
 * GameManager. Each Down handler sets a Down flag and a Press flag, then uses Invoke to call an
 * AutoUp method 0.05 s later that clears only the Down flag. This makes Down a short pulse, while
 * Press stays set until Release. Ctrl1 drives the jump flags and Ctrl2 drives the fire flags. The
 * class also handles replay or next level and pause, blinks a hand hint, and writes score, coin
 * and life text.
 */
using UnityEngine;
using System.Collections;

public class HudManager : MonoBehaviour
{ 
    /// <summary>
    /// This is cached in Start, and every input handler dereferences it, so the handlers rely on
    /// Start having already run.
    /// </summary>
    Player playerInputController;
    public GameObject hand; // show hand and blink it.

    public tk2dTextMesh score;
    public tk2dTextMesh coin;
    public tk2dTextMesh life;

	void Start ()
	{
	    playerInputController = GameManager.Instance.Player;
	}

    public void OnRightClick()
    {
    }

    public void OnRightDown()
    {
        playerInputController.keyRightDown = true;
        playerInputController.keyRightPress = true;
        // Invoke looks the method up by its string name, so renaming OnRightAutoUp breaks it
        // without any compile error. If Down arrives twice within 0.05 s, the first scheduled call
        // clears the flag early.
        Invoke("OnRightAutoUp", 0.05f);
    }

    public void OnRightUp()
    {
    }

    public void OnRightRelease()
    {
        // Release clears only the held flag and leaves the pulse flag to the auto-up call.
        playerInputController.keyRightPress = false;
    }

    void OnRightAutoUp()
    {
        playerInputController.keyRightDown = false;
    }

    #region Index

    /// <summary>
    /// The game-over check runs first, so after a game over the level is already 1 before the win
    /// check. On a win at level 3, level 4 is saved, lives are reset and level 4's scene loads.
    /// Otherwise the saved level is reloaded.
    /// </summary>
    public void OnReplayClick()
    {
        if (GameManager.Instance.IsGameOver)
        {
            PrefManager.SaveCurrentLevel(1);
        }

        if(GameManager.Instance.IsWin)
        {
            var level = PrefManager.GetCurrentLevel() + 1;
            PrefManager.SaveCurrentLevel(level);
            PrefManager.ResetLife();
            Application.LoadLevel(Const.SCENE_LEVEL + level);
        }
        else
        {
            Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
        }
    }
    public void OnLeftClick()
    {
    }

    public void OnLeftDown()
    {
        playerInputController.keyLeftDown = true;
        playerInputController.keyLeftPress = true;
        Invoke("OnLeftAutoUp", 0.05f);
    }

    public void OnLeftUp()
    {
    }

    public void OnLeftRelease()
    {
        playerInputController.keyLeftPress = false;
    }

    void OnLeftAutoUp()
    {
        playerInputController.keyLeftDown = false;
    }

    #endregion

    #region Skate

    public void OnDownClick()
    {
        // Click sets only the held flag, with no pulse.
        playerInputController.keyDownPress = true;
    }

    public void OnDownDown()
    {
        playerInputController.keyDownDown = true;
        playerInputController.keyDownPress = true;
        Invoke("OnDownAutoUp", 0.05f);
    }

    public void OnDownUp()
    {
        // Unlike the left and right Up handlers, which are empty, this one clears the pulse at
        // once instead of waiting for the auto-up.
        playerInputController.keyDownDown = false;
    }

    public void OnDownRelease()
    {
        playerInputController.keyDownPress = false;
    }

    void OnDownAutoUp()
    {
        playerInputController.keyDownDown = false;
    }


    public void OnUpClick()
    {
        // Click sets only the held flag, with no pulse.
        playerInputController.keyUpPress = true;
    }

    public void OnUpDown()
    {
        playerInputController.keyUpDown = true;
        playerInputController.keyUpPress = true;
        Invoke("OnUpAutoUp", 0.05f);
    }

    public void OnUpUp()
    {
        playerInputController.keyUpDown = false;
    }

    public void OnUpRelease()
    {
        playerInputController.keyUpPress = false;
    }

    void OnUpAutoUp()
    {
        playerInputController.keyUpDown = false;
    }

    #endregion

    #region Game



	public void OnCtrl1Click()
	{
	}
	 
	public void OnCtrl1Down()
	{
	    playerInputController.keyJumpDown = true;
	    playerInputController.keyJumpPress = true;
	    Invoke("OnCtrl1AutoUp", 0.05f);
	}
	
	public void OnCtrl1Up()
	{
	    // Clears the jump pulse immediately, even if the scheduled auto-up has not fired yet.
	    playerInputController.keyJumpDown = false;
	}
	
	public void OnCtrl1Release()
	{
	    playerInputController.keyJumpPress = false;
	}

    void OnCtrl1AutoUp()
    {
        playerInputController.keyJumpDown = false;
    }

    public void OnCtrl2Click()
    {
    }

    public void OnCtrl2Down()
    {
        // Ctrl2 sets the fire flags, following the same pulse-and-hold pattern as the other
        // buttons.
        playerInputController.keyFireDown = true;
        playerInputController.keyFirePress = true;
        Invoke("OnCtrl2AutoUp", 0.05f);
    }

    public void OnCtrl2Up()
    {
    }

    public void OnCtrl2Release()
    {
        playerInputController.keyFirePress = false;
    }

    void OnCtrl2AutoUp()
    {
        playerInputController.keyFireDown = false;
    }

    public void OnPauseClick()
    {
        Utils.ShowPause();
    }

    #endregion

    #region Hand visulizer

    public void BlinkHand()
    {
        StartCoroutine(StartBlink(5));
    }

    /// <summary>
    /// With time 5, each 0.5 s step sets the hand to shown, hidden, shown, hidden, shown. After 2.5
    /// s the final call hides it.
    /// </summary>
    IEnumerator StartBlink(int time)
    {
        var isActive = true;
        while (time > 0)
        {
            yield return new WaitForSeconds(0.5f);
            hand.SetActive(isActive);
            isActive = !isActive;
            time--;
        }
        hand.SetActive(false);
        yield return null;
    }
    #endregion

    public void UpdateScore(int score)
    {
        // For example, 120 becomes "Score 120", while coin and life show the bare number.
        this.score.text = "Score " + score;
    }

    public void UpdateCoin(int coin)
    {
        this.coin.text = coin.ToString();
    }

    public void UpdateLife(int life)
    {
        this.life.text = life.ToString();
    }
}
