/// <summary>
/// Holds the single static wrapper; null means the entry points do nothing.
/// </summary>
internal class CBdMuxWrapperHolder
{
    //<summary>member variable for BdMuxWrapper</summary>
    public static CSfBdMuxWrapper muxWrapper;
}
