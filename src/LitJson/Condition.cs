/*
 * An internal enum of five states: in an array, in an object, at a property, at a non-property, or
 * at a value.
 */
#region Using Statements
#endregion Using Statements

namespace LitJson {
  internal enum Condition {
    InArray,
    InObject,
    NotAProperty,
    Property,
    Value
  }
}
