using System;
using Habanero.Base;

namespace FireStarter.Base.BusinessObjectMerger
{
    /// <summary>
    /// Merges a mergeable business object into another of the same type, whatever that type is.
    /// </summary>
    public interface IMergeBO
    {
        /// <summary>
        /// Merges the from object (with its owned children) into the to object, marking each object
        /// of the to side with the change that the merge found for it.
        /// </summary>
        /// <param name="fromMergableBo">The object to merge from (null if it no longer exists)</param>
        /// <param name="toMergableBo">The object to merge into (null to create a new one)</param>
        /// <returns>The object merged into</returns>
        IMergableBo MergeBOFrom(IMergableBo fromMergableBo, IMergableBo toMergableBo);

        /// <summary>
        /// Whether the to object is the one that the from object is merged into.
        /// </summary>
        bool MatchBusinessObject(IMergableBo fromMergableBo, IMergableBo toMergableBo);

        /// <summary>
        /// The properties that the merge leaves alone, on this object and on the children it merges (null for none).
        /// </summary>
        Predicate<IBOProp> IgnorePropertyDelegate { get; set; }
    }

    /// <summary>
    /// Merges a mergeable business object of type T into another.
    /// </summary>
    public interface IMergeBO<T> : IMergeBO where T : class, IMergableBo
    {
        /// <summary>
        /// Merges the from object (with its owned children) into the to object, marking each object
        /// of the to side with the change that the merge found for it.
        /// </summary>
        /// <returns>The object merged into</returns>
        T MergeBOFrom(T fromBO, T toBO);
    }
}
