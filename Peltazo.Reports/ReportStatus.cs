namespace Peltazo.Reports
{
    /// <summary>
    /// Define Report table Status field
    /// </summary>
    public enum ReportStatus : int
    {
        /// <summary>
        /// Indicating the report is not complete/correct.
        /// </summary>
        Draft = 0,

        /// <summary>
        /// Indicating the report was checked already and usable.
        /// </summary>
        Issued
    }

    /// <summary>
    /// Define Template table Status field
    /// </summary>
    public enum TemplateStatus : int
    {
        /// <summary>
        /// Indicating the template is not used.
        /// </summary>
        Draft = 0,

        /// <summary>
        /// Indicating the template is in-used.
        /// </summary>
        InUse
    }
}
