/*
 * Game-state classes. Modifier pairs a type with a remaining duration. Ship steps its heading and
 * speed toward targets each frame, while storms it touches bend the heading along the wind. Storm
 * places itself at random around the ship. Ship learns of modifier pickups and wind changes
 * through GameEvents. Reset must run after Config has loaded a map, because it reads the start
 * marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class Modifier {
    public enum Type : int { Speed, Time }
    public Type type;
    public float expiration;

    public Modifier(Type type, float expiration) {
        this.type = type;
        this.expiration = expiration;
    }

    public bool Expired() {
        // A duration of zero or less counts as expired.
        return expiration <= 0;
    }

    // Factory methods
    public static Modifier SpeedModifier() {
        return new Modifier(Type.Speed, Config.singleton.speedModiferExpiration);
    }

    public static Modifier TimeModifier() {
        return new Modifier(Modifier.Type.Time, Config.singleton.timeModiferExpiration);
    }
}

public class Ship {
    const float ModelToTopDownView = -1f;
    const float TopDownViewToModel = -1f;
    
    //http://answers.unity3d.com/questions/547957/getting-object-to-move-at-a-constant-angle-velocit.html
    public enum State : int { ControlledByPhysics, ControlledByAnimation }
    /// <summary>
    /// Update integrates only in ControlledByPhysics; in any other state, position and direction
    /// are left for other code to set.
    /// </summary>
    public State state;

    public enum Momentum : int { Braking, Accelerating, Idle }
    public Momentum momentum;

    public Vector3 position;
    public float velocity;
    public Vector3 direction;

    // Physics
    public Vector3 directionTarget;
    public float directionAcceleration;
    float velocityMaximum;
    Vector3 windSpeed;
    List<Storm> stormsInContact;

    public Ship() {
        GameEvents.modifierPickedUp += ModifierPickedUp;
        GameEvents.modifierExpired += ModifierExpired;
        GameEvents.windDirectionChanged += state => { windSpeed = state.windSpeed; };
    }

    public float rotation {
        get {
            // Result is in radians with Z negated, so direction (0,0,-1) gives π/2;
            // DirectionFromRotation is its inverse.
            return Mathf.Atan2(direction.z * ModelToTopDownView, direction.x);
        }
    }

    Vector3 DirectionFromRotation(float rotation) {
        // PI is needed as a phase shift, since the degrees start from the pole instead of the equator
        return new Vector3(Mathf.Cos(rotation), 0, Mathf.Sin(rotation + Mathf.PI));
    }

    public float relativeVelocity {
        get {
            return velocity / velocityMaximum;
        }
    }

    public void Reset() {
        velocity = 0;
        velocityMaximum = Config.singleton.shipMovementSpeed;

        Vector3 rotation = Config.singleton.startPosition.transform.rotation.eulerAngles;
        // Turns the marker's yaw into the heading its transform faces: yaw 0 gives (0,0,1) and yaw
        // 90 gives (1,0,0).
        direction = new Vector3(Mathf.Cos((rotation.y - 90) * Mathf.Deg2Rad), 0, Mathf.Sin((rotation.y - 90) * Mathf.Deg2Rad) * TopDownViewToModel);
        directionAcceleration = 0;
        directionTarget = Vector3.zero;
        position = Config.singleton.startPosition.transform.position;
        windSpeed = Vector3.zero;

        state = State.ControlledByPhysics;
        momentum = Momentum.Idle;
        stormsInContact = new List<Storm>();
    }

    public void EncounteredStorm(Storm storm) {
        stormsInContact.Add(storm);
    }

    public void EscapedStorm(Storm storm) {
        stormsInContact.Remove(storm);
    }

    // Handlers
    void ModifierPickedUp(GameState state, Modifier modifier) {
        if(modifier.type == Modifier.Type.Speed) {
            // The limit is recomputed from GameState on both pickup and expiry, so it follows the
            // modifiers GameState currently counts.
            velocityMaximum = state.shipSpeedAfterModifiers();
        }
    }
    
    void ModifierExpired(GameState state, Modifier modifier) {
        if(modifier.type == Modifier.Type.Speed) {
            velocityMaximum = state.shipSpeedAfterModifiers();
        }
    }

    public void Stop(bool usePhysics = true) {
        if(usePhysics) {
            // Braking keeps the current heading as the target, so the ship slows without turning.
            directionTarget = direction;
            momentum = Momentum.Braking;
        } else {
            velocity = 0;
            directionAcceleration = 0;
            momentum = Momentum.Idle;
        }
    }

    public void ForceToPosition(Vector3 target, float rotationY) {
        Stop(false);
        position = target;
        // Setting both vectors means no rotation follows the jump.
        direction = directionTarget = DirectionFromRotation(rotationY);
    }

    public void SteerTowards(Vector3 target) {
        directionTarget = Vector3.Normalize(target - position);
        momentum = Momentum.Accelerating;
    }

    float StormFactor() {
        float vel = 0;
        foreach (var storm in stormsInContact) {
            // The strongest storm wins, and its pull grows with the ship's distance from the storm
            // centre; with no storms the value stays 0.
            vel = Mathf.Max (vel, storm.speedModifier * Vector3.Distance(position, storm.position));
        }

        // With vel 2, windSpeedMax 10 and stormSpeedVarianceMax 50 this gives 200/500 = 0.4; the
        // returned factor never exceeds 0.8.
        float windSpeed = vel * 100 / (Config.singleton.windSpeedMax * Config.singleton.stormSpeedVarianceMax); 
        float clamp = 0.8f;
        return System.Math.Min(clamp, windSpeed);
    }

    float VelocityAcceleration() {
        float accel = 0f;
        float rel = 0f;

        switch (momentum) {
            case Momentum.Accelerating:
                if (velocity > velocityMaximum) {
                    // Above the limit, for example after a speed modifier expires, the ship slows
                    // at a rate equal to velocityMaximum.
                    accel = -velocityMaximum;
                } else {
                    rel = velocity / velocityMaximum;
                    // Acceleration fades as speed nears the limit: with a limit of 10,
                    // shipMovementAcceleration 4 and velocity 5, it gives 2.
                    accel = Mathf.Lerp(Config.singleton.shipMovementAcceleration, 0, rel);
                }
                break;

            case Momentum.Braking:
                rel = (velocityMaximum - velocity) / velocityMaximum;
                // Deceleration is full at top speed and fades toward zero as the ship slows: with
                // a limit of 10 and velocity 5, it gives -2. Idle falls through and returns 0.
                accel = Mathf.Lerp(-Config.singleton.shipMovementAcceleration, 0, rel);
                break;
        }

        return accel;
    }

    void Integrate() {
        float factor = StormFactor();
        // Direction
        // http://docs.unity3d.com/ScriptReference/Vector3.RotateTowards.html
        var dir = Vector3.Normalize(directionTarget + Vector3.Normalize(windSpeed) * factor);
        // Turns at most shipRotationAcceleration·Δt radians per step; the last argument, 0, keeps
        // the length of direction unchanged.
        direction = Vector3.RotateTowards(direction, dir, Config.singleton.shipRotationAcceleration * Time.smoothDeltaTime, 0f);

        // Velocity
        float acceleration = VelocityAcceleration();
        // Velocity is updated before the displacement, so the step moves at the new speed.
        velocity += acceleration * Time.smoothDeltaTime;

        Vector3 displacement = direction * velocity * Time.smoothDeltaTime;
        position += displacement;
    }

    public void Update() {
        if(state == Ship.State.ControlledByPhysics) {
            Integrate();
        }
    }
}

public class Storm {
    public Vector3 position;
    public float speedModifier;
    float threshold = 20f;

    public Storm() {}

    public bool IsOutOfRange(Vector3 shipPosition) {
        // Storms more than 20 units from the ship count as out of range.
        return Vector3.Distance(shipPosition, position) > threshold;
    }

    public static Storm Spawn(GameState state) {
        Storm storm = new Storm();

        Vector3 spawnPosition = state.ship.position;
        spawnPosition.y = 1;
        // Picks a random point on a ring around the ship, between the min and max spawn distances,
        // at height 1.
        float angle = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
        float mag = UnityEngine.Random.Range(Config.singleton.stormDistanceToShipAtSpawnMin, Config.singleton.stormDistanceToShipAtSpawnMax);
        spawnPosition.x += Mathf.Cos(angle) * mag;
        spawnPosition.z += Mathf.Sin(angle) * mag;
        storm.position = spawnPosition;

        storm.speedModifier = UnityEngine.Random.Range(Config.singleton.stormSpeedVarianceMin, Config.singleton.stormSpeedVarianceMax);
        return storm;
    }
}
