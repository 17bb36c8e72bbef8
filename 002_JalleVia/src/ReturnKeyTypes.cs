/// <summary>
/// Five return-key options for a text input; Go is the zero value.
/// </summary>
public enum ReturnKeyTypes
{
    Go,
    Next,
    Done,
    Send,
    Search
}
