/*
 * Attribute carrying an optional name override and root override; each stays null when not
 * supplied.
 */
using System;

public class BindAttribute : Attribute
{
    public string OverridenName { get; private set; }
    public string OverridenRoot { get; private set; }

    public BindAttribute(string name = null, string root = null)
    {
        OverridenName = name;
        OverridenRoot = root;
    }
}
