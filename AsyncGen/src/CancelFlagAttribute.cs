/*
 * Marks a parameter or return value as the cancellation flag; the attribute holds no data.
 */
using System;

namespace AsyncGen
{
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
  public sealed class CancelFlagAttribute : Attribute
  {
    public CancelFlagAttribute()
    {
    }
  }
}
