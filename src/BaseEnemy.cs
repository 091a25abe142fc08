/*
 * Base behaviour for enemies: it caches its components, polls every 0.1 s until the player is
 * within activeRange, then fires DoActiveAction once. Only after that does it route trigger
 * contacts to virtual hooks chosen by the other collider's tag. Player contacts are sorted into
 * star-bonus, stomp from above, hit from below or harmful, using short linecasts just outside the
 * enemy's width/heigh box. Subclasses override DoStart, DoActiveAction, ResetAll and the On...
 * hooks, which are empty here.
 */
using UnityEngine;

public class BaseEnemy : MonoBehaviour {

	/// <summary>
	/// Distance each probe line sits beyond the edge of the width/heigh box.
	/// </summary>
	public float rayCastMargin = 0.02f;
	public float width;
	public float heigh;
	/// <summary>
	/// Lengths of the top and bottom probes (raycastWidth) and the side probes (raycastHeigh); each
	/// probe is centred on the side of the box it tests.
	/// </summary>
	public float raycastWidth;
	public float raycastHeigh;
	
	/// <summary>
	/// Radius in world units, measured as straight-line distance to the player, that switches the
	/// enemy on.
	/// </summary>
	public float activeRange = 6f;

	protected bool isDeath;
	protected bool isActive;
	/// <summary>
	/// Set on the first player trigger contact and cleared on exit, so one overlap gives a single
	/// player reaction.
	/// </summary>
	protected bool isCollidingWithPlayer;

	protected Player player;
	protected Transform playerTrans;
	
	protected tk2dSpriteAnimator animator;
	protected Movement moveController;

	private float distance;
	public Transform myTransform{get;protected set;}

	/// <summary>
	/// Unity runs this before OnEnable and Start, so the cached transform and components are ready
	/// for ResetAll and DoStart.
	/// </summary>
	private void Awake(){
		myTransform = gameObject.transform;
		animator = GetComponent<tk2dSpriteAnimator>();
		moveController = this.GetComponent<Movement>();
	
	}
	
	private void Start () {
		player = GameManager.Instance.Player;
		playerTrans = GameManager.Instance.PlayerTrans;
		DoStart();
		// Polls ten times a second from the first frame; DoCheckActive cancels the poll once
		// activated, and nothing here restarts it.
		InvokeRepeating("DoCheckActive", 0f, 0.1f);
	}
	
	public virtual void DoStart(){
	}
	
	/// <summary>
	/// Also runs on every re-enable so subclasses can restore their state; isActive itself is not
	/// cleared here.
	/// </summary>
	private void OnEnable(){
		ResetAll();
	}

	public virtual void DoActiveAction(){

	}

	private void DoCheckActive(){
		// A null player transform just skips this tick, so polling goes on until one exists.
		if(isActive || playerTrans == null) return;
		
		distance = Vector3.Distance(playerTrans.position, myTransform.position);
		if(distance < activeRange){
			isActive = true;
			
			DoActiveAction();
			
			CancelInvoke("DoCheckActive");
		}
	}

	private void OnTriggerEnter2D(Collider2D col){

		// Called for every contact before the active check, so subclasses see triggers even while
		// inactive.
		DoTriggerEnter(col);
		if(isActive) {

			switch(col.tag){
			
				case Const.PLAYER_TAG : 
					if(!isCollidingWithPlayer) {
						isCollidingWithPlayer = true;
						// Star bonus takes priority over the stomp and underside tests.
						if(player.IsStarBonus){
							OnCollideWithStarPlayer(col);
						}
						else{
							bool isDangerous = true;
							
							// A grounded player is always harmed; only an airborne one can stomp
							// or hit from below, and above is tested first.
							if(!player.Controller.isGrounded){
								if(CollideFromAbove(col)){
									isDangerous = false;
									ForcePlayerJump();
									OnAboveCollideWithPlayer(col);
								}
								else if(CollideFromBelow(col)){
									isDangerous = false;
									OnBelowCollideWithPlayer(col);
								}
								
							}
							if(isDangerous) {
								player.OnDangerousCollide();
							}
						}
					}
					
					break;
				
				// All five platform tags go to the same hook; IsCollidePlatform tests the same
				// set.
				case Const.BACKGROUND_TAG:
					OnCollideWithPlatform(col);
					break;
				
				case Const.BRICK_TAG:
					OnCollideWithPlatform(col);
					break;

				case Const.BLACKBOX_TAG:
					OnCollideWithPlatform(col);
					break;

				case Const.PIPE_TAG:
					OnCollideWithPlatform(col);
					break;
				
				case Const.ENTRYPIPE_TAG:
					OnCollideWithPlatform(col);
					break;

				case Const.FIREBALL_TAG:
					OnCollideWithFireball(col);
					break;

				case Const.KOOPA_ROOT_TAG:
					OnCollideWithKoopaRoot(col);
					break;
				
				case Const.BOUNDARY_TAG:
					OnCollideWithBoundary(col);
					break;
					
				// Any other tag, untagged colliders included, lands here.
				default:
					OnCollideWithSomething(col);
					break;
			}
			
		}
	}

	
	public virtual void OnCollideWithStarPlayer(Collider2D col){
		
	}
	
	public virtual void OnAboveCollideWithPlayer(Collider2D col){
		
	}
	
	public virtual void OnBelowCollideWithPlayer(Collider2D col){
		
	}
	
	public virtual void OnCollideWithPlatform(Collider2D col){
		
	}
	
	public virtual void OnCollideWithFireball(Collider2D col){
		
	}
	
	public virtual void OnCollideWithSomething(Collider2D col){
		
	}
	
	public virtual void OnCollideWithKoopaRoot(Collider2D col){
		
	}

	public virtual void OnCollideWithBoundary(Collider2D col){
		
	}
	
	protected virtual void DoTriggerEnter(Collider2D col){
	}
	
	protected virtual void ResetAll(){
	}
	
	private void OnTriggerExit2D(Collider2D collider){
		// Ground probes run on every exit, whether active or not, and are passed to the subclass
		// hook.
		DoTriggerExit(collider, HasLeftBackground(), HasRightBackground());

		if(isActive) {
			if(collider.CompareTag(Const.PLAYER_TAG)) {
			    isCollidingWithPlayer = false;
			}
		}
	}
	
	protected virtual void DoTriggerExit(Collider2D col, bool hasLeftBackground, bool hasRightBackground){
	}
	
	protected bool CollideFromAbove(Collider2D col){
		// The probe is a horizontal line heigh/2 + margin above centre; the x shift reduces to
		// raycastWidth/2, so the line is centred. Example: width 1, raycastWidth 0.8 gives a line
		// from x−0.4 to x+0.4. The result is true only if the first collider the line meets is
		// col.
		Vector2 mPos = this.myTransform.position;
		
		mPos.y += this.heigh * 0.5f + rayCastMargin;
		mPos.x -= this.width * 0.5f - (width - raycastWidth) * 0.5f;
		
		if(Physics2D.Linecast(mPos, mPos + Vector2.right * raycastWidth).collider == col){
			return true;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// The side probes are vertical lines raycastHeigh long.
	/// </summary>
	protected bool CollideFromRight(Collider2D col){
		// The same centring along y: the start is heigh/2 − (heigh − raycastHeigh)/2 =
		// raycastHeigh/2 below centre, just past the right edge.
		Vector2 mPos = this.myTransform.position;
		
		mPos.x += this.width * 0.5f + rayCastMargin;
		mPos.y -= this.heigh * 0.5f - (heigh - raycastHeigh) * 0.5f;
		
		if(Physics2D.Linecast(mPos, mPos + Vector2.up * raycastHeigh).collider == col){
			return true;
		}
		else {
			return false;
		}
	}
	
	protected bool CollideFromLeft(Collider2D col){
		Vector2 mPos = this.myTransform.position;
		
		mPos.y -= this.heigh * 0.5f - (heigh - raycastHeigh) * 0.5f;
		mPos.x -= this.width * 0.5f + rayCastMargin;
		
		if(Physics2D.Linecast(mPos, mPos + Vector2.up * raycastHeigh).collider == col){
			return true;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Mirror of CollideFromAbove, heigh/2 + margin below centre.
	/// </summary>
	protected bool CollideFromBelow(Collider2D col){
		Vector2 mPos = this.myTransform.position;
		
		mPos.x -= this.width * 0.5f - (width - raycastWidth) * 0.5f;
		mPos.y -= this.heigh * 0.5f + rayCastMargin;
		
		if(Physics2D.Linecast(mPos, mPos + Vector2.right * raycastWidth).collider == col){
			return true;
		}
		else {
			return false;
		}
	}
	
	
	/// <summary>
	/// Looks for anything below floor level just past the left end of the bottom probe: the line
	/// runs leftward from x − raycastWidth/2 to x − 1.5·raycastWidth. Any collider counts, not only
	/// background tags.
	/// </summary>
	protected bool HasLeftBackground(){
		Vector2 mPos = this.myTransform.position;
		
		mPos.x -= this.width * 0.5f - (width - raycastWidth) * 0.5f;
		mPos.y -= this.heigh * 0.5f + rayCastMargin;
		
		RaycastHit2D hit = Physics2D.Linecast(mPos, mPos - Vector2.right * raycastWidth);
		if(hit.collider == null){
			return false;
		}
		else {
			return true;
		}
	}

	/// <summary>
	/// Right-hand mirror, spanning x + raycastWidth/2 to x + 1.5·raycastWidth.
	/// </summary>
	protected bool HasRightBackground(){
		Vector2 mPos = this.myTransform.position;
		
		mPos.x += this.width * 0.5f - (width - raycastWidth) * 0.5f;
		mPos.y -= this.heigh * 0.5f + rayCastMargin;
		
		RaycastHit2D hit = Physics2D.Linecast(mPos, mPos + Vector2.right * raycastWidth);
		if(hit.collider == null){
			return false;
		}
		else {
			return true;
		}
	}
	
	protected void ForcePlayerJump(){
		player.ForceJump(new Vector2(0f, 0.759f));
	}
	
	public float Width{
		get{
			return this.width;
		}
	}
	
	public float Heigh{
		get{
			return this.heigh;
		}
	}
	
		
	/// <summary>
	/// The same five tags that OnTriggerEnter2D sends to OnCollideWithPlatform.
	/// </summary>
	protected bool IsCollidePlatform(Collider2D col){
		if(col.CompareTag(Const.BACKGROUND_TAG) || col.CompareTag(Const.BRICK_TAG) || col.CompareTag(Const.BLACKBOX_TAG) || col.CompareTag(Const.PIPE_TAG) || col.CompareTag(Const.ENTRYPIPE_TAG)){
			return true;
		}
		else{
			return false;
		}
	}
	
	public virtual void CollideFromBelowWithPlayer(){
	}
	
	public virtual void CollideFromAboveWithPlayer(){
	}
	
	public virtual void CollideWithStarPlayer(){
	}
}
