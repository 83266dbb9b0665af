/*
 * Presents the ship model on the sailing map. Clicks from IO steer or stop the ship through the
 * command interpreter. Each frame the ship's transform is placed either from a running scripted
 * action, such as the bounce off land, or from the model's position and heading. The visible ship
 * child is then set onto the ocean wave surface, tilted by the wave normal and pitched by relative
 * velocity, and the camera is cut to follow it. Contacts with props are forwarded as pickups,
 * storms, the destination or land hits.
 */
using System;
using UnityEngine;

public class ShipController : MonoBehaviour {
    private Ship model;

    private IShipAction currentAction;

    public GameObject ship;

    public GameObject ocean;

    public GameObject dummy;

    public TransformationState transformationsFromOcean;

    public OceanShaderController oceanShaderController;

    public ShipWakeController wake;

    // Models rotation is clockwise with north as rotation 0
    // unity rotation is clockwise with east as rotation 0
    // So switch them, so we can see what directios they're pointing in on the
    // map
    private float modelRotationToView {
        get {
            float rotationOffset = 90;
            // Model radians become view degrees plus 90, so a model rotation of PI/2 gives 180.
            // ViewRotationToModel is the inverse and turns 180 back into PI/2.
            return (model.rotation * Mathf.Rad2Deg) + rotationOffset;
        }
    }

    // Convert rotation from a unity view into a model. See unity vs model
    // rotation comment.
    private float ViewRotationToModel(float rotation) {
        return Mathf.Deg2Rad * (rotation - 90);
    }

    void Awake() {
        oceanShaderController = ocean.GetComponent<OceanShaderController>();
        wake = GetComponentInChildren<ShipWakeController>();

        // IO's singleton is dereferenced directly here, so it must already be set when this Awake
        // runs.
        IO.singleton.onSeaClicked += this.MoveShip;
        IO.singleton.onLandClicked += this.MoveShip;
        IO.singleton.onMouseUp += this.MouseUp;
        GameEvents.gameStarted += this.GameStarted;

        dummy = GameObject.Find("Dummy");
    }

    void Start() {
    }

    void GameStarted(GameState state) {
        gameObject.transform.position = Config.singleton.startPosition.transform.position;
        gameObject.transform.rotation = Config.singleton.startPosition.transform.rotation;
        // Until a game starts, model is null and Update returns early.
        model = state.ship;
    }

    void MoveShip(Vector3 target) {
        CommandInterpreter.ShipSteerTowards(target);
        if (wake != null) {
            wake.ShipStarted();
        }
    }

    void MouseUp(Vector3 point) {
        CommandInterpreter.ShipStop();
        if (wake != null) {
            wake.ShipStopped();
        }
    }

    void OnCollisionEnter(Collision other) {
        var comp = other.gameObject.GetComponent<PropController>();
        if (comp != null && comp.type == PropController.Type.Land) {
            CollidedWithLand();
        }
    }

    void OnTriggerEnter(Collider other) {
        var component = other.GetComponent<PropController>();
        if (component != null) {
            switch (component.type) {
                case PropController.Type.TimePickup:
                    CommandInterpreter.GotTimePickup();
                    break;
                case PropController.Type.SpeedPickup:
                    CommandInterpreter.GotSpeedPickup();
                    break;
                case PropController.Type.Destination:
                    CommandInterpreter.ReachedDestination();
                    ReachedDestination();
                    break;
                case PropController.Type.Thunderstorm:
                    // The storm model is the one StormController stored on the prop when it
                    // spawned the prop.
                    var storm = other.gameObject.GetComponent<PropController>().model as Storm;
                    CommandInterpreter.ShipEncounteredStorm(storm);
                    break;
            }
        }
    }

    void OnTriggerExit(Collider other) {
        var component = other.GetComponent<PropController>();
        if (component != null) {
            switch (component.type) {
                case PropController.Type.Thunderstorm:
                    var storm = other.gameObject.GetComponent<PropController>().model as Storm;
                    CommandInterpreter.ShipEscapedStorm(storm);
                    break;
            }
        }
    }

    void CollidedWithLand() {
        var action = new BounceBackBoat(model.position, modelRotationToView, gameObject.transform.forward);
        AddAction(action);
    }

    void AddAction(IShipAction action) {
        // Do not override current anything.
        if (currentAction == null) {
            currentAction = action;
        }
    }

    private void UpdatesToXandZRotation() {
        transformationsFromOcean.anchorPosition = transform.position;
        oceanShaderController.SyncToSurface(ref transformationsFromOcean);
        transformationsFromOcean.anchorPosition.y = transformationsFromOcean.position.y;
        ship.transform.position = transformationsFromOcean.anchorPosition;

        dummy.transform.up = transformationsFromOcean.rotation;

        float magnitude = 1.0f;

        ship.transform.rotation = Quaternion.identity;
        // The tilt is read from the dummy, whose up axis was just aligned to the sampled surface
        // normal; the heading is then applied on top of it.
        ship.transform.Rotate(dummy.transform.rotation.x * Mathf.Rad2Deg * magnitude, 0, dummy.transform.rotation.z * Mathf.Rad2Deg * magnitude);
        ship.transform.Rotate(0, transform.rotation.eulerAngles.y, 0);

        float pitchAngle = -12;
        // Pitch is -12 degrees times the relative velocity, so 0.5 gives -6 degrees about X.
        ship.transform.Rotate(pitchAngle * model.relativeVelocity, 0, 0);
    }

    private void UpdateFromAction() {
        currentAction.Integrate();
        gameObject.transform.position = currentAction.position;
        gameObject.transform.Rotate(0, currentAction.rotationY, 0);
        if (currentAction.isComplete) {
            // When the action is done, the model is forced to the action's end pose so physics
            // resumes from there; the view heading is converted back to model radians.
            CommandInterpreter.ShipForceToPosition(currentAction.position, ViewRotationToModel(currentAction.rotationY));
            currentAction = null;
        }
    }

    private void UpdateFromPhysics() {
        gameObject.transform.position = model.position;
        gameObject.transform.Rotate(0, modelRotationToView, 0);
    }

    private void ReachedDestination() {
        // Once GameStarted is unhooked, a later game start no longer resets this ship or replaces
        // its model.
        GameEvents.gameStarted -= this.GameStarted;
    }

    void Update() {
        if (model == null) {
            return;
        }

        // Rotation is reset each frame, so the Rotate calls that follow set the heading outright
        // instead of adding to last frame's.
        gameObject.transform.rotation = Quaternion.identity;

        if (currentAction != null) {
            UpdateFromAction();
        } else {
            UpdateFromPhysics();
        }

        UpdatesToXandZRotation();


        // The camera target is flattened to y 0, so the wave height of the ship does not move it.
        Vector3 pos = new Vector3(transform.position.x, 0, transform.position.z);
        CameraController.get.CutToSpherical(pos, Config.singleton.cameraDistance, Config.singleton.cameraZenith, Config.singleton.cameraAzimuth);
    }

}
