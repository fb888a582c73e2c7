/*
 * Serialization binder that resolves each type name against the executing assembly, ignoring the
 * assembly name recorded in the stream. Empty names yield null.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

public sealed class VersionDeserializationBinder : SerializationBinder
{
  public override Type BindToType(string assemblyName, string typeName)
  {
    if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
    {
      Type type = null;
      assemblyName = Assembly.GetExecutingAssembly().FullName;
      type = Type.GetType(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));
      return type;
    }
    return null;
  }
}
