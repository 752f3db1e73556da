/// <summary>
/// Used in PhotonNetwork.FindFriends(), this class holds basic info about a friend you search online.
/// </summary>
public class FriendInfo
{
    /// <summary>
    /// The friend's name (as set in PlayerName on his client).
    /// </summary>
    public string Name { get; protected internal set; }

    /// <summary>
    /// True if the player is online.
    /// </summary>
    public bool IsOnline { get; protected internal set; }

    /// <summary>
    /// The room a user is in. If null, then the user is not known to be in any room.
    /// </summary>
    public string Room { get; protected internal set; }

    /// <summary>
    /// Is true if the user is in a room. Sorry, no details about the room can be accessed.
    /// </summary>
    public bool IsInRoom
    {
        // A room name counts only while online; an offline friend is never in a room.
        get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); }
    }

    /// <summary>
    /// Three states: offline, "on master" when online without a room, "playing" when in a room.
    /// </summary>
    public override string ToString()
    {
        string onlineText = this.IsOnline ? "online" : "offline";
        if (this.IsInRoom)
        {
            onlineText = "playing";
        }
        else if (this.IsOnline)
        {
            onlineText = "on master";
        }
        // The name and state are separated by a tab.
        return string.Format("{0}\t is: {1}", this.Name, onlineText);
    }
}
