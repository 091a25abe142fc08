/*
 * Base for reusable objects: caches the transform in Awake and calls ResetAll on every enable so
 * subclasses reinitialise.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour {
	protected Transform myTransform;
	
	public virtual void Awake(){
		myTransform = transform;
	}
	
	void OnEnable(){
		ResetAll();
	}
	
	public virtual void ResetAll(){

	}
}
