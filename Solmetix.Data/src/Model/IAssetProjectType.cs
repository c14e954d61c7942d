using System;
namespace Solmetix.Data.Model
{
    /// <summary>
    /// Assets that have project types
    /// </summary>
    public interface IAssetProjectType
    {
        /// <summary>
        /// Project type settings; the defaults are ids of paper stock and layout assets.
        /// </summary>
        bool NUp { get; set; }
        bool SheetsCanBeAdded { get; set; }
        Guid DefaultPaperstock { get; set; }
        Guid DefaultLayout     { get; set; }
    }
}
