/*
 * Hazard that waits startDelay seconds after activation, then tweens between toPos and fromPos
 * with elastic easing, repeating while repeat is true. Any contact with the player is passed to
 * OnDangerousCollide.
 */
using DG.Tweening;
using UnityEngine;

public class PipeTrap : ObjectBase {
    public Vector3 fromPos;
    public Vector3 toPos;
    public float speed;
    public bool isHoritiontal;
    public float startDelay;
    public bool repeat = true;

    public override void DoActiveAction(){
        DOTween.Sequence()
            .AppendInterval(startDelay)
            .AppendCallback(() => {
                StartMove();
            });
    }

    public void StartMove(){
        // Each leg's duration is the remaining distance over speed, so the first leg from a start
        // position other than fromPos can differ in length from later ones.
        myTransform
            .DOMove(toPos, Vector3.Distance(myTransform.position, toPos) / speed)
            .SetEase(Ease.InOutElastic).OnComplete(() => {
                myTransform.DOMove(fromPos, Vector3.Distance(myTransform.position, fromPos) / speed)
                    .SetEase(Ease.InOutElastic).OnComplete(() => {
                        if(repeat){
                            StartMove();
                        }
                    });
            });
    }

    void OnTriggerEnter2D(Collider2D col){
        if(col.CompareTag(Const.PLAYER_TAG)){
            GameManager.Instance.Player.OnDangerousCollide();
        }
    }
}
