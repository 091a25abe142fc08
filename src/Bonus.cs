using UnityEngine;

/// <summary>
/// A pooled power-up; the hero touching it gets the bonus its tag names, then it goes back to the
/// pool.
/// </summary>
public class Bonus : PoolObject {
	public float starTime = 10f;

	void OnTriggerEnter2D(Collider2D col){
		if(!col.CompareTag(Const.PLAYER_TAG)) return;

		Player player = col.GetComponent<Player>();
		switch(tag){
			case Const.MUSHROOM_TAG:
				player.OnGetMushroomBonus();
				break;
			case Const.FLOWER_TAG:
				player.OnGetFlowerBonus();
				break;
			case Const.STAR_TAG:
				player.OnGetStarBonus(starTime);
				break;
		}
		PoolUtil.Despawn(myTransform);
	}
}
