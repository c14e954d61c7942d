namespace Solmetix.Common.Data
{
    /// <summary>
    ///     The finishing state of a template.
    /// </summary>
    public enum TemplateFinishingOption
    {
        /// <summary>
        /// Zero value, so an unset finishing state reads as None.
        /// </summary>
        None = 0,

        Incomplete = 1,

        Complete = 2
    }
}
