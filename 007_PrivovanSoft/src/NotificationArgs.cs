/*
 * Immutable event data holding a name, a Target and a string value, set once by the internal
 * constructor and read through accessor methods.
 */
using System;
#nullable disable

internal sealed class NotificationArgs : EventArgs
{
  private string name;
  private Target target;
  private string value;

  internal NotificationArgs(string name, Target target, string value)
  {
    this.name = name;
    this.target = target;
    this.value = value;
  }

  public string Name() => this.name;

  public Target Target() => this.target;

  public string Value() => this.value;
}
