using UnityEngine;

/// <summary>
/// This class manages quotes played from collectables.
/// </summary>
public class QuotesController : MonoBehaviour {
	private bool init;
	
	public string[] quoteLookups = new string[0]; //use 'Local.STR[quoteLookups[num]]' to get the actual quote text
	private bool[] used = new bool[0];
	
	private static QuotesController instance = null;
	public static QuotesController get {
        get {
            if (instance == null)
            {
				instance = Resources.Load("Standard/Instantiated/QuotesController", typeof(QuotesController)) as QuotesController;
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }
		
	
	/// <summary>
	/// Request a new quote.
	/// </summary>
	/// <returns>
	/// The text of the quote.
	/// </returns>
	public string GetNewQuote() {
		// The used flags are sized lazily on the first call, and again after every quote has been
		// drawn once, so quotes repeat only after a full round.
		if(!init) {
			used = new bool[quoteLookups.Length];
			init = true;
		}
		int index = 0;
		// Rerolls until an unused index comes up; the flags after this loop always leave at least
		// one entry free until the round ends.
		do {
			index = UnityEngine.Random.Range(0, quoteLookups.Length);
		}while(used[index]);
		used[index] = true;
		
		//check if we have used them all
		bool anyUnused = false;
		for(int i = 0; i < used.Length; i++) {
			if(used[i] == false) {
				anyUnused = true;
				break;
			}
		}
		
		//reset if needed
		if(anyUnused == false) {
			// Clearing init makes the next call allocate a fresh all-false array, starting a new
			// round.
			init = false;
		}
		return Local.STR[quoteLookups[index]];
	}

}
