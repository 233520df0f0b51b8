/*
 * Pushes this object's Rigidbody along with its parent on every physics step, using a force
 * proportional to the parent's estimated velocity plus a force proportional to how much that
 * velocity changed since the previous step. OnEnable clears the stored history, so the first step
 * after enabling starts from zero velocity.
 */
using UnityEngine;

public class HingeParentForce : MonoBehaviour {

    public Transform parentTrans;
    Rigidbody thisRigidbody;

    public float velocityStength = 100f;
    public float accelStrength = 200f;

    Vector3 previousVelocity;
    Vector3 previousParentPosition;
    bool hasPreviousParentPosition;

    void OnEnable()
    {
        hasPreviousParentPosition = false;
    }

    void Awake()
    {
        if (parentTrans == null)
        {
            parentTrans = transform.parent;
        }
        thisRigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // The parent velocity comes from its position change; on the first step
        // previousParentPosition is taken from the parent's current position.
        if (!hasPreviousParentPosition)
        {
            previousParentPosition = parentTrans.position;
            previousVelocity = Vector3.zero;
            hasPreviousParentPosition = true;
        }
        // Velocity is the parent's displacement over one step, so a move of 0.1 units in a 0.02 s
        // step gives 5 units per second; on the first step the displacement is zero.
        Vector3 currentVelocity = (parentTrans.position - previousParentPosition) / Time.deltaTime;
        Vector3 deltaVelocity = currentVelocity - previousVelocity;
        thisRigidbody.AddForce(currentVelocity * velocityStength + deltaVelocity * accelStrength);
        previousParentPosition = parentTrans.position;
        previousVelocity = currentVelocity;
    }
}
