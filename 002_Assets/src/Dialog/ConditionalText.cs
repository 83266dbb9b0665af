/*
 * ConditionalText pairs a line of dialogue with an optional Condition that decides whether it
 * shows. The one-argument constructor removes each "@...:" condition marker from the text and
 * joins them into a single Condition. The text setter strips an <id>…</id> tag, and a quoted
 * attribute inside a <question or <response tag becomes the guid.
 */
using System;
using System.Text.RegularExpressions;

namespace Dialogue {
	public class ConditionalText {
		
		private static Regex reCondition=new Regex(@"@(?<condition>[^:]*):", RegexOptions.IgnoreCase|RegexOptions.ExplicitCapture);
		private static Regex reID=new Regex(@"<id>(?<id>.*)</id>", RegexOptions.IgnoreCase|RegexOptions.ExplicitCapture);
		
		protected string _text;
		protected Condition predicate;
		protected string _guid="NoID";
		
		public ConditionalText(string t, Condition p) {
			text=t;
			if(text.Contains("<question")) {
				// Example: for <question id="q7">Hi, start falls just after the first quote and
				// end is the closing quote, so guid becomes q7.
				int start=text.IndexOf('"')+1;
				int end=text.IndexOf('>')-1;
				guid=text.Substring(start, end-start);
			}
			else if(text.Contains("<response")) {
				int start=text.IndexOf('"')+1;
				int end=text.IndexOf('>')-1;
				guid=text.Substring(start, end-start);
			}
			predicate=p;
		}
		
		public ConditionalText(string t) : this(t, null) {
			string conditions=string.Empty;
			while(true) {
				Match m=reCondition.Match(text);
				if(m.Success) {
					// Conditions are joined with spaces, so "@A:@B:Hi" yields the condition text "
					// A B" and leaves the text "Hi".
					conditions=conditions+' '+m.Groups["condition"].Value;
					text=reCondition.Replace(text, string.Empty, 1); // Remove the newly spotted condition
				}
				else {
					break;
				}
			}
			if(conditions!=string.Empty) {
				predicate=new Condition(conditions);
			}
			else {
				predicate=null;
			}
		}
		
		public string text {
			get {
				return _text;
			}
			protected set {
				Match m=reID.Match(value);
				if(m.Success) {
					_text=Utilities.Trim(value.Replace("<id>"+m.Groups["id"].ToString()+"</id>", string.Empty));
				}
				else {
					_text=value;
				}
			}
		}
		
		public string nakedText {
			get {
				int end=text.IndexOf('>')+1;
				// Skips through the first '>' to drop a leading tag; with no '>', IndexOf gives
				// -1, end becomes 0 and the whole text is returned.
				return text.Substring(end, text.Length-end); //Remove <question> or <response>
			}
		}
		
		public string conditionText {
			get {
				return predicate==null ? string.Empty : "@"+predicate.originalText.Trim()+": ";
			}
		}
		
		public string guid {
			get {
				return _guid;
			}
			protected set {
				_guid=value;
			}
		}
		
		public string GetText(Conversation state) {
			if(predicate==null || predicate.Run(state)) {
				return text;
			}
			return string.Empty;
		}
		
		public bool PredicateIsTrue(Conversation state) {
			return predicate==null || predicate.Run(state);
		}
		
		public override string ToString() {
			return string.Format("{0} (condition: {1}) ", text, predicate);
		}
	}
}
