/*
 * Sends one end-of-chapter signal when the continue button is clicked, picking it by the current
 * chapter read from InfoController's float "Chapter" variable; the clicked flag allows only one
 * send per component.
 */
using UnityEngine;


public class ChapterEndingContinueButton : MonoBehaviour
{
    bool clicked = false;
    public string endChapterOneSignal = string.Empty;
    public string endChapterTwoSignal = string.Empty;
    public string endChapterThreeSignal = string.Empty;
    public string endChapterFourSignal = string.Empty;
	
	
    public void OnClick()
    {
        if(!clicked)
        {
            // The flag is set before the signal goes out, so later clicks on this button do
            // nothing.
            clicked = true;
            int currentChapter = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Chapter"));
			
            // Chapters other than 1 to 4, such as 5, leave this empty, and the empty string is
            // still passed to SendSignal.
            string signalToBeSent = string.Empty;
			
            if(currentChapter == 1)
            {
			    signalToBeSent = endChapterOneSignal;	
            }
            else if(currentChapter == 2)
            {
			    signalToBeSent = endChapterTwoSignal;	
            }
            else if(currentChapter == 3)
            {
			    signalToBeSent = endChapterThreeSignal;	
            }
            else if(currentChapter == 4)
            {
			    signalToBeSent = endChapterFourSignal;	
            }
			
            MainController.get.SendSignal(signalToBeSent);
        }
    }
}
