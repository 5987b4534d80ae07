/*
 * Calls a public, parameterless method by name through reflection, returning its result, or null
 * if obj is null or no such method exists.
 */
using UnityEngine;
using System.Reflection;

public static class ObjectExtensions {

  public static object InvokeMethodIfExists( this object obj, string methodName ) {
    if ( obj == null )
      return null;

    MethodInfo mi = obj.GetType().GetMethod( methodName );
    if ( mi != null )
      return mi.Invoke( obj, null );

    return null;
  }

}
