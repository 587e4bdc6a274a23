using System.IO;
using Xunit;

public class VersionFeedTests
{
    [Fact]
    public void ReadsTheNamedElementsOfAFeedFileAndNullForAMissingOne()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "<feed><release><version>2.1.0</version><url>http://example.test/get</url></release></feed>");
        try
        {
            VersionFeed feed = new VersionFeed(path);
            Assert.Equal("2.1.0", feed.FindElement("version").Value);
            Assert.Equal("http://example.test/get", feed.FindElement("url").Value);
            // The feed has no notes element, so null is expected, not an exception.
            Assert.Null(feed.FindElement("notes"));
        }
        finally
        {
            // Runs even if an assertion throws, so the temp file is removed.
            File.Delete(path);
        }
    }
}
