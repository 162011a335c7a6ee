// Stand-in for the ElreVia host's types: the attributes that the plug-in carries.
using System;

namespace PELTELOR.ElreVia
{
  /// <summary>
  /// Names the message area of a class; it does nothing here.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public sealed class ConditionalActivateMessagesAttribute : Attribute
  {
    public ConditionalActivateMessagesAttribute(string area)
    {
    }
  }
}

namespace PELTELOR.ElreVia.Core.Components
{
  /// <summary>
  /// The GUID by which the host finds a class of a plug-in.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class TypeGuidAttribute : Attribute
  {
    public TypeGuidAttribute(string guid)
    {
      Guid = new Guid(guid);
    }

    public Guid Guid { get; }
  }

  /// <summary>
  /// The GUID of the plug-in that an assembly belongs to.
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly)]
  public sealed class PlugInGuidAttribute : Attribute
  {
    public PlugInGuidAttribute(string guid)
    {
      Guid = new Guid(guid);
    }

    public Guid Guid { get; }
  }
}
