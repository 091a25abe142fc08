using UnityEngine;

/// <summary>
/// The hero's fire ball: flies to one side, then returns to the pool after lifeTime.
/// </summary>
public class FireBall : PoolObject {
	public float speed = 10f;
	public float lifeTime = 2f;

	public void Shoot(bool toLeft){
		GetComponent<Rigidbody2D>().velocity = new Vector2(toLeft ? -speed : speed, 0f);
		CancelInvoke("Release");
		Invoke("Release", lifeTime);
	}

	void Release(){
		PoolUtil.Despawn(myTransform);
	}
}
