using Peltazo.Reports;

namespace Peltazo.Reports.Core
{
    /// <summary>
    /// Define method that report queries must implement, and the framework will use these methods.
    /// </summary>
    public interface IReport
    {
        /// <summary>
        /// The framework will call this method to register data for the report.
        /// </summary>
        void RegisterData();
    }
}
