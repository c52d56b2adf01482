using System;

namespace FireStarter.Base
{
    /// <summary>
    /// The kind of change that a merge found for a model element. Each kind has the several names
    /// that the code uses for it.
    /// </summary>
    [Flags]
    public enum ChangeType
    {
        /// <summary>
        /// The aliases share one value, so they compare equal and ToString can show any name of the
        /// group. Each kind must stay a distinct power of two for [Flags] to combine them.
        /// </summary>
        None = 0,
        NoChange = None,
        Add = 1,
        Added = Add,
        AddToSystem = Add,
        Create = Add,
        Created = Add,
        Inserted = Add,
        AddEntry = Add,
        AppendNew = Add,
        Delete = 2,
        Deleted = Delete,
        RemoveFromSystem = Delete,
        DeleteEntry = Delete,
        DeletedNew = Delete,
        Update = 4,
        Updated = Update,
        UpdateEntry = Update,
        Rename = 8
    }
}
