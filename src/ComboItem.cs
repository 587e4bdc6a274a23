/// <summary>
/// A combo box entry with the text it shows and the value it gives.
/// </summary>
public sealed class ComboItem
{
    public string Display { get; private set; }

    public string Value { get; private set; }

    public ComboItem(string display, string value)
    {
        this.Display = display;
        this.Value = value;
    }
}
