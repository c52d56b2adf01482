using Habanero.Base;

namespace FireStarter.Base
{
    /// <summary>
    /// A business object that can be merged into another, carrying the change that the merge found for it
    /// and whether the user approved that change.
    /// </summary>
    public interface IMergableBo : IBusinessObject
    {
        /// <summary>
        /// Gets or sets the pending change type
        /// </summary>
        ChangeType PendingChangeType { get; set; }

        /// <summary>
        /// Gets or sets whether the pending change was approved
        /// </summary>
        bool PendingChangeApproved { get; set; }
    }
}
