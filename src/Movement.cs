/*
 * Moves an object either along an HOPath that loops back and forth, or by setting Rigidbody2D
 * velocity. Each move records a MoveState that callers can read. Awake caches the transform, the
 * sprite, its starting scale and the rigidbody. It fetches the path only when moveByPath is set,
 * so StartMovingByPath needs that flag. Horizontal moves face the sprite by setting the sign of
 * its x scale.
 */
using UnityEngine;
using DG.Tweening;
using Holoville.HOTween;
using Holoville.HOTween.Path;

public enum MoveState
{
    /// <summary>
    /// MOVING_LEFT starts at 1, so the others are 2 to 5. The default value 0 names no member, and
    /// moveState holds it until a move method runs.
    /// </summary>
    MOVING_LEFT = 1, MOVING_RIGHT, STOP, FALLING, UPPING
}

public class Movement : MonoBehaviour
{
	public float speed = 2f;
	public bool moveByPath;
	private bool movingLeft = true;
	
	private Transform myTransfrom;
	private MoveState moveState;
	private tk2dSprite sprite;
	private Vector3 currentScale;
	private HOPath movePath;
	private float duration;

	private Holoville.HOTween.Tweener tweener;
	private Rigidbody2D mRigidBody2D;
    
	void Awake ()
	{
	    myTransfrom = transform;
		sprite = GetComponent<tk2dSprite>();
        currentScale = sprite.scale;
        if (moveByPath)
        {
            movePath = GetComponent<HOPath>();
        }
        mRigidBody2D = GetComponent<Rigidbody2D>();
	}

    /// <summary>
    /// Start moving with repleat
    /// </summary>
    public void StartMovingByPath()
    {
        // Duration is the path length, the sum of its segment lengths, over speed.
        float duration = 0f;
        // For example, with points (0,0), (3,4) and (3,8) and speed 2, the duration is 5/2 + 4/2 =
        // 4.5 s per leg.
        for (int i = 1; i < movePath.Points.Length; i++)
            duration += Vector3.Distance(movePath.Points[i - 1], movePath.Points[i]) / speed;
        // Loops(-1, Yoyo) repeats forever, going back and forth, and the linear ease keeps the
        // speed constant along the path.
        tweener = HOTween.To(myTransfrom, duration, new TweenParms().Prop("position", movePath.MakePlugVector3Path().Is2D(false)).Ease(EaseType.Linear).
                                                            Loops(-1, Holoville.HOTween.LoopType.Yoyo));

    }

    /// <summary>
    /// Each completion toggles the direction, mirrors the sprite and calls InvertFly again, so the
    /// flip repeats every duration seconds with no stop.
    /// </summary>
    void InvertFly()
    {
        DOTween.Sequence().AppendInterval(duration).OnComplete(() =>
        {
            movingLeft = !movingLeft;
            if (movingLeft) //default normal flip.
            {
                sprite.scale = Vector3.one;
            }
            else
            {
                sprite.scale = new Vector3(-1f, 1, 1);
            }
            InvertFly();
        });
    }

    public void MoveDown() //compare with game physics
    {
        moveState = MoveState.FALLING;
        mRigidBody2D.velocity = Vector2.zero;
        // With speed 2, MoveDown sets (0, -2.4), MoveUp sets (0, 4) and SlowMoveDown sets (0, -4).
        mRigidBody2D.velocity = Vector2.up * (-1.2f * speed);
    }

    public void MoveUp() //compare with game physics
    {
        moveState = MoveState.UPPING;
        mRigidBody2D.velocity = Vector2.zero;
        mRigidBody2D.velocity = Vector2.up * (2* speed);
    }
    
    public void SlowMoveDown()
	{	
		moveState = MoveState.FALLING;
		mRigidBody2D.velocity = Vector2.up * (-2f * speed);
	}

    public void MoveLeft() //compare with game physics
    {
        moveState = MoveState.MOVING_LEFT;
        // MoveLeft forces the x scale positive and MoveRight forces it negative, so an x scale of
        // -1 becomes 1 on MoveLeft.
        currentScale.x = currentScale.x > 0 ? (currentScale.x) : -currentScale.x;
        sprite.scale = currentScale;
        mRigidBody2D.velocity = Vector2.zero;
        mRigidBody2D.velocity = -speed * Vector2.right;
	}
    
    public void MoveRight() //compare with game physics
	{
		moveState = MoveState.MOVING_RIGHT;
		currentScale.x = currentScale.x > 0 ?( -currentScale.x): currentScale.x;
		sprite.scale = currentScale;
	    mRigidBody2D.velocity = Vector2.zero;
        mRigidBody2D.velocity = Vector2.right * speed;
	}
    
    public void StopMoving()
    {
		moveState = MoveState.STOP;
        // Path movers are paused through their tween and physics movers get zero velocity; neither
        // touches the other's state.
        if (moveByPath)
        {
            StopTween();
        }
        else
        {
            mRigidBody2D.velocity = Vector2.zero;
        }
	}

    /// <summary>
    /// Turning off the collider lets the object fall through everything. Freeing rotation, setting
    /// gravity to 3 and launching it at (-3, 6) makes it arc up and to the left.
    /// </summary>
    public void FreeFallRotate() //HAT
    {
        moveState = MoveState.FALLING;
        GetComponent<Collider2D>().enabled = false;
        mRigidBody2D.fixedAngle = false;
        mRigidBody2D.gravityScale = 3;
        mRigidBody2D.velocity = new Vector3(-3, 6);
    }

    public MoveState MoveState
    {
        get { return moveState; }
    }


    public bool HasBackgroud(bool hasLeftBackground, bool hasRightBackground)
    {
        // && binds tighter than ||, so each direction is checked against its own flag. STOP,
        // FALLING and UPPING always give false.
        if (moveState == MoveState.MOVING_LEFT && hasLeftBackground ||
            moveState == MoveState.MOVING_RIGHT && hasRightBackground)
        {
            return true;
        }

        return false;
    }

    public void StopTween()
    {
        // The tweener is set only by StartMovingByPath. Pause keeps the tween's position so it can
        // be resumed later.
        tweener.Pause();
    }
}
