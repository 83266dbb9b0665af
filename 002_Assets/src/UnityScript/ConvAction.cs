/*
 * Condition turns condition text into predicate expressions. Its constructor stores the text and
 * tokenizes it, adding one parsed expression to operands for each If token until end of input;
 * ToString returns the source text.
 */
using System.Collections;

using UnityEngine;

public class TreeActionParser {
	
}

namespace Dialogue {
public class Condition : ActionParser {
	public Condition(string textToParse) {
		scriptText=textToParse;
		ParseConditions();
	}
	
	protected void ParseConditions() {
		operands=new ArrayList();
		while(true) {
			Token t=nextToken;
			switch(t.id) {
			case TokId.If:
				operands.Add(ParsePExpression(null, t));
				continue;
			case TokId.Eof:
				return;
			case TokId.Error:
				Debug.LogError("Tokenizer error: "+t.stringval);
				break;
			default:
				Debug.LogError("Unexpected token: "+t);
				break;
			}
		}
	}
	
	public override string ToString() {
		return scriptText;
	}
}
}
