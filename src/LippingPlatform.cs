/*
 * Moves a platform with DOTween from its current position to toPos and back to fromPos at constant
 * speed, looping while repeat is set, once DoActiveAction starts it. While the player stands on
 * it, the platform pushes the player along. Horizontal platforms set a sideways forced velocity.
 * Vertical ones force the player upward, or raise gravity while descending. The moveToLeft and
 * upping flags come once from the first position relative to toPos, then flip at the end of each
 * leg so ForcePlayerMoving follows the current direction.
 */
using DG.Tweening;
using UnityEngine;

public class LippingPlatform : ObjectBase {
    public Vector3 fromPos;
    public Vector3 toPos;
    public float speed;
    public bool isHoritiontal;
    public bool repeat = true;

    private bool moveToLeft;
    private bool upping;
    private bool playerStandOn;
    private bool isChecked;

    public override void DoActiveAction() {
        StartMove();
    }

    void OnTriggerEnter2D(Collider2D col){
        if(col.CompareTag(Const.PLAYER_TAG)){
            // The player only counts as standing on the platform when the trigger entry is not
            // judged to come from below.
            if(!CollideFromBelow()){
                playerStandOn = true;
                ForcePlayerMoving();
                return;
            }
        }
    }

    void OnTriggerExit2D(Collider2D col){
        if(col.CompareTag(Const.PLAYER_TAG)){
            // The hero leaving restores the gravity that vertical platforms may have raised to
            // -100 while descending.
            player.gravity = -40f;
            playerStandOn = false;
            GameManager.Instance.Player.ReleaseMoving();
            return;
        }
    }

    public void StartMove(){
        // The direction flags are worked out only on the first call. For example, a platform at x
        // 0 with toPos.x 5 gets moveToLeft false, so the first leg pushes the player at +speed.
        if(!isChecked){
            isChecked = true;
            if(myTransform.position.x < toPos.x){
                moveToLeft = false;
            }else{
                moveToLeft = true;
            }

            if(myTransform.position.y < toPos.y){
                upping = true;
            }else{
                upping = false;
            }
        }

        if(playerStandOn){
            ForcePlayerMoving();
        }

        // Duration is distance over speed, so speed is units per second: 6 units at speed 2 takes
        // 3 s. The linear ease keeps the platform's velocity constant, matching the constant force
        // given to the player.
        myTransform
            .DOMove(toPos, Vector3.Distance(myTransform.position, toPos) / speed)
            .SetEase(Ease.Linear)
            .OnComplete(() => {
                // The flags are flipped here so that the push applies to the return leg.
                moveToLeft = !moveToLeft;
                upping = !upping;

                if(playerStandOn){
                    ForcePlayerMoving();
                }

                myTransform.DOMove(fromPos, Vector3.Distance(myTransform.position, fromPos) / speed)
                    .SetEase(Ease.Linear)
                    .OnComplete(() => {
                        if(repeat){
                            // The flags are flipped back before restarting, because StartMove no
                            // longer recomputes them once isChecked is set.
                            moveToLeft = !moveToLeft;
                            upping = !upping;
                            StartMove();
                        }
                    });
            });
    }

    private void ForcePlayerMoving(){
        if(isHoritiontal){
            if(moveToLeft){
                GameManager.Instance.Player.ForceMoving(new Vector2(-speed, 0));
            }else{
                GameManager.Instance.Player.ForceMoving(new Vector2(speed, 0));
            }
        }else{
            if(upping){
                player.gravity = -40f;
                GameManager.Instance.Player.ForceMoving(new Vector2(0, speed));
            }else{
                // While the platform descends, the player gets no force, only gravity raised from
                // -40 to -100.
                player.gravity = -100f;
            }
        }
    }
}
