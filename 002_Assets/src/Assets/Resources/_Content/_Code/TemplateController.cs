/*
 * A singleton loaded from a Resources prefab that indexes AgentTemplate children and
 * RigInformation components by ID, falling back to assigned defaults for None or unknown IDs. The
 * static refresh flag makes the get accessor run Init, which rebuilds both dictionaries from
 * scratch; loading sets it, and while it stays true every access to get rebuilds them again.
 * Validate walks the indexed templates and logs model and mesh problems.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Template controller holds onto selected stats for templates and product units.
/// </summary>
public class TemplateController : MonoBehaviour {
	private static TemplateController instance = null;
	public static TemplateController get {
		get {
			if (instance == null)
			{
				instance = Resources.Load("Standard/EditMode/TemplateController", typeof(TemplateController)) as TemplateController;
				// Setting refresh here builds the dictionaries before the first lookup; if the
				// load fails, instance is null and the Init call throws.
				refresh = true;
			}
			if(refresh)
				instance.Init();
			return instance;
		}
	}
	
	/// <summary>
	/// Public and static; setting it true makes the next access to get rebuild both dictionaries.
	/// </summary>
	public static bool refresh = false;
	
	public AgentTemplate defaultTemplate;
	public RigInformation defaultRigInformation;
	private Dictionary<TemplateID, AgentTemplate> templates;
	private Dictionary<RigID, RigInformation> rigs;
	
	/// <summary>
	/// Initializes the templates and rig information dictionaries for lookup.
	/// </summary>
	void Init() {
		templates = new Dictionary<TemplateID, AgentTemplate>();
		// The true argument includes inactive children, so disabled templates are still indexed.
		AgentTemplate[] agentTemplates = GetComponentsInChildren<AgentTemplate>(true);
		foreach(AgentTemplate v in agentTemplates) {
			// None is skipped because GetTemplate answers None with defaultTemplate and would
			// never reach such an entry.
			if(v.templateID != TemplateID.None) {
				if(templates.ContainsKey(v.templateID)) {
					Debug.LogWarning(v.templateID + " exists more than once in TemplateController!", this);
					// The first template found with an ID wins; later duplicates are logged and
					// ignored.
					continue;
				}
				templates.Add(v.templateID, v);
			}
		}
		
		rigs = new Dictionary<RigID, RigInformation>();
		// Only components on this object are read, not its children as with templates.
		RigInformation[] rigInformation = GetComponents<RigInformation>();
		foreach(RigInformation v in rigInformation) {
			if(v.rigID != RigID.None) {
				if(rigs.ContainsKey(v.rigID)) {
					Debug.LogWarning(v.rigID + " exists more than once in TemplateController!", this);
					continue;
				}
				rigs.Add(v.rigID, v);
			}
		}
	}
	
	/// <summary>
	/// Gets the information for a given template.
	/// </summary>
	/// <param name="id">
	/// A <see cref="TemplateID"/>
	/// </param>
	/// <returns>
	/// A <see cref="AgentTemplate"/>
	/// </returns>
	public AgentTemplate GetTemplate(TemplateID id) {
		if(id == TemplateID.None) {
			return defaultTemplate;
		}
		// A destroyed template still has its key but compares equal to null, so it falls through
		// to the error path.
		if(templates.ContainsKey(id) && templates[id] != null) {
			return templates[id];
		}
		// Unknown IDs log an error yet still return defaultTemplate rather than null.
		Debug.LogError("This templateID (" + id + ") isn't associated with an AgentTemplate", this);
		return defaultTemplate;
	}
	
	/// <summary>
	/// Gets the rig information.
	/// </summary>
	/// <returns>
	/// The RigInformation.
	/// </returns>
	/// <param name='id'>
	/// RigID
	/// </param>
	public RigInformation GetRigInformation(RigID id) {
		if(id == RigID.None) {
			return defaultRigInformation;
		}
		// Unlike GetTemplate, there is no null check, so a destroyed RigInformation is returned as
		// it is.
		if(rigs.ContainsKey(id)) {
			return rigs[id];
		}
		Debug.LogError("This rigID (" + id + ") isn't associated with an RigInformation", this);
		return defaultRigInformation;
	}
	
	/// <summary>
	/// Validate this instance.
	/// </summary>
	public void Validate() {
		// Iterates the dictionary built by Init, so it covers only templates with a non-None,
		// first-seen ID.
		foreach(KeyValuePair<TemplateID, AgentTemplate> pair in templates) {
			AgentTemplate template = pair.Value;
			if(template.model == null) {
				Debug.LogError(string.Format("[ID: {0}]: No model found in template", pair.Key));
				continue;
			}
			MeshFilter[] filters = template.model.GetComponentsInChildren<MeshFilter>(true);
			
			foreach(MeshFilter filter in filters) {
				if(filter.sharedMesh == null) {
					Debug.LogError(string.Format("[ID: {0}, model: {1}]: No mesh found in filter on {2}", pair.Key, template.model.name, filter.name));
					continue;
				}
				// Each failed check moves on to the next filter, so one mesh reports at most one
				// problem.
				if(float.IsNaN(filter.sharedMesh.bounds.center.x) || 
					float.IsNaN(filter.sharedMesh.bounds.center.y) ||
					float.IsNaN(filter.sharedMesh.bounds.center.z) ) {
					Debug.LogError(string.Format("[ID: {0}, model: {1}]: The center of the mesh bounds has NaN", pair.Key, template.model.name));	
					continue;
				}
				if(float.IsNaN(filter.sharedMesh.bounds.extents.x) || 
					float.IsNaN(filter.sharedMesh.bounds.extents.y) ||
					float.IsNaN(filter.sharedMesh.bounds.extents.z) ) {
					Debug.LogError(string.Format("[ID: {0}, model: {1}]: The extends of the mesh bounds has NaN", pair.Key, template.model.name));
					continue;
				}
			} 
		}
		Debug.Log("DONE - VALIDATE TEMPLATES");
	}
}
