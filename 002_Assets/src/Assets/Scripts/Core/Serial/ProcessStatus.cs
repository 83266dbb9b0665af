/// <summary>
/// Simple status message to save sentences and the state of some process.
/// </summary>
public class ProcessStatus
{
	/// <summary>
	/// State and description are always changed together through SetStatus.
	/// </summary>
	public ProcessState state;
	public string description = string.Empty;
	
	public ProcessStatus (ProcessState state, string description)
	{
		SetStatus(state, description);
	}
	
	public void SetStatus(ProcessState state, string description)
	{
		this.state = state;
		this.description = description;
	}
	
	public override string ToString()
	{
		return this.description;
	}
}
