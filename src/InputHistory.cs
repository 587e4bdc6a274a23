using System.Collections.Generic;

/// <summary>
/// The typed lines behind the Up and Down keys of an input box. The position runs from the
/// oldest line (0) to the line being typed (the count); Up from there keeps that unsent text so
/// Down past the newest line brings it back.
/// </summary>
public sealed class InputHistory
{
    private readonly List<string> lines = new List<string>();

    private int position;

    private string draft;

    /// <summary>
    /// Records a sent line and goes back to the line being typed.
    /// </summary>
    public void Add(string text)
    {
        this.lines.Add(text);
        this.position = this.lines.Count;
    }

    /// <summary>
    /// The line at the position, or the kept unsent text past the newest.
    /// </summary>
    public string Current()
    {
        return (this.position < this.lines.Count) ? this.lines[this.position] : this.draft;
    }

    /// <summary>
    /// True when Up can start walking: at the line being typed with lines recorded.
    /// </summary>
    public bool CanStartWalk()
    {
        return this.position == this.lines.Count && this.lines.Count > 0;
    }

    /// <summary>
    /// Keeps the unsent text and gives the newest line.
    /// </summary>
    public string StartWalk(string text)
    {
        this.draft = text;
        this.position--;
        return this.lines[this.position];
    }

    /// <summary>
    /// Steps one line newer while walking; false at the line being typed.
    /// </summary>
    public bool StepForward()
    {
        if (this.position >= this.lines.Count)
        {
            return false;
        }
        this.position++;
        return true;
    }

    /// <summary>
    /// Steps one line older while walking; false at the oldest or when not walking.
    /// </summary>
    public bool StepBack()
    {
        if (this.position <= 0 || this.position >= this.lines.Count)
        {
            return false;
        }
        this.position--;
        return true;
    }
}
