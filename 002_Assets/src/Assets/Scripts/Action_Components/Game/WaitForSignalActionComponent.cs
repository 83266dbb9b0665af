/*
 * Editor-side component for waiting on a signal, whose estimated duration depends on when other
 * timelines send that signal. When dirty, GetExecutionTime simulates every Timeline that has the
 * same state at once. Progress walks each timeline, summing execution times and recording plain
 * signal sends. The main loop then repeatedly releases the wait that the earliest matching signal
 * can satisfy. Results are written into each WaitForSignalActionComponent involved through
 * SetExecutionTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Agents/Actions/Wait For Signal")]
public class WaitForSignalActionComponent : AgentActionComponent
{
	public string signal = string.Empty;
	
	public override AgentAction GetAction ()
	{
		return new WaitForSignalAction(signal);
	}
	
	public override float GetExecutionTime (ref Vector3 position)
	{
		CheckForErrors(false);
		
		if (isDirty)
		{
			// Get all TimelineInfos that have the current state
			ArrayList timelineInfoList = GetTimelineInfoArray();
			
			// Set all WaitForSignalActionComponents after that to 0 this pass, will remove timelineInfo that contain a WaitForSignalActionComponent as first action.
			ArrayList removeTimelineInfoList = new ArrayList();
			
			// Check for WaitForSignalActionComponents. Build signal lookup. Remove TimelineInfos that has a WaitForSignalActionComponent as first action.
			ArrayList signalList = new ArrayList();
			foreach (TimelineInfo timelineInfo in timelineInfoList)
			{
				// Starts at 1 because action 0 is the timeline's init component; every wait is
				// reset to zero and flagged, so any wait the simulation can't resolve stays that
				// way.
				for(int i = 1; i < timelineInfo.timeline.GetState(this.state).actions.Length; i++)
				{
					WaitForSignalActionComponent wfsac = timelineInfo.timeline.GetState(this.state).actions[i] as WaitForSignalActionComponent;
					if (wfsac)
					{
						wfsac.SetExecutionTime(0.0f);
						wfsac.error = true;
					}
				}
				
				// A true result means the timeline stopped at a wait, so only those timelines are
				// kept for resolving.
				if (Progress(timelineInfo, timelineInfoList, signalList))
				{
					removeTimelineInfoList.Add(timelineInfo);
				}
			}
			timelineInfoList = removeTimelineInfoList;
			
			// As long as there's timelines that needs work:
			while (timelineInfoList.Count > 0)
			{
				TimelineInfo resolveInfo					= null;
				float        soonestValidSignal				= float.PositiveInfinity;
				
				// Find earliest timelineInfo with a soonest valid signal.
				foreach (TimelineInfo timelineInfo in timelineInfoList)
				{
					WaitForSignalActionComponent wfsac = (WaitForSignalActionComponent)timelineInfo.timeline.GetState(this.state).actions[timelineInfo.index];
					
					foreach (SignalInfo signalInfo in signalList)
					{
						// A signal qualifies if it has the same name, came from another timeline
						// and was sent strictly after the waiting timeline reached the wait; a
						// send at the same instant doesn't count.
						if (signalInfo.signal == wfsac.signal
							&& signalInfo.sender != timelineInfo.timeline
							&& signalInfo.time > timelineInfo.time
							&& signalInfo.time < soonestValidSignal)
						{
							// The strict comparison keeps the first timeline found when several
							// share the earliest time.
							soonestValidSignal = signalInfo.time;
							resolveInfo				= timelineInfo;
						}
					}
				}
				
				
				// resolve.
				if (resolveInfo != null)
				{
					WaitForSignalActionComponent wfsac = (WaitForSignalActionComponent)resolveInfo.timeline.GetState(this.state).actions[resolveInfo.index];
					// Example: timeline A sends "go" at 3 s after a move, and timeline B reaches
					// its wait at 1 s, so that wait gets 2 s and B's clock moves to 3.
					wfsac.SetExecutionTime(soonestValidSignal - resolveInfo.time);
					resolveInfo.time = soonestValidSignal;
					resolveInfo.index++;
					
					// Advancing past the wait may record new sends that later passes can match; a
					// timeline that runs to its end is dropped.
					if (!Progress(resolveInfo, timelineInfoList, signalList))
					{
						timelineInfoList.Remove(resolveInfo);
					}
				}
				else
				{
					// No remaining wait can be satisfied; those waits keep the zero time and error
					// flag set earlier.
					break;
				}
			}
		}
		
		return lastExecutionTime;
	}
	
	public override string GetLabel (bool adv)
	{
		return "Wait For " + (adv ? "\"" + signal + "\"" : "Signal");
	}
	
	protected override void OnValidate ()
	{
		base.OnValidate ();
		
		while(signal.StartsWith("s_"))
			signal = signal.Remove(0,2);
	}
	
	/// <summary>
	/// Clearing isDirty means components resolved in this pass skip their own simulation when asked
	/// for their time.
	/// </summary>
	protected void SetExecutionTime(float time)
	{
		lastExecutionTime = time;
		isDirty = false;
		error = false;
	}
	
	/// <summary>
	/// Advances index and time until the next wait (true) or the end of the actions (false). Null
	/// entries are skipped, and sends with activateState off are recorded at the current time
	/// without adding time. Every other component adds its GetExecutionTime and carries the
	/// position forward. The send test compares the exact type; the wait test accepts any action
	/// type assignable from WaitForSignalActionComponent.
	/// </summary>
	private bool Progress(TimelineInfo timelineInfo, ArrayList timelineInfoList, ArrayList signalList)
	{
		TimelineComponent[] actions = timelineInfo.timeline.GetState(state).actions;
		while(timelineInfo.index < actions.Length)
		{
			if (actions[timelineInfo.index] == null)
			{
				timelineInfo.index++;
			}
			else if (actions[timelineInfo.index].GetType() == typeof(SendSignalActionComponent)
				&& !((SendSignalActionComponent)actions[timelineInfo.index]).activateState)
			{
				SendSignalActionComponent ssac = (SendSignalActionComponent)actions[timelineInfo.index];
				signalList.Add(new SignalInfo(ssac.signal,timelineInfo.timeline,timelineInfo.time));
				timelineInfo.index++;
			}
			else if (actions[timelineInfo.index].GetType().IsAssignableFrom(typeof(WaitForSignalActionComponent)))
			{
				return true;
			}
			else
			{
				TimelineComponent c = actions[timelineInfo.index];
				timelineInfo.time += c.GetExecutionTime(ref timelineInfo.position);
				timelineInfo.index++;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Simulation cursor for one timeline: next action index, elapsed time and current position.
	/// </summary>
	private class TimelineInfo {
		public Timeline timeline;
		public int      index;
		public float    time;
		public Vector3  position;
		
		public TimelineInfo(Timeline timeline, string state)
		{
			this.timeline = timeline;
			// Action 0 of the state must be a TimelineInitComponent, otherwise this cast throws;
			// its position is the starting point.
			this.position = ((TimelineInitComponent)timeline.GetState(state).actions[0]).position;
			this.index = 1;
			this.time = 0.0f;
		}
	}
	
	/// <summary>
	/// One recorded send: the signal name, the sending timeline and when it was sent.
	/// </summary>
	private class SignalInfo {
		public string   signal;
		public Timeline sender;
		public float    time;
		
		public SignalInfo(string signal, Timeline sender, float time)
		{
			this.signal = signal;
			this.sender = sender;
			this.time = time;
		}
	}
	
	private ArrayList GetTimelineInfoArray()
	{
		// Get all TimelineInfos that have the current state
		Timeline[] timelines = Timeline.timelines;
		ArrayList info = new ArrayList();
		foreach(Timeline timeline in timelines)
		{
			if (timeline.HasState(this.state))
			{
				info.Add(new TimelineInfo(timeline,this.state));
			}
		}
		
		return info;
	}

	private Timeline GetTimeline ()
	{
		return (Timeline)this.gameObject.GetComponent(typeof(Timeline));
	}

	
}
