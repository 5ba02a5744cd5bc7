/*
 * A parameterless delegate that produces an IJsonWrapper for the mapper to fill.
 */
#region Using Statements
#endregion Using Statements

namespace LitJson {
  public delegate IJsonWrapper WrapperFactory();
}
