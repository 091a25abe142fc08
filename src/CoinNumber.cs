using UnityEngine;

/// <summary>
/// The number that rises over a hit block, then returns to the pool. Needs a tk2dTextMesh on the
/// same object.
/// </summary>
public class CoinNumber : PoolObject {
	public float riseSpeed = 2f;
	public float showTime = 0.5f;

	tk2dTextMesh numberText;
	float timeLeft;

	public override void Awake(){
		base.Awake();
		numberText = GetComponent<tk2dTextMesh>();
	}

	public override void ResetAll(){
		timeLeft = 0;
	}

	public void SpinUp(int number){
		numberText.text = number.ToString();
		timeLeft = showTime;
	}

	void Update(){
		if(timeLeft <= 0){
			return;
		}
		myTransform.position += Vector3.up * riseSpeed * Time.deltaTime;
		timeLeft -= Time.deltaTime;
		if(timeLeft <= 0){
			PoolUtil.Despawn(myTransform);
		}
	}
}
