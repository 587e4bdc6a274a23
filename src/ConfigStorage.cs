using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Reads and writes the program's JSON files.
/// </summary>
public static class ConfigStorage
{
    /// <summary>
    /// A missing, empty or null-valued file gives a new T when createIfMissing is set, else null.
    /// </summary>
    public static T Load<T>(string path, bool createIfMissing) where T : class, new()
    {
        string json = File.Exists(path) ? File.ReadAllText(path) : null;
        T value = string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<T>(json);
        if (value == null && createIfMissing)
        {
            value = new T();
        }
        return value;
    }

    public static void Save(string path, object value)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
    }

    public static bool IsUsableLoginId(string text)
    {
        return !string.IsNullOrWhiteSpace(text);
    }
}
