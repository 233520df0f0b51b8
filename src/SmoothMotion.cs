using UnityEngine;

/// <summary>
/// Follows a physics transform with extrapolated motion, pulling back harder the further it drifts.
/// </summary>
public class SmoothMotion : MonoBehaviour {

    public Transform trueTransform;

    public MinMaxFloat correctionDistance = new MinMaxFloat(0.1f, 1f);
    public MinMaxFloat correctionSpeed = new MinMaxFloat(4f, 10f);

    private Transform thisTransform;

    private Vector2 previousTruePosition;
    private Vector2 thisPreviousPosition;

    private Vector2 lastKnownVelocity;


    void OnEnable() {
        thisTransform = transform;
        previousTruePosition = trueTransform.position;
        thisPreviousPosition = thisTransform.position;
    }

    void OnDisable() {
        thisTransform.localPosition = Vector3.zero;
    }

	// Update is called once per frame
	void Update () {
        if(Time.timeScale <= 0) {
            return;
        }

        Vector2 solidPosition = trueTransform.position;
        // Skipped when the target has not moved, so this object holds still too.
        if(solidPosition != previousTruePosition) {
            // Velocity is distance over time.
            Vector2 velocity = (solidPosition - previousTruePosition) / Time.deltaTime;

            // Velocities can sometimes be invalid.
            if(float.IsNaN(velocity.sqrMagnitude)) {
                velocity = lastKnownVelocity;
            } else {
                // Calculate an offset position and initialize it at the player's last physics position.
                Vector2 offsetPosition = thisPreviousPosition + velocity * TimeManager.smoothDeltaTime;

                // Calculate the distance between the target object's physics position and this object's current position
                float distToPhysicsPos = Vector2.Distance(offsetPosition, trueTransform.position);

                // If the distance is beyond range introduce a curve.
                if(distToPhysicsPos > correctionDistance.min) {
                    // Drift between 0.1 and 1 scales catch-up between 4 and 10 per second.
                    float factor = correctionDistance.Scale(distToPhysicsPos);
                    float catchupSpeed = correctionSpeed.Lerp(factor);
                    offsetPosition = Vector2.Lerp(offsetPosition, trueTransform.position, catchupSpeed * TimeManager.smoothDeltaTime);
                }

                // Finally move the object and save the trail information.
                thisTransform.position = new Vector3(offsetPosition.x, offsetPosition.y, thisTransform.position.z);
                thisPreviousPosition = offsetPosition;
                previousTruePosition = solidPosition;
                lastKnownVelocity = velocity;
            }
        }
	}
}
