/*
 * Destroys this object on start once its same-named trigger has fired.
 */
using UnityEngine;

public class HammerInitiator : MonoBehaviour
{
    void Start()
    {
        if (InfoController.get.IsVariableSet("trigger_" + name + "_fired"))
        {
            Destroy(gameObject);
        }
    }
}
