using System;
using Solmetix.Common.Data;

namespace Solmetix.Controls
{
    /// <summary>
    /// A project document together with the asset it was opened from and where it came from. A
    /// blank project has no asset yet, so its id is Guid.Empty; one opened from a project file has
    /// the id of the file's project asset.
    /// </summary>
    public class Project
    {
        public enum Location
        {
            Blank,
            /// <summary>
            /// Opened from a project file.
            /// </summary>
            File
        }

        public Project(Guid assetId, ProjectData data, Location source)
        {
            AssetId = assetId;
            Data = data;
            Source = source;
        }

        public Guid AssetId { get; private set; }

        public ProjectData Data { get; private set; }

        public Location Source { get; private set; }
    }
}
