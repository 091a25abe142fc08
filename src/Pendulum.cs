/*
 * Draws a pendulum built from a hinge joint and a ball. Each frame a LineRenderer is stretched
 * from the joint's transform to the ball. Editor gizmos show the joint anchors, the rod and the
 * activation range. Outside play mode, the ball is snapped to the joint's connected anchor. The
 * joint's transform is cached in DoStart, which both drawing methods then rely on.
 */
using UnityEngine;

public class Pendulum : ObjectBase {
    public HingeJoint2D hingleJoint;
    public Transform ball;
    public LineRenderer line;
    private Transform hingleJointTrans;
    public float ballInitGravity = 1f;

    public override void DoStart(){
        hingleJointTrans = hingleJoint.gameObject.transform;
    }

    void OnDrawGizmos(){
        if(myTransform != null){
            if(hingleJoint != null){
                Gizmos.color = Color.red;
                Vector3 position = hingleJointTrans.position;
                // Red gizmo between the joint position offset by the negated anchor and the joint
                // position offset by the negated connectedAnchor.
                Gizmos.DrawLine(new Vector3(position.x - hingleJoint.anchor.x, -hingleJoint.anchor.y + position.y, 0),
                    new Vector3(-hingleJoint.connectedAnchor.x + position.x, -hingleJoint.connectedAnchor.y + position.y, 0));

                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(new Vector3(position.x,position.y,0),
                    new Vector3(ball.position.x, ball.position.y, 0));
            }
            Vector3 currentPosition = myTransform.position;
            Gizmos.color = Color.blue;
            // Blue gizmo extends activeRange units to the left of the object.
            Gizmos.DrawLine(currentPosition, currentPosition + Vector3.left * activeRange);
        }
    }

    void LateUpdate(){
        // Both rope ends use a fixed z of -1 instead of the transforms' own z.
        line.SetPosition(0, new Vector3(hingleJointTrans.position.x, hingleJointTrans.position.y, -1));
        line.SetPosition(1, new Vector3(ball.position.x, ball.position.y, -1));

        if(ball != null){
            if(!Application.isPlaying){
                // In the editor, the ball is pinned at the joint position minus connectedAnchor: a
                // joint at (2,5) with connectedAnchor (0,3) puts the ball at (2,2,0).
                ball.position = new Vector3(-hingleJoint.connectedAnchor.x + hingleJointTrans.position.x, -hingleJoint.connectedAnchor.y + hingleJointTrans.position.y, 0);
            }
        }
    }
}
