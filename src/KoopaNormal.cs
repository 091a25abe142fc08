using UnityEngine;

/// <summary>
/// A pooled walking enemy: once awake it walks (or follows its path), turns at walls and ledges,
/// and dies of a stomp, a fire ball, the star hero or a KoopaRoot.
/// </summary>
public class KoopaNormal : BaseEnemy {

	public override void DoActiveAction(){
		if(moveController.moveByPath){
			moveController.StartMovingByPath();
		}else{
			moveController.MoveLeft();
		}
	}

	public override void OnCollideWithPlatform(Collider2D col){
		if(CollideFromLeft(col)){
			moveController.MoveRight();
		}else if(CollideFromRight(col)){
			moveController.MoveLeft();
		}
	}

	/// <summary>
	/// Leaving a platform with no ground ahead turns the walker back.
	/// </summary>
	protected override void DoTriggerExit(Collider2D col, bool hasLeftBackground, bool hasRightBackground){
		if(isDeath || !IsCollidePlatform(col) || moveController.HasBackgroud(hasLeftBackground, hasRightBackground)) return;

		if(moveController.MoveState == MoveState.MOVING_LEFT){
			moveController.MoveRight();
		}else if(moveController.MoveState == MoveState.MOVING_RIGHT){
			moveController.MoveLeft();
		}
	}

	public override void OnAboveCollideWithPlayer(Collider2D col){
		Die();
	}

	public override void OnCollideWithFireball(Collider2D col){
		PoolUtil.Despawn(col.transform);
		Die();
	}

	public override void OnCollideWithStarPlayer(Collider2D col){
		Die();
	}

	public override void OnCollideWithKoopaRoot(Collider2D col){
		Die();
	}

	public override void OnCollideWithBoundary(Collider2D col){
		PoolUtil.Despawn(myTransform);
	}

	void Die(){
		if(isDeath) return;

		isDeath = true;
		moveController.FreeFallRotate();
		GameManager.Instance.AddScore(100);
	}
}
