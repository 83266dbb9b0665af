/*
 * Maps the numeric "QuestState" variable to the matching quest's localized text. The controller
 * itself is loaded lazily from Resources on first access.
 */
using UnityEngine;

[System.Serializable]
public class Quest {
    public int id = -1;
    public string textLookup = string.Empty;
}

public class QuestController : MonoBehaviour {
    public Quest[] quests = {};

	private static QuestController instance = null;
	public static QuestController get {
		get {
			if (instance == null) {
				instance = Resources.Load("Standard/EditMode/QuestController", typeof(QuestController)) as QuestController;
			}
			
			return instance;
		}
	}

	public string GetCurrentQuestText() {
		Quest quest = null;

		// The state is stored as a float and rounded here, so 2.6 selects quest id 3.
		int questState = Mathf.RoundToInt(InfoController.get.GetVariable<float>("QuestState"));
		for (int i = 0; i < this.quests.Length; i++) {
			// If several quests share the id, a warning is logged and the last match wins.
			if (this.quests[i].id == questState) {
				if (quest != null) {
					Debug.LogWarning("Found another quest with the same id! This shouldn't happen");
				}
				quest = this.quests[i];
			}
		}

        if (quest != null) {
            InfoController.get.SetVariable("QID", "Quest_" + quest.textLookup);
        }
        // Returns an empty string when no quest matches.
        return quest == null ? string.Empty : Local.STR["Quest_" + quest.textLookup];
    }
}
