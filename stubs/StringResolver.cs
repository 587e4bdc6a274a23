// Stand-in for the program's hidden string table, which is neither shipped nor decoded here:
// every lookup gives back the id's own number as text.
using System.Globalization;

public static class StringResolver
{
    public static string LookupString(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
