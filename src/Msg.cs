/// <summary>
/// Pairs a sender id with message text; ToString returns the text alone.
/// </summary>
internal class Msg
{
	public string senderId;

	public string msg;

	public Msg()
	{
	}

	public Msg(string senderId, string msg)
	{
		this.senderId = senderId;
		this.msg = msg;
	}

	public override string ToString()
	{
		return this.msg;
	}
}
