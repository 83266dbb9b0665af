/*
 * Defines an item that can be combined with other items. Each `Interaction` is keyed by the other
 * item's name and holds parallel lists of effects. `UseWith` finds the matching interaction, runs
 * every effect by its type, then may destroy one or both items. Ownership is not kept on the item
 * itself but in `InfoController` variables named by `codeName`. Setting that variable unlocks the
 * item and clearing it destroys the item. The create and delete methods let an editor grow and
 * shrink the interaction and effect arrays.
 */
using UnityEngine;

using Dialogue;
[System.Serializable]
public abstract class BaseItem : IItem  {
	
	#region Nested types
	/// <summary>
	/// `effects` and `effectsType` are parallel arrays, so entry i of one always describes entry i
	/// of the other.
	/// </summary>
	[System.Serializable]
	public class Interaction {
		public string itemName = "";
		public string[] effects = new string[0];
		public EffectType[] effectsType = new EffectType[0];
		public bool destroyThis = true;
		public bool destroyOther = true;

		public enum EffectType {
			VARIABLE,
			SIGNAL,
			ACTION
		}

		public void CreateNewEffect() {
			System.Array.Resize<string>(ref effects, effects.Length+1);
			System.Array.Resize<EffectType>(ref effectsType, effectsType.Length+1);
			effects[effects.Length-1] = "";
			effectsType[effectsType.Length-1] = EffectType.VARIABLE;
		}
		
		/// <summary>
		/// Removes every effect whose text equals `effect`, duplicates included, and compacts both
		/// arrays together. For example, ["a","b","a"] minus "a" gives ["b"]. If nothing is left,
		/// one blank VARIABLE effect is added, so the list is never empty.
		/// </summary>
		public void DeleteEffect(string effect) {
			string[] tempEffects = new string[effects.Length];
			EffectType[] tempTypes = new EffectType[effectsType.Length];
			int count = 0;
			for(int i=0; i<effects.Length; i++) {
				if(effects[i] != effect) {
					tempEffects[count] = effects[i];
					tempTypes[count] = effectsType[i];
					count ++;
				}
			}
			System.Array.Resize<string>(ref tempEffects, count);
			System.Array.Resize<EffectType>(ref tempTypes, count);
			effects = tempEffects;
			effectsType = tempTypes;
			if(effects.Length == 0) {
				CreateNewEffect();
			}
		}
		
		/// <summary>
		/// The arrays are assigned by reference, so the clone and the original share the same
		/// effect elements until one of them is resized.
		/// </summary>
		public Interaction Clone() {
			return new Interaction {
				itemName = itemName,
				effects = effects,
				effectsType = effectsType,
				destroyThis = destroyThis,
				destroyOther = destroyOther
			};
		}
	}
	#endregion
	
	protected abstract string classifierID { get; }
	
	public Texture2D image;
	public string _name = "";
	public string name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}
	
	public virtual string codeName {
		get {
			// An empty name gives an empty code name; otherwise the result is prefix plus name,
			// e.g. "Inventory" and "Key" give "Inventory_Key".
			return name != "" ? classifierID + "_" + name : "";
		}
	}
	public Interaction[] interactions = new Interaction[0];
	/// <summary>
	/// Only the array is copied; the `Interaction` objects inside it are shared with
	/// `interactions`.
	/// </summary>
	public Interaction[] interactionsCopy { get { return interactions.Clone () as Interaction[]; } }
	protected CursorInfo _cursorInfo = new CursorInfo ();
	
	public bool unlocked { get { return InfoController.get.IsVariableSet( codeName ); } }
	
	/// <summary>
	/// Reuses one `CursorInfo` instance and refreshes it on each read. The offset is the image
	/// centre by integer division, e.g. a 33x20 image gives (16,10).
	/// </summary>
	public CursorInfo cursorInfo {
		get {
			_cursorInfo.icon = image;
			_cursorInfo.offset = new Vector2 (image.width / 2, image.height / 2);
			return _cursorInfo;
		}
	}
	
	public bool CanInteractWith (IItem item)  {
		return GetInteraction(item.name) != null;
	}
	
	public void UseWith (IItem item) {
		Interaction interaction = GetInteraction(item.name);
		if(interaction != null) {
			for (int i=0; i<interaction.effects.Length; i++) {
				string effect = interaction.effects[i];
				switch(interaction.effectsType[i]) {
				case Interaction.EffectType.VARIABLE:
					// If the effect names an inventory item, the prefixed item variable is set,
					// which unlocks that item. Otherwise the effect text is used as a raw variable
					// name.
					if (InventoryController.get.HasItem (effect)) {
						InfoController.get.SetVariable (classifierID + "_" + effect);
					} else {
						InfoController.get.SetVariable (effect);
					}
					break;
				case Interaction.EffectType.SIGNAL:
					MainController.get.SendSignal(effect);
					break;
				case Interaction.EffectType.ACTION:
					// The action id combines this item, the other item and the effect index, so
					// each effect of each interaction gets a distinct id.
					new ActionParser(effect, codeName + "_" + interaction.itemName + "_" + i).Run(new Conversation(null));
					break;
				default:
					Debug.LogWarning(string.Format ("EffectType {0} not implemented",interaction.effectsType[i]));
					// Unknown effect types are logged and then handled as VARIABLE effects.
					goto case Interaction.EffectType.VARIABLE;
				}
			}
			// Destruction runs only after all effects, so effects still see both items as present.
			if (interaction.destroyThis) {
				DestroyItem();
			}
			if (interaction.destroyOther) {
				item.DestroyItem();
			}
		}
	}

	/// <summary>
	/// A new interaction starts with one blank effect to match the non-empty invariant kept by
	/// `DeleteEffect`.
	/// </summary>
	public Interaction CreateNewInteraction() {
		System.Array.Resize<Interaction>(ref interactions, interactions.Length+1);
		interactions[interactions.Length-1] = new Interaction();
		interactions[interactions.Length-1].CreateNewEffect();
		return interactions[interactions.Length-1];
	}
	
	public Interaction GetInteraction(string itemName) {
		// Returns the first interaction with that name, or null when there is none.
		return System.Array.Find (interactions, current => current.itemName == itemName);
	}
	
	public void DeleteInteraction(Interaction interaction) {
		interactions = System.Array.FindAll (interactions, current => current != interaction);
	}
	
	/// <summary>
	/// Clearing the `codeName` variable makes `unlocked` false.
	/// </summary>
	public void DestroyItem () {
		InfoController.get.ClearVariable (codeName);
	}
}
