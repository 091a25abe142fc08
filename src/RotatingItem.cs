using UnityEngine;

/// <summary>
/// Spins the object about z by speed degrees a second.
/// </summary>
public class RotatingItem : MonoBehaviour {
    public float speed;
    private Transform myTransform ;
    private Vector3 rotation ;
    private Quaternion quaternion = new Quaternion();
    public bool repeat = true;

    void Awake(){
        myTransform = transform;
        rotation = myTransform.localRotation.eulerAngles;
    }

    void Update(){
        rotation.z -= speed * Time.deltaTime;
        quaternion.eulerAngles = rotation;
        myTransform.localRotation = quaternion;
    }
}
