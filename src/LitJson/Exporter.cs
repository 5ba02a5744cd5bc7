/*
 * Delegates that write an object to a JsonWriter, with an untyped internal form and a generic
 * public form.
 */
#region Using Statements
#endregion Using Statements

namespace LitJson {
  internal delegate void ExporterFunc(object obj, JsonWriter writer);
  public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
