public static partial class FlagHelper
{
    /// <summary>
    /// Names the field of an update that ItemListView.ApplyChange takes over.
    /// </summary>
    public enum EntryChange
    {
        Voice,
        Flags,
        Name,
        Away
    }
}
