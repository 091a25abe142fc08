using UnityEngine;

/// <summary>
/// A coin placed in the level; GameManager counts them for the mission, and the hero touching one
/// collects it.
/// </summary>
public class CoinSwing : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D col){
		if(col.CompareTag(Const.PLAYER_TAG)){
			GameManager.Instance.AddCoin(1);
			Destroy(gameObject);
		}
	}
}
