/*
 * Exposes a settable associated project type Guid; IAssetPaperstock extends this contract.
 */
using System;
using System.Xml.Serialization;



namespace Solmetix.Data.Model
{
    public interface IAssociatedProjectType
    {
        Guid AssociatedProjectType { get; set; }
    }
}
