/*
 * A Card holds one dialogue prompt's question variants and replies, and filters both against the
 * owning Conversation's variables. The question property returns the first variant whose condition
 * holds, and validReplies returns every reply whose condition holds.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dialogue {
public class Card {
	
	private Conversation state;
	private ConditionalText[] m_Questions;
	private Reply[] m_Replies;
	public string name=string.Empty;
	
	public Card(Conversation state, string name, ArrayList question, ArrayList replies) {
		this.state=state;
		this.name=name;
		m_Questions=(ConditionalText[]) question.ToArray(typeof(ConditionalText));
		m_Replies=(Reply[]) replies.ToArray(typeof(Reply));
	}
	
	public ConditionalText question {
		get {
			foreach(ConditionalText base_text in m_Questions) {
				if(base_text.PredicateIsTrue(state)) {
					return base_text;
				}
			}
			UnityEngine.Debug.LogWarning("No valid question found");
			return new ConditionalText(string.Empty);
		}
	}
	
	public List<Reply> validReplies {
		get {
			List<Reply> result=new List<Reply>();
			foreach(Reply reply in m_Replies) {
				if(reply.PredicateIsTrue(state)) {
					result.Add(reply);
				}
			}
			return result;
		}
	}
	
	public ConditionalText[] questions {
		get {
			return m_Questions;
		}
	}
	
	public Reply[] replies {
		get {
			return m_Replies;
		}
	}
	
	/// <summary>
	/// i indexes validReplies, the filtered list, not replies, so callers must use the order they
	/// displayed; a reply with no action runs nothing.
	/// </summary>
	public void SelectReply(int i) {
		validReplies[i].action?.Run(state);
	}
}
}
