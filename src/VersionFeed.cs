using System;
using System.Xml.Linq;

/// <summary>
/// The update feed: an XML document read from an address.
/// </summary>
public sealed class VersionFeed
{
    public VersionFeed(string address) { throw new NotImplementedException(); }
    public XElement of(string name) { throw new NotImplementedException(); }
}
