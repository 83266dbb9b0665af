namespace Dialogue
{
	/// <summary>
	/// A command of a conversation's action script; Run tells whether it holds or succeeded.
	/// </summary>
	public interface IScriptCommand
	{
		bool Run(Conversation state);
	}
}
