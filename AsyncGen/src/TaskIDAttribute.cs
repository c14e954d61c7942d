/*
 * Marks a parameter as the task ID; the attribute holds no data.
 */
using System;

namespace AsyncGen
{
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class TaskIDAttribute : Attribute
  {
    public TaskIDAttribute()
    {
    }
  }
}
