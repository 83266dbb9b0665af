/*
 * Script commands and predicates for dialogue actions, each an IScriptCommand whose Run receives
 * the Conversation for variable access. Cmd_* classes perform an effect and return true; P_*
 * classes are predicates whose return value is the test. They compose: Cmd_IF runs its command
 * only when its predicate holds, Cmd_ONCE runs it at most once per flag variable, and P_NOT
 * inverts a predicate. P_CMP_base turns an operator name into an expected sign and a negation
 * flag, which DoCompare applies. ToString renders each command back in script form.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Dialogue {
public class Cmd_SIGNAL : IScriptCommand {
	private string signal;
	public Cmd_SIGNAL(string s) {
		signal=s;
	}
	public bool Run(Conversation state) {
		MainController.get.SendSignal(signal);
		return true;
	}
	public override string ToString() {
		return string.Format("SIGNAL #{0} // SIGNAL constant\n", signal);
	}
}

public class Cmd_SIGNAL_var : IScriptCommand {
	private string varName;
	public Cmd_SIGNAL_var(string v) {
		varName=v;
	}
	public bool Run(Conversation state) {
		// The variable holds the signal name, e.g. a variable set to Door sends Door; an empty or
		// null value logs a warning instead.
		string signalName=state.GetVariable<string>(varName);
		if(!string.IsNullOrEmpty(signalName)) {
			MainController.get.SendSignal(signalName);
		}
		else {
			Debug.LogWarning(string.Format("No event name stored in variable '{0}'. Did you mean SIGNAL #{0} instead?", varName));
		}
		return true;
	}
	public override string ToString() {
		return string.Format("SIGNAL {0} // SIGNAL variable\n", varName);
	}
}

public class Cmd_ONCE : IScriptCommand {
	private IScriptCommand command;
	private string varName;
	public Cmd_ONCE(IScriptCommand c, string v) {
		command=c;
		varName=v;
	}
	public bool Run(Conversation state) {
		// A flag of zero lets the command run; the flag is set to 1 first, so the command does not
		// run again even if it returns false.
		if(state.GetVariable<float>(varName)==0) {
			state.AssignVariable(varName, 1);
			return command.Run(state);
		}
		return true; // Don't run, but don't break the flow
	}
	public override string ToString() {
		return string.Format("{0}\t\t\tONCE {1}\n", command, varName);
	}
}

public class Cmd_IF : IScriptCommand {
	private IScriptCommand command;
	private IScriptCommand predicate;
	public Cmd_IF(IScriptCommand c, IScriptCommand p) {
		command=c;
		predicate=p;
	}
	public Cmd_IF(IScriptCommand c) {
		command=c;
		predicate=null;
	}
	public bool Run(Conversation state) {
		if(predicate==null || predicate.Run(state)) {
			return command.Run(state);
		}
		return true; // Don't run, but don't break the flow
	}
	public override string ToString() {
		return string.Format("{0}\t\tIF {1}", command, predicate);
	}
}

public class P_NOT : IScriptCommand {
	private IScriptCommand predicate;
	public P_NOT(IScriptCommand p) {
		predicate=p;
	}
	public bool Run(Conversation state) {
		return !predicate.Run(state);
	}
	public override string ToString() {
		return string.Format("NOT {0}", predicate.ToString());
	}
}

public class P_SEEN : IScriptCommand {
	private string card;
	public P_SEEN(string c) {
		card=c;
	}
	public bool Run(Conversation state) {
		return state.Seen(card);
	}
	public override string ToString() {
		return string.Format("SEEN #{0}\n", card);
	}
}

public class P_SEEN_var : IScriptCommand {
	private string varName;
	public P_SEEN_var(string c) {
		varName=c;
	}
	public bool Run(Conversation state) {
		// An empty card name in the variable counts as not seen.
		return state.GetVariable<string>(varName)!=string.Empty ? state.Seen(state.GetVariable<string>(varName)) : false;
	}
	public override string ToString() {
		return string.Format("SEEN {0}\n", varName);
	}
}

public class P_PCT : IScriptCommand {
	private float chance;
	private string modifier;
	public P_PCT(float c, string m) {
		chance=c;
		modifier=m;
	}
	public bool Run(Conversation state) {
		// Random.value lies in [0,1], so a chance of 25 passes about a quarter of the time, 0
		// almost never, and 100 always.
		return UnityEngine.Random.value*100<=chance;
	}
	public override string ToString() {
		return string.Format("{0}%{1}\n", chance, modifier);
	}
}

public class P_CMP_base {
	protected int compareType;
	protected bool negate;
	private string m_Oper;
	
	protected string oper {
		get {
			return m_Oper;
		}
		set {
			// Each operator becomes an expected comparison sign plus a negation: LE means "not
			// greater" (sign 1, negated) and GE means "not less" (sign -1, negated).
			m_Oper=value;
			switch(value) {
			case "EQ":
				compareType=0;
				negate=false;
				break;
			case "NE":
				compareType=0;
				negate=true;
				break;
			case "LT":
				compareType=-1;
				negate=false;
				break;
			case "LE":
				compareType=1;
				negate=true;
				break;
			case "GT":
				compareType=1;
				negate=false;
				break;
			case "GE":
				compareType=-1;
				negate=true;
				break;
			default:
				// Unknown operators are logged and then act as EQ.
				Debug.LogError("Unknown comparison operator "+value);
				compareType=0;
				negate=false;
				break;
			}
		}
	}
	
	public P_CMP_base() {
	}
	
	protected bool DoCompare(object val1, object val2) {
		
		// Missing values count as 0f, so an unset variable compares equal to 0.
		if(val1==null) val1=0f;
		if(val2==null) val2=0f;
		
		int c;
		try {
			if(val1==null && val2==null) {
				c=0;
			}
			else if(val1==null || val2==null) {
				return !negate;
			}
			else if((val1 is IComparable) && (val2 is IComparable)) {
				// Comparable values of different types, such as a float and a string, make
				// CompareTo throw ArgumentException, which the catch below handles by comparing
				// them as text.
				c=((IComparable) val1).CompareTo((IComparable) val2);
			}
			else {
				c=val1.ToString().CompareTo(val2.ToString());
			}
		}
		catch(ArgumentException) {
			Debug.LogWarning(string.Format("Comparing {0} with {1}, values of different types, as text", val1, val2));
			c=val1.ToString().CompareTo(val2.ToString());
		}
		
		// Example: LT with 2f against 5f gives sign -1, which matches compareType -1, so the
		// result is !negate, i.e. true.
		return Math.Sign(c)==compareType ? !negate : negate;
	}
}

public class P_CMP : P_CMP_base,IScriptCommand {
	private string varName;
	private object value;
	
	public P_CMP(string n, float v, string op) {
		varName=n;
		value=v;
		oper=op;
	}
	
	public P_CMP(string n, string v, string op) {
		varName=n;
		value=v;
		oper=op;
	}
	
	public bool Run(Conversation state) {
		// Compares the variable's current value with the stored literal; the float constructor
		// keeps a float, the same type AssignVariable stores for numbers.
		return DoCompare(state.GetVariable(varName), value);
	}
	public override string ToString() {
		return string.Format("{0} {1}, {2}\n", oper, varName, (value is string ? " #"+value.ToString() : value));
	}
}

public class P_CMP_var : P_CMP_base,IScriptCommand {
	private string varName;
	private string varName2;
	public P_CMP_var(string v1, string v2, string op) {
		varName=v1;
		varName2=v2;
		oper=op;
	}
	public bool Run(Conversation state) {
		// Both sides are looked up at run time, so two unset variables both become 0f and compare
		// equal.
		return DoCompare(state.GetVariable(varName), state.GetVariable(varName2));
	}
	public override string ToString() {
		return string.Format("{0} {1}, {2}\n", oper, varName, varName2);
	}
}
}
