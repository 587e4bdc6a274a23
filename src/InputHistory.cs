using System;

/// <summary>
/// The typed lines behind the Up and Down keys of an input box.
/// </summary>
public sealed class InputHistory
{
    public void beg(string text) { throw new NotImplementedException(); }
    public string beh() { throw new NotImplementedException(); }
    public bool wr() { throw new NotImplementedException(); }
    public string wr(string text) { throw new NotImplementedException(); }
    public bool ws() { throw new NotImplementedException(); }
    public bool wt() { throw new NotImplementedException(); }
}
