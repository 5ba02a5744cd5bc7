/*
 * Holds a reflected member, a flag saying whether it is a field, and its type.
 */
#region Using Statements
using System;
#endregion Using Statements

namespace LitJson {
  internal struct PropertyMetadata {
    public System.Reflection.MemberInfo Info;
    public bool IsField;
    public System.Type Type;
  }
}
