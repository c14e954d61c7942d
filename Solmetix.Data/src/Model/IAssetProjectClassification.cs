/*
 * A project classification's description plus three settable flags: blank creation, template
 * creation and project-type match.
 */
namespace Solmetix.Data.Model
{
	public interface IAssetProjectClassification
	{
		string	Description						{ get; set; }
        bool SupportsBlankCreation              { get; set; }
        bool SupportsTemplateCreation           { get; set; }
        bool MatchesProjectType                 { get; set; }
	}
}
