/*
 * Marks a parameter as carrying the progress percentage; the attribute holds no data.
 */
using System;

namespace AsyncGen
{
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class ProgressPercentageAttribute : Attribute
  {
    public ProgressPercentageAttribute()
    {
    }
  }
}
