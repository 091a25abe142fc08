/*
 * Base for level objects that switch on once the player is within activeRange horizontally. Start
 * fetches the player from GameManager, runs DoStart, and polls every 0.5 s until DoActiveAction
 * fires once. CollideFromBelow tests whether the player is under the object, using fixed offsets
 * that depend on the player's body size.
 */
using UnityEngine;

public class ObjectBase : MonoBehaviour {
	public float activeRange = 6f;
	
	protected bool isDeath, isActive;
	
	protected Player player;
	protected Transform playerTrans;
	protected tk2dSpriteAnimator animator;
	
	private bool isExcuteEditorMode = false;
	private float distance;

	public Transform myTransform{get;protected set;}

	protected bool CollideFromBelow(){
		float playerHeight;
		if(player.bodyState == BodyState.LARGE){
			playerHeight = 0.695f;
		}
		else {
			playerHeight = 0.555f;
		}
		
		// A large player must be more than 0.695 below and within 0.455 horizontally; otherwise
		// the limits are 0.555 and 0.485. For example, a small player 0.6 below and 0.3 to the
		// side gives true.
		if(playerTrans.position.y < myTransform.position.y - playerHeight){
			float x;
			if(player.bodyState == BodyState.LARGE){
				x = 0.455f;
			}
			else{
				x = 0.485f;
			}
			
			float deltal = Mathf.Abs(playerTrans.position.x - myTransform.position.x);
			if(deltal <= x){
				return true;
			}
		}
		
		return false;
	}

	void Start () {
		myTransform = gameObject.transform;
		
		if(!isExcuteEditorMode){
			player = GameManager.Instance.Player;
			playerTrans = GameManager.Instance.PlayerTrans;
		}
		
		animator = GetComponent<tk2dSpriteAnimator>();
		DoStart();
		
		InvokeRepeating("DoCheckActive", 0f, 0.5f);
	}
	
	public virtual void DoStart(){

	}
	
	
	public virtual void DoActiveAction(){
		
	}
	
	private void DoCheckActive(){
		if(isActive || playerTrans == null) return;
		
		// Only horizontal distance counts; height is ignored.
		distance = playerTrans.position.x - myTransform.position.x;
		distance = distance > 0 ? distance : -distance;
		if(distance < activeRange){
			isActive = true;
			
			DoActiveAction();
			
			CancelInvoke("DoCheckActive");
		}
	}
}
