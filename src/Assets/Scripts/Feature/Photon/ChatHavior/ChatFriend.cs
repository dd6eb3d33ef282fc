/// <summary>
/// Plain data for one friend: id, display name, status code and status message.
/// </summary>
public class ChatFriend
{
    public string Id;
    public string Name;
    public int Status;
    public string StatusMessage;
}
