/*
 * Delegates that convert an input into another value, with an untyped internal form and a generic
 * public form.
 */
#region Using Statements
using UnityEngine;
#endregion Using Statements

namespace LitJson {
  internal delegate object ImporterFunc(object input);
  public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
