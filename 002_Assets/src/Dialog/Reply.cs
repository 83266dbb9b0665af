/*
 * Reply: a conditional reply line plus the action script it runs.
 */
namespace Dialogue {
public class Reply : ConditionalText {
	public ActionParser action;
	public Reply(string inText, ActionParser inAction) : base(inText) {
		action=inAction;
	}
}
}
