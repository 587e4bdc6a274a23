using System.Linq;
using System.Xml.Linq;

/// <summary>
/// The update feed: an XML document read from an address.
/// </summary>
public sealed class VersionFeed
{
    private XDocument document;

    /// <summary>Loads at once; an address that cannot be read throws here.</summary>
    public VersionFeed(string address)
    {
        this.document = XDocument.Load(address);
    }

    /// <summary>The first element of that name at any depth, or null.</summary>
    public XElement FindElement(string name)
    {
        return this.document.Descendants(name).FirstOrDefault();
    }
}
