/// <summary>
/// The body parts the player has gathered and the item in its hand (0 for none, else 4 or 5).
/// </summary>
public struct PresencePartsBody
{
    public bool Trunk;
    public bool Hands;
    public bool Foots;
    public int Item;
}
