/*
 * Method attribute holding naming options for a generated asynchronous operation: base, start,
 * completed-event, output-type and cancel names, plus an optional callback interface type. Every
 * string name starts empty except the cancel name, which starts null, and that null value is what
 * GenerateCancelMethod reports as off.
 */
using System;

namespace AsyncGen
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class GenerateAsyncOperationAttribute : Attribute
  {
    public GenerateAsyncOperationAttribute()
    {
    }

    public GenerateAsyncOperationAttribute(string baseName)
    {
      this.baseName = baseName;
    }

    public string BaseName
    {
      get { return baseName; }
      set { baseName = value; }
    }

    public string StartMethodName
    {
      get { return startMethodName; }
      set { startMethodName = value; }
    }

    public string CompletedEventName
    {
      get { return completedEventName; }
      set { completedEventName = value; }
    }

    public string OutputTypeName
    {
      get { return outputTypeName; }
      set { outputTypeName = value; }
    }

    public string CancelMethodName
    {
      get { return cancelMethodName; }
      set { cancelMethodName = value; }
    }

    /// <summary>
    /// Setting true turns a null cancel name into an empty string and keeps an existing name;
    /// setting false clears the name, which also discards any CancelMethodName set earlier.
    /// </summary>
    public bool GenerateCancelMethod
    {
      get { return cancelMethodName != null; }
      set
      {
        if(!value)
        {
          cancelMethodName = null;
        }
        else if(cancelMethodName == null)
        {
          cancelMethodName = string.Empty;
        }
      }
    }

    public Type CallbackInterface
    {
      get { return callbackInterface; }
      set { callbackInterface = value; }
    }

    private string baseName        = string.Empty, startMethodName = string.Empty, completedEventName = string.Empty,
                   outputTypeName  = string.Empty, cancelMethodName;
    private Type   callbackInterface;
  }
}
