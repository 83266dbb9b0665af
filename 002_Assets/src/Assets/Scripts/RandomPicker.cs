using UnityEngine;

/// <summary>
/// Class to assist in picking random items.
/// 
/// The class works by reading in a list of objects implementing IRandomPickerItem and using their 
/// GetProbability() method to determine their probability of being selected.
/// When Pick() is called, a value between 0.0 and the total probability is chosen and the index of the
/// item with the corresponding probability is returned.
/// </summary>
public class RandomPicker {


    #region Fields

    /// <summary>
    /// The sum of all the probabilities of all the picks.
    /// </summary>
    float totalProbability;

    /// <summary>
    /// List storing the summed probability up to each object.
    /// 
    /// For example if there are 3 picks selected with probabilities 
    /// [0.5, 0.1, 0.2] the picks array would be [0.0, 0.5, 0.6]
    /// and the total probability would be .8
    /// </summary>
    float[] picks;
	#endregion
	
	#region Public Methods
	/// <summary>
	/// Init the specified items.
	/// </summary>
	/// <param name="items">Items.</param>
	public RandomPicker(IRandomPickerItem[] items){
		// Starts with an empty array so that a null list passed to Update still leaves picks
		// non-null.
		picks = new float[]{};
		Update(items);
	}

    /// <summary>
    /// Updates the probabilities given the new list of items to choose from.
    /// </summary>
    /// <param name="items">Items.</param>
    public float Update(IRandomPickerItem[] items) {
        float tempTotal = 0.0f;
        // A null list keeps the previous picks array but sets the total to 0, so Pick returns -1
        // until a non-null list is given.
        if (items != null) {
            picks = new float[items.Length];
            for (int i = 0; i < items.Length; i++) {
                // Each entry holds the sum before item i, so item i owns [picks[i], picks[i+1]).
                // For example, [0.5, 0.1, 0.2] gives [0, 0.5, 0.6] with a total of 0.8.
                picks[i] = tempTotal;
                tempTotal += items[i].GetProbability();
            }
        }
        totalProbability = tempTotal;
        return totalProbability;
    }

    /// <summary>
    /// Selects an item at random from the list given to Update() in proportion
    /// to their assigned probability.
    /// </summary>
    public int Pick() {
        // A zero total (empty list or all-zero probabilities) returns -1 instead of an index.
        if (totalProbability != 0.0f) {
            // Random.value includes 1.0, so the pick can equal the total. For example, with a
            // total of 0.8, Random.value 0.6875 gives 0.55, which is index 1.
            return Pick(Random.value * totalProbability, 0, picks.Length -1);
        } else {
            return -1;
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Binary search for the last index whose start is at most the pick. It relies on picks[0]
    /// being 0 and on the starts never decreasing.
    /// </summary>
    int Pick(float pick, int min, int max) {
        int midpoint = ((min + max) / 2);
        if (picks[midpoint] > pick) {            
            return Pick(pick, min, midpoint - 1);
        } else if(midpoint + 1 <= max && picks[midpoint + 1] <= pick){
            return Pick(pick, midpoint + 1, max);
        }else {
			return midpoint;
        }
    }
    #endregion
}
