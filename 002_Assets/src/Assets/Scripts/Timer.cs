/*
 * Measures real time between paired Start and Stop calls made in the same method and builds a tree
 * of nested measurements. One static current timer acts as a stack: Start pauses the running timer
 * and pushes a child that points back to it, and Stop pops back to the parent, adds the child's
 * time to it and resumes it. Finished top-level timers go into a table keyed by call site and tag,
 * and repeated runs merge. ProfilerTimer holds each node and formats the tree as indented text
 * columns.
 */
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;

// Usage: 
// 	Call Timer.Start() and then Timer.Stop() in the method you want to profile
public class Timer : MonoBehaviour {
	/// <summary>
	/// Innermost running measurement, or null when nothing is being timed; its parent chain is the
	/// stack of enclosing Start calls.
	/// </summary>
	private static ProfilerTimer timer;
	/// <summary>
	/// Profiler overhead summed in DoStart: the real time spent between reading freezeTime and
	/// starting the new timer.
	/// </summary>
	private static float timeSpentProfiling;
	/// <summary>
	/// Finished top-level timers keyed by their final hash key; created on the first counted Stop.
	/// </summary>
	private static Hashtable timerTable = null;
	
	private static void Init() {
		timerTable = new Hashtable();
		timeSpentProfiling = 0.0f;
	}
	
	/// <summary>
	/// Calls are removed at compile time unless the caller defines DEBUG. The time is read before
	/// any bookkeeping so the stack walk isn't charged to the measured code.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Start() {
		float freezeTime = Time.realtimeSinceStartup;

		DoStart(string.Empty, freezeTime);
	}
	
	[Conditional("DEBUG")]
	public static void Start(string tag) {
		float freezeTime = Time.realtimeSinceStartup;
		
		DoStart(tag, freezeTime);
	}
	
	private static void DoStart(string tag, float freezeTime) {
		// Calls during the first five frames (frameCount below 5) are skipped, as in DoStop.
		if(Time.frameCount < 5) {
			return;
		}

		string hashKey = GetHashKeyName();
		// Pause the enclosing timer at the moment Start was called; it resumes when this child is
		// stopped.
		if(timer != null) {
			timer.Stop(freezeTime);
		}
		
		// The old current timer becomes the parent, so nesting forms a linked stack.
		timer = new ProfilerTimer(tag, hashKey, timer);
		timeSpentProfiling += Time.realtimeSinceStartup - freezeTime;
		timer.Start();
	}
	
	/// <summary>
	/// Returns the caller's site as "Class.Method:line". It walks up from frame 1 past each frame
	/// whose Utilities.GetFilename result is "Timer", but not beyond the last frame.
	/// StackTrace(true) is needed to get file names and line numbers.
	/// </summary>
	private static string GetHashKeyName() {
		StackTrace t = new StackTrace(true);
		StackFrame sf;
		
		string className;
		
		int i = 1;
		do {
			sf = t.GetFrame(i);
			className = Utilities.GetFilename(sf.GetFileName());
			i++;
		} while(className == "Timer" && i < t.FrameCount);
		
		string line = sf.GetFileLineNumber().ToString();
		string methodName = sf.GetMethod().Name;
		
		return className + "." + methodName + ":" + line;
	}
	
	private static string GetFinalHashKeyName() {
		string ret = GetHashKeyName();
		
		ret = timer.GetKey() + "-" + ret.Substring(ret.IndexOf(":") + 1);
		string startKey = ret.Substring(0, ret.IndexOf(":"));
		string endKey = ret.Substring(ret.IndexOf(":") + 1);

		ret = startKey + " [" + endKey;
		
		if(timer.GetTag() != string.Empty) {
			ret += ": " + timer.GetTag();
		}
		ret += "]";
		
		return ret;
	}

	/// <summary>
	/// Returns the text up to and including the first colon, e.g. "Player.Update:" from
	/// "Player.Update:42", so DoStop compares class and method and ignores line numbers. A key with
	/// no colon, or one at index 0, logs an error and yields an empty string.
	/// </summary>
	private static string GetMethodNameFromHashKey(string key) {
		string methodName = string.Empty;

		int first = key.IndexOf(":");
		
		if(first > 0) {
			methodName = key.Substring(0, first+1);
		}
		else {
			Debug.LogError(key + " does not contain a method name! (endIndex = " + first + ")");
		}
		
		return methodName;
	}
	
	[Conditional("DEBUG")]
	public static void Stop() {
		float freezeTime = Time.realtimeSinceStartup;
		
		DoStop(string.Empty, freezeTime);
	}
	
	[Conditional("DEBUG")]
	public static void Stop(string tag) {
		float freezeTime = Time.realtimeSinceStartup;
		
		DoStop(tag, freezeTime);
	}
	
	private static void DoStop(string tag, float freezeTime) {
		if(Time.frameCount < 5) {
			return;
		}
		
		if(timerTable == null) {
			Init();
		}
		
		if(timer != null) {
			// A tag given to Stop is used only when Start gave none.
			timer.SetTag(tag);
			timer.Stop(freezeTime);
			// Start and Stop must be in the same class and method; otherwise an error is logged
			// and the stopped timer stays current.
			if(GetMethodNameFromHashKey(GetHashKeyName()) == GetMethodNameFromHashKey(timer.GetKey())) {
				string hashKey = GetFinalHashKeyName();
				
				timer.SetHashKey(hashKey);

				ProfilerTimer parent = timer.GetParent();
				// Nested case: fold this timer into the parent's children, merging with a sibling
				// of the same key. Add its time so the parent's total includes it, then resume the
				// parent from now.
				if(parent != null) {
					parent.AddChild(timer);
					parent.AddToTotalTime(timer.GetTotalTime());
					
					timer = parent;
					timer.Start();
				}
				else {
					// Top-level timer: runs with the same start line, stop line and tag merge into
					// one table entry.
					if(!timerTable.ContainsKey(hashKey)) {
						timerTable[hashKey] = timer;
					}
					else {
						((ProfilerTimer) timerTable[hashKey]).Merge(timer);
					}
					timer = null;
				}
			}
			else {
				Debug.LogError("Unmatched Timer.Stop() in " + GetHashKeyName() + ((tag != string.Empty) ? "[" + tag + "]" : string.Empty) + ". The only matching timer was started in an other method, which is not allowed. It was started in " + timer.GetKey() + ((tag != string.Empty) ? "[" + tag + "]": string.Empty) + ".");
			}
		}
		else {
			Debug.LogError("Unmatched Timer.Stop() in " + GetHashKeyName() + ((tag != string.Empty) ? "[" + tag + "]" : string.Empty) + ". A timer must be started before it can be stopped.");
		}
	}

	/// <summary>
	/// Debug output that is compiled in only when PROFILER_DEBUG is defined.
	/// </summary>
	[Conditional("PROFILER_DEBUG")]
	private static void ProfilerDebug(string text) {
		Debug.Log (text);
	}

	/// <summary>
	/// One node of the profile tree. totalTime sums across Start/Stop pairs, and children are keyed
	/// by final hash key so repeated nested calls from one site merge.
	/// </summary>
	private class ProfilerTimer {
		private float startTime;
		private float totalTime;
		private string key;
		private string tag;

		private ProfilerTimer parent;
		private Hashtable children;

		public ProfilerTimer(string tag, string key, ProfilerTimer parent) {
			this.tag = tag;
			this.key = key;

			this.parent = parent;
			children = new Hashtable();
		}
		
		public void Start() {
			startTime = Time.realtimeSinceStartup;
		}
		
		public void Stop(float time) {
			totalTime += time - startTime;
		}
		
		public float GetTotalTime() {
			return totalTime;
		}
		
		public void AddToTotalTime(float time) {
			totalTime += time;
		}
		
		/// <summary>
		/// Text before the first space of the final key, i.e. "Class.Method", left-padded by
		/// indents spaces.
		/// </summary>
		public string GetName(int indents) {
			string name = key.Substring(0, key.IndexOf(" "));
			
			return name.PadLeft(indents + name.Length);
		}
		
		/// <summary>
		/// Takes the line range between '[' and either ']' or, when tagged, ':'. Example:
		/// "Player.Update [42-57: ai]" gives "42-57".
		/// </summary>
		private string GetLines(int indents) {
			int start = key.IndexOf("[") + 1;
			int length;
			
			if(tag == string.Empty) {
				length = key.IndexOf("]") - start;
			}
			else {
				length = key.IndexOf(":") - start;
			}
			
			string lines = key.Substring(start, length);
			
			return lines.PadLeft(indents + lines.Length);
		}
		
		/// <summary>
		/// Total time as a percentage of totalTimerTime, plus the self time without children in
		/// parentheses when there are children. Example: total 0.5, children 0.2, totalTimerTime 2
		/// gives "25.00 (15.00)".
		/// </summary>
		public string GetTime(int indents, float totalTimerTime) {
			float childrenTime = 0.0f;
			ProfilerTimer childTimer;
			foreach(DictionaryEntry child in children) {
				childTimer = (ProfilerTimer) child.Value;
				childrenTime += childTimer.GetTotalTime();
			}
			
			string time = ((totalTime / totalTimerTime) * 100.0f).ToString("0.00");
			
			if(children.Count > 0) {
				time += " (" + (((totalTime - childrenTime) / totalTimerTime) * 100.0f).ToString("0.00") + ")";
			}
			
			return time.PadLeft(indents + time.Length);
		}
		
		public string GetResult(float runningTime, float totalTimerTime, int[] columnWidths, int columnSpace) {
			return DoGetResult(0, runningTime, totalTimerTime, columnWidths, columnSpace);
		}
		
		/// <summary>
		/// Writes one row for this node, then recurses into children two spaces deeper. The name
		/// column shrinks by indents so later columns stay aligned.
		/// </summary>
		private string DoGetResult(int indents, float runningTime, float totalTimerTime, int[] columnWidths, int columnSpace) {
			string result = string.Empty;
			ProfilerTimer child;
			result += GetTime(indents, totalTimerTime).PadRight(indents + columnWidths[0]) + "".PadRight(columnSpace) + 
				      GetName(0).PadRight(columnWidths[1] - indents) + "".PadRight(columnSpace) + 
				      GetLines(0).PadRight(columnWidths[2]) + "".PadRight(columnSpace) + 
				      tag.PadRight(columnWidths[3]) + "\n";
			
			SortedList list = new SortedList();
			foreach(DictionaryEntry DE in children) {
				child = (ProfilerTimer) DE.Value;
				// Negated totals sort children by descending time. The tiny offset per child
				// already added keeps keys distinct, since SortedList.Add throws on a duplicate
				// key.
				list.Add(-(child.GetTotalTime() + 0.00000001 * list.Count), child);
			}
			
			foreach(DictionaryEntry DE in list) {
				child = (ProfilerTimer) DE.Value;
				result += child.DoGetResult(indents+2, runningTime, totalTimerTime, columnWidths, columnSpace);
			}
			
			return result;
		}
		
		public void SetTag(string tag) {
			if(this.tag == string.Empty && tag != string.Empty) {
				this.tag = tag;
			}
		}
		
		public void SetHashKey(string key) {
			this.key = key;
		}
		
		public string GetTag() {
			return tag;
		}
		
		public string GetKey() {
			return key;
		}
		
		public ProfilerTimer GetParent() {
			return parent;
		}
		
		public ProfilerTimer AddChild(ProfilerTimer child) {
			if(children.ContainsKey(child.GetKey())) {
				((ProfilerTimer) children[child.GetKey()]).Merge(child);
			}
			else {
				children[child.GetKey()] = child;
			}
			
			return child;
		}
		
		public int GetColumnWidth(Columns column) {
			if(column == Columns.TIME) {
				Debug.LogError("The \"Time %\" column requires the totalTimerTime parameter - call GetColumnWidth(column, totalTimerTime) instead");
				return 0;
			}
			return DoGetColumnWidth(column, 0, 0, 0);
		}
		
		public int GetColumnWidth(Columns column, float totalTimerTime) {
			return DoGetColumnWidth(column, 0, 0, totalTimerTime);
		}
		
		/// <summary>
		/// Recursive maximum text width of one column over this node and all descendants. Time and
		/// name widths include the indentation they are printed with.
		/// </summary>
		private int DoGetColumnWidth(Columns column, int widest, int indents, float totalTimerTime) {
			string columnText = string.Empty;
			switch(column) {
				case Columns.TIME:
					columnText = GetTime(indents, totalTimerTime);
					break;
				case Columns.NAME:
					columnText = GetName(indents);
					break;
				case Columns.LINES:
					columnText = GetLines(0);
					break;
				case Columns.TAG:
					columnText = GetTag();
					break;
			}
			
			widest = Mathf.Max(widest, columnText.Length);
			
			ProfilerTimer child;
			foreach(DictionaryEntry de in children) {
				child = (ProfilerTimer) de.Value;
				
				widest = Mathf.Max(widest, child.DoGetColumnWidth(column, widest, indents + 2, totalTimerTime));
			}
			
			return widest;
		}
		
		/// <summary>
		/// Adds the other timer's time and folds its children in by key, recursing where both have
		/// the same child; unmatched children are adopted by reference.
		/// </summary>
		public void Merge(ProfilerTimer otherTimer) {
			totalTime += otherTimer.totalTime;
			
			ProfilerTimer temp;
			foreach(DictionaryEntry de in otherTimer.children) {
				temp = (ProfilerTimer) de.Value;
				
				if(!children.ContainsKey(temp.key)) {
					children[temp.key] = temp;
				}
				else {
					((ProfilerTimer) children[temp.key]).Merge(temp);
				}
			}
		}
	}
}
