/*
 * Hero controller. Each Update merges externally set key flags with keyboard input into a
 * normalized horizontal speed, with acceleration, a slide when reversing on the ground, and
 * deceleration. It then adds jumps and gravity and hands the displacement to
 * CharacterController2D.move. Other objects steer it through ForceMoving, ReleaseMoving and
 * ForceJump, and set the pipe it stands by so that running or crouching can start PipeMovement.
 * Hits arrive through OnDangerousCollide, which spends a bonus, shrinks the hero or kills it.
 * Power-ups set flags and body state on DOTween timers, and death or a win stops movement input.
 */
using DG.Tweening;
using UnityEngine;

public enum CharacterState{
    IDLE,
    RUNNING,
    JUMPING,
    SHITDOWN
}

public enum BodyState{
    SMALL,
    LARGE
}

[RequireComponent (typeof (CharacterController2D))]
[RequireComponent (typeof (Scaler))]
public class Player : MonoBehaviour {

    #region Move Params
    public BodyState bodyState;
    private bool isStarBonus;
    private bool isFlowerBonus;
    private bool isEntrying;

    /// <summary>
    /// Ranges from -1 to 1 and is multiplied by runSpeed. Reversal slides temporarily set it to
    /// ±0.5 against the new direction.
    /// </summary>
    private float normalizedHorizontalSpeed;

    private CharacterController2D _controller;
    public tk2dSpriteAnimator animator;
    private RaycastHit2D _lastControllerColliderHit;
    private Vector3 _velocity;
    public Transform fireBallPosRight;
    public Transform fireBallPosJumpRight;

    public Transform fireBallPosLeft;
    public Transform fireBallPosJumpLeft;

    private bool isLeft;
    private CharacterState state;
    private Transform myTransform;
    private bool forceJump;
    private bool forceMoving;
    /// <summary>
    /// Shared by ForceMoving and ForceJump, so the latest call of either decides the value.
    /// </summary>
    private Vector2 force;

    public float speed;
    private tk2dSprite sprite;
    private Scaler scaler;
    private bool isGrowing;
    private bool isDeath;
    private bool isWin;

    private EntryPipe currentEntry;
    private PipeMovement playerTween;
    private bool isBliking;
    private Vector3 currentScale;
    private HudManager command;
    private Collider2D myCollider2D;
    
    public float gravity = -25f;
    public float runSpeed = 8f;
    public float groundDamping = 20f; // how fast do we change direction? higher means faster
    public float inAirDamping = 5f;
    public float jumpHeight = 3f;
    public float accelerationUp = 3;
    public float accelerationDown = 5;
    public float accelerationSlide = 2.5f;

    private bool isFireAnimationFinish = true;
    private bool isFireDelayFinish = true;
    /// <summary>
    /// False while a turn-around slide runs; Update then skips normal input handling until the
    /// slide ends.
    /// </summary>
    private bool slideFinish = true;

    /// <summary>
    /// The key properties are set by code outside this class and are ORed in Update with the
    /// keyboard. The Press variants pair with Input.GetKey (held), the Down variants with
    /// Input.GetKeyDown (pressed this frame).
    /// </summary>
    public bool keyRightPress {
        get;
        set;
    }

    public bool keyLeftPress {
        get;
        set;
    }

    public bool keyDownPress {
        get;
        set;
    }

    public bool keyUpPress {
        get;
        set;
    }

    public bool keyDownDown {
        get;
        set;
    }

    public bool keyUpDown {
        get;
        set;
    }

    public bool keyRightDown {
        get;
        set;
    }

    public bool keyLeftDown {
        get;
        set;
    }

    public bool keyJumpPress {
        get;
        set;
    }

    public bool keyJumpDown {
        get;
        set;
    }

    public bool keyFirePress {
        get;
        set;
    }

    public bool keyFireDown {
        get;
        set;
    }

    #endregion

    #region Unity Methods

    void Awake () {
        animator = GetComponent<tk2dSpriteAnimator> ();
        sprite = GetComponent<tk2dSprite> ();
        // currentScale caches the sprite scale; facing is changed by flipping the sign of its x
        // and writing it back.
        currentScale = sprite.scale;
        playerTween = GetComponent<PipeMovement> ();
        _controller = GetComponent<CharacterController2D> ();
        scaler = GetComponent<Scaler>();
        command = FindObjectOfType<HudManager>();
        animator.AnimationEventTriggered = HandlerAnimationEvent;
        myTransform = transform;
        myCollider2D = collider2D;
    }

    public bool FaceLeft{
        get{
            return isLeft;
        }
    }

    private void HandlerAnimationEvent (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
    }

    public void ReleaseMoving(){
        forceMoving = false;
    }

    protected bool hasRight(){
        Vector2 position = myTransform.position;
        position.x += 0.31f;
        // Casts a 1-unit ray to the right from 0.31 units right of the centre; the Collider2D
        // converts to true when anything is hit.
        RaycastHit2D hitRaycastHit2D = Physics2D.Raycast(position, Vector2.right, 1f);
        return hitRaycastHit2D.collider;
    }

    public void ForceMoving(Vector2 force){
        this.force = force;
        forceMoving = true;
    }

    public void ForceJump(Vector2 force){
        forceJump = true;
        this.force = force;
        SoundManager.Instance.playSfx("jump_force");
    }

    private void ReleaseForceJump(){
        forceJump = false;
    }

    void Update () {
        // Escape is checked before the death and win guard, so pause still opens after death or a
        // win.
        if(Input.GetKeyDown(KeyCode.Escape)){
            Utils.ShowPause();
        }

        if (isDeath || isWin) {
            return;
        }

        if(keyFireDown || Input.GetKeyDown(KeyCode.A)){
            Fire();
        }
        
        if(forceJump){
            // v = sqrt(2·h·-gravity) reaches height h: force.y 2 with gravity -25 gives 10. The
            // horizontal part uses the same formula with force.x.
            _velocity.y = Mathf.Sqrt (2f * force.y * -gravity);
            _velocity.x = Mathf.Sqrt(2f*force.x*-gravity);

            animator.Play("jump_right");
            state = CharacterState.JUMPING;
            // forceJump stays true for 0.1 s, so this branch resets the velocity on every frame of
            // that window. Invoke finds the method by its name string.
            Invoke("ReleaseForceJump", 0.1f);
        }else{
            if(slideFinish){
                // The velocity starts from the controller's actual velocity. On the ground, y is
                // zeroed so gravity does not build up between frames.
                _velocity = _controller.velocity;

                if(_controller.isGrounded){
                    _velocity.y = 0f;
                }
                
                if (keyRightPress || Input.GetKey (KeyCode.RightArrow)) {
                    
                    // A fresh press starts at 0.1, then grows by accelerationUp per second up to
                    // 1. With accelerationUp 3, full speed comes after 0.3 s.
                    if(keyRightDown || Input.GetKeyDown(KeyCode.RightArrow)){
                        normalizedHorizontalSpeed = 0.1f;
                    }
                    
                    normalizedHorizontalSpeed += accelerationUp * Time.deltaTime;
                    if (normalizedHorizontalSpeed > 1f) {
                        normalizedHorizontalSpeed = 1f;
                    }

                    if(sprite.scale.x < 0){
                        currentScale.x = currentScale.x < 0 ? -currentScale.x : currentScale.x;
                        sprite.scale = currentScale;
                    }

                    // Pressing right while running left on the ground starts a slide: the speed
                    // becomes -0.5 (still moving left) and normal input pauses.
                    if(_controller.isGrounded && isLeft && state == CharacterState.RUNNING){
                        slideFinish = false;
                        normalizedHorizontalSpeed = -0.5f;
                       animator.Play("slide_right");
                    }

                    if(_controller.isGrounded && slideFinish){
                        state = CharacterState.RUNNING;
                        isLeft = false;
                        if(isFireAnimationFinish){
                            animator.Play("run_right");

                            // Running right into a horizontal pipe starts the entry once CanMoveIn
                            // accepts the collider.
                            if(currentEntry != null){
                                if(currentEntry.entry == IEntry.Horiziontal){
                                    if(currentEntry.CanMoveIn(myCollider2D)){
                                        playerTween.MoveIntoPipe(currentEntry);
                                    }
                                }
                            }
                        }
                    }
                } else if (keyLeftPress || Input.GetKey (KeyCode.LeftArrow)) {
                    if(keyLeftDown || Input.GetKeyDown(KeyCode.LeftArrow)){
                        normalizedHorizontalSpeed = -0.1f;
                    }

                    normalizedHorizontalSpeed -= accelerationUp * Time.deltaTime;
                    if (normalizedHorizontalSpeed < -1f) {
                        normalizedHorizontalSpeed = -1f;
                    }

                    
                    if(sprite.scale.x > 0){
                        currentScale.x = currentScale.x > 0 ? - currentScale.x : currentScale.x;
                        sprite.scale = currentScale;
                    }

                    if(_controller.isGrounded && !isLeft && state == CharacterState.RUNNING){
                        slideFinish = false;
                        normalizedHorizontalSpeed = 0.5f;
                       animator.Play("slide_left");
                    }

                    if(_controller.isGrounded && slideFinish){
                        isLeft = true;
                        state = CharacterState.RUNNING;
                        if(isFireAnimationFinish){
                            // The right-facing run clip is reused, because facing left is done by
                            // the negative sprite scale.
                            animator.Play("run_right");
                        }
                    }
                } else {
                    // Crouching on the ground stops horizontal speed and, over a vertical pipe,
                    // can start the entry.
                    if(_controller.isGrounded &&  (keyDownPress || Input.GetKey(KeyCode.DownArrow))){
                        normalizedHorizontalSpeed = 0f;
                        animator.Play("shitdown_right");
                        state = CharacterState.SHITDOWN;
                        if(currentEntry != null && currentEntry.entry == IEntry.Vertical){
                            if(currentEntry.CanMoveIn(myCollider2D)){
                                playerTween.MoveIntoPipe(currentEntry);
                            }
                        }
                    }else{
                        // With no key held, speed decays toward 0 by accelerationDown per second,
                        // in the direction given by isLeft. From 1 at 5 per second, it stops in
                        // 0.2 s.
                        if (normalizedHorizontalSpeed != 0) {
                        if (isLeft) {
                            normalizedHorizontalSpeed += accelerationDown * Time.deltaTime;
                            if (normalizedHorizontalSpeed >= 0) {
                                normalizedHorizontalSpeed = 0f;
                            }
                        } else {
                            normalizedHorizontalSpeed -= accelerationDown * Time.deltaTime;
                            if (normalizedHorizontalSpeed <= 0) {
                                normalizedHorizontalSpeed = 0f;
                            }
                        }
                    } else if(_controller.isGrounded) {
                        // Idle is entered only once speed has reached exactly 0 on the ground.
                        state = CharacterState.IDLE;
                        if(isFireAnimationFinish){
                            animator.Play("idle_right");
                        }
                    }
                    }
                }
            }else{
                // During a slide, speed moves back at accelerationSlide per second. When it
                // crosses zero, isLeft flips and the slide ends: from -0.5 at 2.5 per second, that
                // takes 0.2 s.
                if(isLeft){
                    animator.Play("slide_right");
                    normalizedHorizontalSpeed += accelerationSlide * Time.deltaTime;
                    if(normalizedHorizontalSpeed > 0){
                        isLeft = !isLeft;
                        slideFinish = true;
                    }
                }else{
                    animator.Play("slide_left");
                    normalizedHorizontalSpeed -= accelerationSlide * Time.deltaTime;
                    if(normalizedHorizontalSpeed < 0){
                        isLeft = !isLeft;
                        slideFinish = true;
                    }
                }

                // Both slide directions leave the sprite's x scale negative.
                if(sprite.scale.x > 0){
                    currentScale.x = currentScale.x > 0 ? - currentScale.x : currentScale.x;
                    sprite.scale = currentScale;
                }
            }

            // Jumps start only on the ground. jumpHeight 3 with gravity -25 gives an initial speed
            // of sqrt(150), about 12.25.
            if(_controller.isGrounded){
                if(keyJumpDown || Input.GetKeyDown(KeyCode.Space)){
                    state = CharacterState.JUMPING;
                    _velocity.y = Mathf.Sqrt (2f * jumpHeight * -gravity);
                    animator.Play("jump_right");
                    if(bodyState == BodyState.LARGE){
                        SoundManager.Instance.playSfx("jump_big");
                    }else{
                        SoundManager.Instance.playSfx("jump_small");
                    }
                }
            }
        }

        // Airborne frames override any animation chosen above with the jump clip.
        if (!_controller.isGrounded) {
             animator.Play("jump_right");
             state = CharacterState.JUMPING;
        }
        
        // The lerp factor is deltaTime times the damping: at 60 fps, ground damping 20 closes
        // about a third of the gap each frame.
        var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?

        if(forceMoving){
            // While a platform forces movement, its force.x is added to the target speed rather
            // than replacing player input.
            _velocity.x = Mathf.Lerp (_velocity.x, normalizedHorizontalSpeed * runSpeed + force.x, Time.deltaTime * smoothedMovementFactor);
        }else{
            _velocity.x = Mathf.Lerp (_velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor);
        }

        // Gravity is added after the horizontal step, and move receives the displacement, which is
        // velocity times deltaTime.
        _velocity.y += gravity * Time.deltaTime;

        _controller.move (_velocity * Time.deltaTime);

    }
    #endregion

    #region FireBall

    public void Fire(){
        // Needs the flower bonus and an elapsed cooldown. The spawn point depends on jumping or
        // not and on the sprite's facing.
        if(isFlowerBonus && isFireDelayFinish){
            Vector3 pos = Vector3.zero;
            if(state == CharacterState.JUMPING){
                pos = sprite.scale.x < 0 ? fireBallPosJumpLeft.position : fireBallPosJumpRight.position;
            }else{
                pos = sprite.scale.x < 0 ? fireBallPosLeft.position : fireBallPosRight.position;
            }

            FireBall fireBall = PoolUtil.Spawn<FireBall>("FireBall", pos);
            fireBall.Shoot(sprite.scale.x < 0);

            isFireAnimationFinish = false;
            isFireDelayFinish = false;

            animator.Play("player_fire");
            // The animation lock ends after 0.02 s and the cooldown after 0.2 s, allowing at most
            // five shots a second.
            Invoke("OnFireFinish", 0.02f);
            Invoke("OnFireDelayFinish", 0.2f);
        }
    }

    private void OnFireDelayFinish(){
        isFireDelayFinish = true;
    }

    #endregion
    
    #region Public Methods 
    public bool IsStarBonus{
        get {
            return isStarBonus;
        }
    }

    public bool IsFlowerBonus{
        get{
            return isFlowerBonus;
        }
    }

    private void OnFireFinish(){
        isFireAnimationFinish = true;
    }

    public Vector3 CurrentPosition () {
        return myTransform.position;
    }

    public void OnGetStarBonus(float starTime){
        isStarBonus = true;
        scaler.Blink();

        // A new star restarts the timer: the earlier star's sequence must not end this one.
        DOTween.Kill(this);
        // Total length is starTime plus 2 s: with starTime 10, main music resumes at 10 s and
        // isStarBonus clears at 12 s.
        DOTween.Sequence().SetId(this).
            AppendInterval(starTime)
                .AppendCallback(() =>{
                    SoundManager.Instance.playMusic(Const.MUSIC_MAIN, 1f);
                }).AppendInterval(2).AppendCallback(() =>{
                    isStarBonus = false;
                    scaler.StopBlink();
                });
        SoundManager.Instance.playMusic("17_hurry_starman", 1f);
    }

    public void OnGetFlowerBonus(){
        isFlowerBonus = true;
        if(command != null){
            command.BlinkHand();
        }
        Blinking();
    }

    public void OnDangerousCollide () {
        // Hits are ignored while growing or shrinking.
        if (isGrowing) {
            return;
        }

        // An active bonus absorbs the hit. Only one bonus is cleared per hit, and the body size is
        // kept.
        if(IsBonusing()){
            SoundManager.Instance.playSfx("loss_bonus");
            ResetAllBonus();
            Blinking();
            return;
        }

        if(bodyState == BodyState.SMALL){
            Death();
        }else{
            SoundManager.Instance.playSfx("loss_bonus");
            Blinking();
            GrowDown();
        }
    }

    void Blinking(){
        // The guard keeps blink timers from overlapping. The 2 s sequence has no id, so nothing
        // here cancels it.
        if(isBliking || isDeath){
            return;
        }

        isBliking = true;
        scaler.Blink();

        DOTween.Sequence()
            .AppendInterval(2).AppendCallback(() =>{
                isBliking = false;
                scaler.StopBlink();
            });
    }

    public void OnGetMushroomBonus () {
        isGrowing = true;
        Blinking();
        // Animation pauses for the one-second grow. bodyState becomes LARGE only when the timer
        // ends, and hits are ignored until then.
        animator.Pause();
        scaler.GrowUp(isLeft, 0.5f , 1f);
        SoundManager.Instance.playSfx("item_rise");

        DOTween.Sequence().AppendInterval(1)
            .AppendCallback(() => {
                isGrowing = false;
                bodyState = BodyState.LARGE;
                animator.Resume();
            });
    }

    public void Death () {
        if(!isDeath){
            isDeath = true;
            animator.Play ("death");
            // The death hop launches upward at 10 with gravityScale 3. With the collider disabled,
            // the body falls through the level.
            GetComponent<Rigidbody2D> ().gravityScale = 3;
            GetComponent<Rigidbody2D> ().velocity = new Vector3 (0, 10, 0);

            // Lives are clamped at 0. One life left becomes 0 and triggers GameOver; three become
            // two and trigger GameRestart.
            int life = PrefManager.CurrentLife() - 1;
            if(life < 0){
                life = 0;
            }
            PrefManager.SaveCurrentLife(life);
            scaler.StopBlink();

            GetComponent<Collider2D>().enabled = false;

            if(life == 0){
                GameManager.Instance.GameOver();
            }else{
                GameManager.Instance.GameRestart();
            }
            SoundManager.Instance.playSfx("08-you-re-dead");

            GoogleAnalyticManager.Instance.ReportEvent("Level" + PrefManager.GetCurrentLevel(), ": Death");
        }
    }

    public void GrowDown () {
        isGrowing = true;
        animator.Pause();
        scaler.GrowDown(isLeft, 1f);
        SoundManager.Instance.playSfx("item_rise");

        DOTween.Sequence().AppendInterval(1)
            .AppendCallback(() => {
                isGrowing = false;
                // bodyState turns SMALL only after the one-second shrink.
                bodyState = BodyState.SMALL;
                animator.Resume();
            });
    }

    public bool IsBonusing () {
        return isStarBonus || isFlowerBonus;
    }

    private void ResetAllBonus () {
        // The flower is cleared first and the method returns. A hit while holding both bonuses
        // therefore removes only the flower.
        if (isFlowerBonus) {
            isFlowerBonus = false;
            return;
        }

        if (isStarBonus) {
            isStarBonus = false;
            // Clearing the star restores main music immediately.
            SoundManager.Instance.playMusic(Const.MUSIC_MAIN);
            return;
        }
    }

    public CharacterState State {
        get {
            return state;
        }
    }

    public void SetIdle () {
        animator.Play ("idle_right");
    }

    public Scaler Scaler {
        get {
            return scaler;
        }
    }

    public bool IsJumping {
        get {
            return state == CharacterState.JUMPING;
        }
    }

    public bool IsWin {
        get {
            return isWin;
        }

        // Any assignment, true or false, plays idle and zeroes horizontal speed. While true,
        // Update returns before input handling.
        set {
            isWin = value;
            animator.Play("idle_right");
            normalizedHorizontalSpeed = 0;
        }
    }

    public CharacterController2D Controller{
        get {
            return _controller;
        }
    }

    public void SetSpriteScale(Vector3 newScale){
        // Only stores the scale; it reaches the sprite the next time facing is flipped.
        currentScale = newScale;
    }

    public void SetCurrentEntryPipe(EntryPipe pipe){
        // Passing null clears the pipe, so running or crouching no longer starts an entry.
        currentEntry = pipe;
    }

    #endregion

}
