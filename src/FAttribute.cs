/*
 * Declares an attribute, valid on any target, whose constructors store nothing.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
public class FAttribute : Attribute
{
    public FAttribute() : this("")
    {

    }

    public FAttribute(string respects)
    {

    }
}
