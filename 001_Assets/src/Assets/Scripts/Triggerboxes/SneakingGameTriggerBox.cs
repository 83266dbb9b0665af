using UnityEngine;

/// <summary>
/// An implementation of a TriggerBox that works explicitly for the 3D sneaking game. At the moment it is only used with finish flag built for that scene.
/// </summary>
public class SneakingGameTriggerBox : TriggerBox {

    override public bool canFire {
        get {
            // The box can fire only while SneakingActive is set. DoFire clears it, so the box
            // fires once per activation.
            return isConditionTrue && InfoController.get.IsVariableSet("SneakingActive");
        }
    }

    public override void Start() {
        // With oneShot false, the box can fire again after SneakingActive is set again. This
        // override does not call the base Start.
        oneShot = false;
    }

    void OnTriggerStay(Collider other) {
        // This only fires for objects on layer 10, and never while HasCross is set.
        if (!MainController.get.isLoading && !InfoController.get.IsVariableSet("HasCross") && triggerType == AREA_TRIGGER_TYPE.PLAYER && other.gameObject.layer == 10) {
            this.Fire();
        }
    }

    protected override void DoFire() {
        // fire off the signal
        MainController.get.SendSignal("s_" + state);
        InfoController.get.ClearVariable("SneakingActive");
    }

    // A function for quickly identifying placed trigger boxes.
    void OnDrawGizmos() {
        BoxCollider box = GetComponent(typeof(BoxCollider)) as BoxCollider;
        if (box) {
            GizmoUtilities.DrawCube(transform.TransformPoint(box.center), box.size, transform.rotation, Color.black, 0.4f);
            GizmoUtilities.DrawWireCube(transform.TransformPoint(box.center), box.size, transform.rotation, Color.black, 0.8f);
        }
    }
}
