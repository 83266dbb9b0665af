/*
 * Builds character instances from an inspector-edited template and answers lookups about them.
 * Spawn calls SpawnMesh, which instantiates the model, renames and scales it, sets up animation
 * components on its Root bone from the rig information that TemplateController returns for rigID,
 * applies one randomly picked material set and adds FreezeLocal to custom locators. SpawnProps
 * then parents props under their locators, inactive. The query methods search the same rig
 * information or the prop sets.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Controllers/Agent Template %#t")]
public class AgentTemplate : MonoBehaviour 
{
	//NOTE:
	//In your scene, create a prefab called "TemplateController", add the script TemplateController to the prefab and put this on the root of the prefab
	//You can then create as many templates as you want to, they will be automatically read the next time you select the TemplateController prefab!
	
	public TemplateID						templateID		= TemplateID.None;
	public Transform						model			= null;
	public RigID							rigID 			= RigID.None;
	public bool								useFacialAnimations = false;
	public Vector3							scale			= Vector3.one;
	public Vector3							obstacleSize	= new Vector3(1, 1.8f, 1);
	public Vector3							positionOffset	= Vector3.zero;
	public MovementInformation				movement		= new MovementInformation();

	[System.Serializable]
	public class PropSet
	{
		public string						locator			= "R_Hand_Loc";
		public PropInformation[]			props			= new PropInformation[0];
	}
	
	[System.Serializable]
	public class PropInformation : IRandomPickerItem
	{
		public Transform					model			= null;
		/// <summary>
		/// Returned by GetProbability, which is how the IRandomPickerItem interface exposes this
		/// prop's chance when GetRandomObject picks from a set.
		/// </summary>
		public float						probability		= 1.0f;
		public float GetProbability () { return probability; }
	}
	
	[System.Serializable]
	public class MaterialSet : IRandomPickerItem
	{
		public MaterialInformation[]		renderers		= new MaterialInformation[0];
		public float						probability		= 1.0f;
		public float GetProbability () { return probability; }
	}
	
	[System.Serializable]
	public class MaterialInformation
	{
		public Material[]					materials		= new Material [0];
		/// <summary>
		/// SpawnMesh looks this name up as a GameObject under the spawned rig and assigns the
		/// materials to its Renderer; if no GameObject has the name, the entry is skipped without a
		/// warning.
		/// </summary>
		public string						rendererName	= "Hips";
	}
	
	public MaterialSet[]					materialSets	= new MaterialSet[0];
	public PropSet[] 						propSets	 	= new PropSet[0];
	/// <summary>
	/// Each name is searched in the spawned rig and gets a FreezeLocal component; names that aren't
	/// found only log a warning.
	/// </summary>
	public string[]							customLocators	= new string[0];

	private void OnValidate ()
	{
		//Force a refresh so the TemplateController will parse the new information added in the inspector
		TemplateController.refresh = true;
		TimelineComponent.SetAllDirty ();
	}
	
	/// <summary>
	/// Returns null when model is unset, and in that case no props are spawned either.
	/// </summary>
	public Transform Spawn ()
	{
		Transform mesh = SpawnMesh ();
		if (mesh) { SpawnProps (mesh); }
		return mesh;
	}
	
	public Transform SpawnMesh ()
	{
		if (model) 
		{
			Transform newRig = Object.Instantiate (model, Vector3.zero, Quaternion.identity) as Transform;	
			// Removes the "(Clone)" suffix Unity appends to instantiated names, e.g.
			// "Guard(Clone)" becomes "Guard"; it assumes the name ends with that suffix.
			newRig.name = newRig.name.Remove (newRig.name.Length - ("(Clone)").Length, ("(Clone)").Length);
			newRig.localScale = Utilities.Multiply (newRig.localScale, scale);
			
			// All animation setup is skipped when no transform named "Root" is found, but the
			// materials and locators below are still applied.
			Transform currentBone = Utilities.FindTransformByName (newRig, "Root");
			if (currentBone)
			{
				//Attach an animation componentif there isn't one already
				if (!currentBone.GetComponent (typeof(Animation))) { currentBone.gameObject.AddComponent (typeof(Animation)); }
				
				//Attach an AnimationController to prepare the animations
				AnimationController animationController = currentBone.gameObject.AddComponent (typeof(AnimationController)) as AnimationController;
				// Body animations are always added; the facial groups below are added only when
				// the rig has them and this template opts in.
				RigInformation rig = TemplateController.get.GetRigInformation (rigID);
				animationController.AddAnimations (rig.bodyAnimations);
				
				if (rig.hasFacial && useFacialAnimations)
				{
					//Dynamically add all the face animations to save memory
					animationController.AddAnimations (rig.facialAnimations.headAnimations);
					animationController.AddAnimations (rig.facialAnimations.eyesAnimations);
					animationController.AddAnimations (rig.facialAnimations.eyelidAnimations);
					animationController.AddAnimations (rig.facialAnimations.faceAnimations);
					animationController.AddAnimations (rig.facialAnimations.mouthAnimations);
					
					CopyFacialGroups cfGroups = currentBone.gameObject.AddComponent (typeof(CopyFacialGroups)) as CopyFacialGroups;
					cfGroups.Init ();
				}
					
				animationController.Init (this);
			}
			else { Debug.Log (string.Format ("{0} didn't have a bone named \"Root\", could not attach any AnimationController nor a facial restorer", templateID)); }
			
			if (materialSets.Length > 0)
			{
				// Only one set is picked per spawn; a null pick leaves the instantiated model's
				// own materials in place.
				MaterialSet set = materialSets.GetRandomObject ();
				if (set != null)
				{
					foreach (MaterialInformation info in set.renderers)
					{
						GameObject gObj = newRig.gameObject.FindGameObjectByName (info.rendererName);
						if (gObj)
						{
							Renderer renderer = gObj.GetComponent (typeof(Renderer)) as Renderer;
							if (renderer) { renderer.materials = info.materials; }
							else { Debug.LogWarning (string.Format ("The GameObject {0} didn't have a renderer attached", info.rendererName)); }
						}
					}
				}
			}
			
			//Attach a FreezeLocal on all the locators that aren't standard
			foreach (string locatorName in customLocators)
			{
				Transform locator = Utilities.FindTransformByName (newRig, locatorName);
				if (locator) { locator.gameObject.AddComponent (typeof(FreezeLocal)); }
				else { Debug.LogWarning (string.Format ("Couldn't find a locator named {0} in the model {1}", locatorName, model.name)); }
			}
			
			return newRig;
		}
		
		Debug.LogWarning (string.Format ("No characterModel found in AgentTemplate (TemplateID is: {0}), you probably forgot to drag it into the slot.", templateID));
		return null;
	}
	
	/// <summary>
	/// Unlike GetRandomProps, every prop of every set is instantiated; each is parented to its
	/// set's locator with zero local position and rotation and left inactive. The locator is
	/// searched again for each prop, and a missing locator or missing model only logs a warning.
	/// </summary>
	private void SpawnProps (Transform mesh)
	{
		foreach (PropSet set in propSets)
		{
			foreach (PropInformation info in set.props)
			{
				Transform locator = Utilities.FindTransformByName (mesh, set.locator);
				if (locator)
				{
					if (info.model)
					{
						Transform newProp = Instantiate (info.model) as Transform;
						newProp.name = newProp.name.Remove (newProp.name.Length - ("(Clone)").Length, ("(Clone)").Length);
						newProp.transform.parent = locator;
						newProp.localPosition = Vector3.zero;
						newProp.localRotation = Quaternion.identity;
						
						newProp.gameObject.SetActive (false);
					}
					else { Debug.LogWarning (string.Format ("Missing prop in locator {0} ({1})", set.locator, templateID.ToString()), this); }
				}
				else { Debug.LogWarning (string.Format ("Couldn't find locator [{0}] in {1}", set.locator, mesh.name), this); }
			}
		}
	}
	
	/// <summary>
	/// Picks one prop per set with GetRandomObject and collects the picked models' names, so the
	/// list has at most one entry per set; a null pick or a prop without a model adds nothing.
	/// </summary>
	public List<string> GetRandomProps ()
	{
		List<string> returnList = new List<string>();
		
		foreach (PropSet set in propSets)
		{
			PropInformation info = set.props.GetRandomObject ();
			if (info != null && info.model)
			{
				returnList.Add (info.model.name);	
			}
		}
		
		return returnList;
	}
	
	public bool HasProp (string propName)
	{
		foreach (PropSet set in propSets)
		{
			foreach (PropInformation info in set.props)
			{
				// Props are matched by their model's name, across all sets.
				if (info.model && info.model.name == propName) { return true; }
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Linear search over the rig's body clips only; null entries are skipped, and in GetAnimation
	/// the first clip with the name wins.
	/// </summary>
	public bool HasAnimation (string name)
	{
		foreach (AnimationClip clip in TemplateController.get.GetRigInformation (rigID).bodyAnimations.animations)
		{
			if (clip != null && clip.name == name) { return true; }
		}
		
		return false;
	}
	
	public AnimationClip GetAnimation (string name)
	{
		foreach (AnimationClip clip in TemplateController.get.GetRigInformation (rigID).bodyAnimations.animations)
		{
			if (clip != null && clip.name == name) { return clip; }
		}
		
		return null;
	}
	
	public bool HasContainer (string name)
	{
		foreach (AnimationContainer container in TemplateController.get.GetRigInformation (rigID).animationContainers)
		{
			if (container.name == name) { return true; }
		}
		
		return false;
	}
	
	/// <summary>
	/// Only the face group of the rig's facial animations is searched, not the head, eyes, eyelid
	/// or mouth groups.
	/// </summary>
	public bool HasEmotion (string name)
	{
		foreach (AnimationClip clip in TemplateController.get.GetRigInformation (rigID).facialAnimations.faceAnimations.animations)
		{
			if (clip != null && clip.name == name) { return true; }
		}
		
		return false;
	}

	public string GetAnimationFromContainer (string name)
	{
		RigInformation rig = TemplateController.get.GetRigInformation (rigID);
		return rig.GetRandomAnimationNameFromContainer (name);
	}
	
	/// <summary>
	/// Picks a random animation name from the container, then resolves it with GetAnimation among
	/// the body clips, returning null when the picked name isn't one of them.
	/// </summary>
	public AnimationClip GetAnimationClipFromContainer (string name)
	{
		RigInformation rig = TemplateController.get.GetRigInformation (rigID);
		string nameOfAnim = rig.GetRandomAnimationNameFromContainer (name);
		return GetAnimation (nameOfAnim);
	}
	
	public float GetAnimationBlendTimeForContainer (string name)
	{
		RigInformation rig = TemplateController.get.GetRigInformation (rigID);
		return rig.GetAnimationBlendTimeForContainer (name);
	}
	
	/// <summary>
	/// Adds a second AgentTemplate to this GameObject with the same settings. Movement values are
	/// copied into the copy's own MovementInformation, but the arrays are cloned shallowly: the
	/// copy gets new arrays holding the same MaterialSet and PropSet objects, so editing a set
	/// through one template changes it for both.
	/// </summary>
	[ContextMenu ("Duplicate")]
	protected void Duplicate ()
	{
		AgentTemplate copy = gameObject.AddComponent (typeof(AgentTemplate)) as AgentTemplate;
		copy.templateID = templateID;
		copy.model = model;
		copy.scale = scale;
		copy.rigID = rigID;
		copy.useFacialAnimations = useFacialAnimations;
		copy.obstacleSize = obstacleSize;
		copy.positionOffset = positionOffset;
		copy.movement.speed.normal = movement.speed.normal;
		copy.movement.speed.fast = movement.speed.fast;
		copy.movement.animation.normal = movement.animation.normal;
		copy.movement.animation.fast = movement.animation.fast;
		copy.materialSets = materialSets.Clone () as MaterialSet[];
		copy.propSets = propSets.Clone () as PropSet[];
		copy.customLocators = customLocators.Clone () as string[];
	}
}
