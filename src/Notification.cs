/// <summary>
/// A named message published through the NotificationCenter, with the object that sent it.
/// </summary>
public class Notification
{
	public object sender;
	public string name;

	public Notification(object sender, string name)
	{
		this.sender = sender;
		this.name = name;
	}
}
