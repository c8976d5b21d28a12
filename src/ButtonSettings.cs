/// <summary>
/// One button of DialogUniversal: which button, the id of its text and what it does.
/// </summary>
public struct ButtonSettings
{
    public string Id;
    public string TextID;
    public System.Action Func;
}
