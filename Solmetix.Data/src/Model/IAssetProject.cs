/*
 * Describes a project's version, last-use value, location, orientation and facet count, referring
 * to classification, paperstock and layout by Guid and keeping the layout name alongside.
 */
using System;

using Solmetix.Common.Data;

namespace Solmetix.Data.Model
{
	public interface IAssetProject
	{
		long	ProjectVersion				{ get; set; }
		long	LastUsed					{ get; set; }
		string	ProjectLocation				{ get; set; }
		Guid	ProjectClassification		{ get; set; }
		Guid    Paperstock			        { get; set; }
		bool	IsPortraitOrientation		{ get; set; }
		int		FacetCount					{ get; set; }
		Guid	ProjectLayout				{ get; set; }
		string	ProjectLayoutName			{ get; set; }
	}
}
