/*
 * Supplies the GameExternalController through the base class's shared static instance. It first
 * searches the loaded scene; if none is found, it instantiates the prefab from Resources and marks
 * it to survive level loads. Init runs once, right after the instance is first assigned, and later
 * calls to get return the cached object.
 */
using UnityEngine;

public class GameExternalController : ExternalController
{
    public new static GameExternalController get
    {
        get
        {
            if(ExternalController.instance == null)
            {
                ExternalController.instance = FindObjectOfType(typeof(GameExternalController)) as GameExternalController;

                if(ExternalController.instance == null)
                {
                    Debug.Log (string.Format("No GameExternalController found in scene {0}, instantiating prefab", Application.loadedLevelName));
                    ExternalController.instance = (Instantiate(Resources.Load("Game Specific/Instantiated/GameExternalController")) as GameObject).GetComponent(typeof(GameExternalController)) as GameExternalController;
                    DontDestroyOnLoad(ExternalController.instance);
                }
                (ExternalController.instance as GameExternalController).Init();
            }

            return (ExternalController.instance as GameExternalController);
        }
    }

    protected override void Init()
    {
        base.Init ();
    }
}
