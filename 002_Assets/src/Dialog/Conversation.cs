/*
 * Conversation parses an XHTML-like dialogue script into named Cards and then steps through them.
 * ParseConversation walks the XML once: an h1 or name element starts a card, h2 or response
 * elements add replies, pre or actions elements attach an action script to the pending reply, and
 * any other element or text becomes a question variant. Run is an iterator that yields cards while
 * next names one, so the caller or an action must set next before resuming it, or the loop ends.
 * Variables and seen flags live in InfoController and are keyed per owner.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Dialogue {
/*
 * This code parses Google Docs XML format.
 *   Can parse Word-generated formatting as well, but it's not recommended
 */

public class Conversation {
	/// <summary>
	/// Maps each card name to its Card; a repeated name overwrites the earlier card.
	/// </summary>
	protected Hashtable cards;
	public string firstCard=string.Empty;
	public string next=string.Empty;
	
	private Agent owner;
	
	private static Regex reCleanupCardName=new Regex(@"^[\s#]+|\s+$", RegexOptions.IgnoreCase);
	private static Regex reInnerHTML=new Regex(@"^\s*<([^>]+)>(?<innerHTML>.*)</([^>]+)>\s*$", RegexOptions.IgnoreCase|RegexOptions.Singleline);

	public Conversation(Agent agent) {
		owner=agent;
	}

	public Conversation(string scriptContents, Agent agent) {
		owner=agent;
		cards=new Hashtable();
		
		MemoryStream stream=new MemoryStream();
		StreamWriter writer=new StreamWriter(stream);
		writer.Write(scriptContents);
		writer.Flush();
		stream.Seek(0, SeekOrigin.Begin);
		
		ParseConversation(stream);
	}
	
	public Card currentCard {
		get {
			return cards[next] as Card;
		}
	}
	
	public void SetSeen(string card) {
		// The key is per card and per owner, e.g. card Intro with owner Bob stores SEEN_Intro
		// (Bob).
		InfoController.get.SetVariable(string.Format("SEEN_{0} ({1})",card,owner.name), true);
	}
	
	public bool Seen(string card) {
		// A flag that was never set counts as not seen.
		return InfoController.get.IsVariableSet(string.Format("SEEN_{0} ({1})",card,owner.name)) ? InfoController.get.GetVariable<bool>(string.Format("SEEN_{0} ({1})",card,owner.name)) : false;
	}
	
	public void Rewind() {
		next=firstCard;
	}
	
	public IEnumerator Run() {
		while(next!=string.Empty) {
			Card card=cards[next] as Card;
			if(card==null) {
				Debug.LogWarning(string.Format("No card named {0}", next));
				break;
			}
			AssignVariable("CURRENT", next);
			// Cleared before yielding, so unless something sets next while the card is shown, the
			// loop ends after this card; SetSeen runs only once the caller resumes the iterator.
			next=string.Empty;
			yield return card;
			SetSeen(card.name);
		}
	}
	
	private void ParseConversation(Stream s) {
		try {
			XmlTextReader reader=new XmlTextReader(s);
			// With no resolver, external entities and DTDs are not fetched.
			reader.XmlResolver=null;
			reader.WhitespaceHandling=WhitespaceHandling.None;
			
			string currentCard=string.Empty;
			ArrayList question=new ArrayList();
			ArrayList replies=new ArrayList();
			string action=string.Empty;
			ActionParser replyAction=null;
			
			reader.Read();
			while(!reader.EOF) {
				
				switch(reader.NodeType) {
				case XmlNodeType.Element:
					if(reader.Name=="html" || reader.Name=="body" || reader.Name=="conversation") {
						// Read steps into the wrapper's children instead of skipping the element,
						// so its content still gets parsed.
						reader.Read();
						continue;
					}
					else if(reader.Name=="head") {
						XmlSkipNode(reader);
						continue;
					}
					else if(reader.Name=="h1" || reader.Name=="name") { // Parse "Card", a.k.a. the dialogue prompt + set of responses
						// A pending reply (its text in action, its script in replyAction) is
						// closed before the new card starts, so it belongs to the previous card.
						if(action!=string.Empty) {
							// Kludge-hack: Associate the entire node with the reply, this means that multiple actions are executed in unreliable order
							replies.Add(new Reply(action, replyAction));
							action=string.Empty;
							replyAction=null;
						}
						if(currentCard!=string.Empty) {
							cards[currentCard]=new Card(this, currentCard, question, replies);
						}
						question=new ArrayList();
						replies=new ArrayList();
						// ParseH1 consumes the whole element; e.g. <h1> # Intro </h1> gives the
						// card name Intro.
						currentCard=ParseH1(reader);
						if(firstCard==string.Empty) {
							firstCard=currentCard;
						}
					}
					else if(reader.Name=="h2" || reader.Name=="response") { // Reply specification
						if(action!=string.Empty) {
							replies.Add(new Reply(action, replyAction));
							replyAction=null;
						}
						// XmlNodeToString moves the reader past the element, which is why this
						// branch needs no Read. The reply text stays pending until the next reply,
						// card or end of input, so a following pre element can attach its script.
						action=XmlNodeToString(reader);
						action=Regex.Replace(action, @"</?response>", string.Empty);
					}
					else if(reader.Name=="pre" || reader.Name=="actions") { // <Pre> node: action spec
						string preString=XmlNodeToInnerHTML(reader);
						// replies.Count is the index the pending reply will receive, so the header
						// for a card's first reply reads like [Intro,0,Bob].
						string header=string.Format("[{0},{1},{2}]", currentCard, replies.Count, owner!=null ? owner.name : string.Empty);
						replyAction=new ActionParser(preString, header);
					}
					else {
						string front=XmlNodeToString(reader);
						front=Regex.Replace(front, @"</?question>", string.Empty);
						question.Add(new ConditionalText(front));
					}
					break;
				case XmlNodeType.Text:
					question.Add(new ConditionalText(XmlNodeToString(reader)));
					break;
				// Nodes that are neither elements nor text, such as end tags, are consumed one at
				// a time.
				default:
					if(reader.Name=="html" || reader.Name=="body" || reader.Name=="conversation") { //HTML boilerplates, just skip 'em if they get placed within text
						reader.Read();
					}
					else {
						reader.Read();
					}
					break;
				}
			}
			if(action!=string.Empty) { // Left-over action spec before EOF
				replies.Add(new Reply(action, replyAction));
			}
			if(currentCard!=string.Empty) { // Add left-over question+reply(s)
				cards[currentCard]=new Card(this, currentCard, question, replies);
			}
			else {
				Debug.LogWarning("No cards found in script file");
			}
			// Leaves next on the first card, so Run starts there.
			Rewind();
		}
		catch(Exception fault) {
			Debug.LogError(string.Format("Unable to parse conversation file. Please verify that the xml is correct. Exception: {0}", fault));
		}
	}
	
	public static string ParseH1(XmlTextReader reader) {
		return reCleanupCardName.Replace(XmlNodeToInnerHTML(reader), string.Empty);
	}
	
	public static string XmlNodeToInnerHTML(XmlTextReader reader) {
		// The regex needs one outer element: the content is taken between the first tag and the
		// last closing tag, across lines.
		Match m=reInnerHTML.Match(XmlNodeToString(reader));
		if(m.Success) {
			return m.Groups["innerHTML"].Value;
		}
		Debug.LogError("Internal error: Could not extract inner contents of node");
		return string.Empty;
	}
	
	public static string XmlNodeToString(XmlTextReader reader) {
		MemoryStream stream=new MemoryStream();
		XmlTextWriter writer=new XmlTextWriter(stream, new UTF8Encoding());
		writer.WriteNode(reader, true);
		writer.Flush();
		stream.Seek(0, SeekOrigin.Begin);
		StreamReader sr=new StreamReader(stream);
		return sr.ReadToEnd();
	}
	
	public static void XmlSkipNode(XmlTextReader reader) {
		// Writing to Stream.Null only advances the reader past the node and its children.
		XmlTextWriter writer=new XmlTextWriter(System.IO.Stream.Null, new UTF8Encoding());
		writer.WriteNode(reader, true);
		writer.Flush();
	}
	
	public override string ToString() {
		StringBuilder sb=new StringBuilder();
		foreach(DictionaryEntry kv in cards) {
			sb.Append(kv.Key.ToString()).Append(": ").Append(kv.Value.ToString()).Append("\n");
		}
		return sb.ToString();
	}
	
	public void SendSignal(string signal) {
		MainController.get.SendSignal(signal);
	}
	
	public string GetVariables() {
		StringBuilder sb=new StringBuilder();
		foreach(DictionaryEntry kv in InfoController.get.variablesCopy) {
			sb.Append(kv.Key.ToString()).Append(": ").Append(kv.Value.ToString()).Append("\n");
		}
		return sb.ToString();
	}
	
	public ArrayList GetSortedVariables() {
		ArrayList variableArray=new ArrayList();
		foreach(DictionaryEntry kv in InfoController.get.variablesCopy) {
			variableArray.Add(kv.Key + ": " + kv.Value + "\t(" + kv.Value.GetType() + ")");
		}
		variableArray.Sort(new CaseInsensitiveComparer());
		return variableArray;
	}
	
	public void AssignVariable(string var, object value) {
		// Fix X.0000001 assignments
		if(value is int) {
			int i=(int) value;
			value=(float) i;
		}
		InfoController.get.SetVariable(var, value);
	}
	
	public T GetVariable<T>(string var) {
		return InfoController.get.GetVariable<T>(var);
	}
	
	public object GetVariable(string var) {
		return InfoController.get.GetVariable(var);
	}
}
}
