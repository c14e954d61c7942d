/*
 * Declares saving for a read-only project view: save-as, JPG export and a completion event, with
 * results returned as AppErrors.
 */
using System;
using Solmetix.PrintShop.Interfaces.EventArguments;
using Solmetix.Common.Utilities;

namespace Solmetix.PrintShop.ProjectModel
{
    public interface IProjectReadonlyViewWrapper
    {
        event EventHandler<SaveProjectCompletedEventArgs> SaveProjectCompleted;

        AppErrors SaveAs();

        AppErrors SaveToJpg(string fileName);
        /// <summary>
        /// This overload adds flags for showing progress and for overwriting existing files.
        /// </summary>
        AppErrors SaveToJpg(string fileName, bool showProgress, bool alwaysOverwriteFiles);
    }
}
