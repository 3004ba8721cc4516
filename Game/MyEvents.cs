/*
 * Declares serializable event identifiers, numbered from zero in declaration order.
 */
using System;

[Serializable]
public enum MyEvents
{
    CHANGE_COLOR,
    JUMP,
    /// <summary>
    /// Takes value 2, one more than the last event above.
    /// </summary>
    LENGTH
}
