/*
 * Attribute for a class or interface that carries an optional client class name; ClassName is an
 * empty string when the parameterless constructor is used and nothing is set.
 */
using System;

namespace AsyncGen
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
  public sealed class GenerateAsyncClientClassAttribute : Attribute
  {
    public GenerateAsyncClientClassAttribute()
    {
    }

    public GenerateAsyncClientClassAttribute(string name)
    {
      className = name;
    }

    public string ClassName
    {
      get { return className; }
      set { className = value; }
    }

    private string className = string.Empty;
  }
}
