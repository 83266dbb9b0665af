/*
 * On the first click only, clears the scene through MainController and then loads the Menu level.
 */
using UnityEngine;


public class EndingExitButton : MonoBehaviour
{
    bool clicked = false;
	
    public void OnClick()
    {
        if(!clicked)
        {
            clicked = true;
			
            MainController.get.ClearScene();
            LevelLoader.get.Load("Menu");
        }
    }
}
