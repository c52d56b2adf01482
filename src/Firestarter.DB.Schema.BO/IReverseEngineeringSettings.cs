using Habanero.Base;

// ReSharper disable once CheckNamespace
namespace Firestarter.DB.Schema.BO
{
    /// <summary>
    /// This is the Reverse Engineering Settings object interface, providing standard
    /// expected properties
    /// </summary>
    public interface IReverseEngineeringSettings : IBusinessObject
    {        
        /// <summary>
        /// Both import flags are nullable: null is a third state, distinct from false, that callers
        /// must handle.
        /// </summary>
        bool? ImportTables { get; set; }
        bool? ImportViews { get; set; }
        string TableNameFilter { get; set; }
        string ViewNameFilter { get; set; }
        string ViewSchemaFilter { get; set; }
        string TableSchemaFilter { get; set; }
    }
}
