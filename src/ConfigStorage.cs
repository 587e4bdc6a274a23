using System;

/// <summary>
/// Reads and writes the program's JSON files.
/// </summary>
public static class ConfigStorage
{
    public static T Load<T>(string path, bool createIfMissing) where T : class, new() { throw new NotImplementedException(); }
    public static void Save(string path, object value) { throw new NotImplementedException(); }
    public static bool nz(string text) { throw new NotImplementedException(); }
}
