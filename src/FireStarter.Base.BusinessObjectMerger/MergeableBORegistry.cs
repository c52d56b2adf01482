using System;
using System.Collections.Generic;

namespace FireStarter.Base.BusinessObjectMerger
{
    /// <summary>
    /// Knows which merger merges each type of mergeable business object. A type with no merger
    /// registered is merged by <see cref="MergeBO{T}"/>.
    /// </summary>
    public class MergeableBORegistry
    {
        /// <summary>
        /// One shared registry, so registrations apply across the whole application.
        /// </summary>
        private static readonly MergeableBORegistry _instance = new MergeableBORegistry();
        private readonly Dictionary<Type, Type> _mergeBOTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Gets the registry used by the application.
        /// </summary>
        public static MergeableBORegistry Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Registers TMergeBO as the merger of business objects of type TBO, replacing any merger registered before.
        /// </summary>
        public void Register<TBO, TMergeBO>() where TBO : class, IMergableBo where TMergeBO : IMergeBO<TBO>, new()
        {
            // Keyed by exact type, so a merger registered for a base type is not used for its
            // subclasses.
            _mergeBOTypes[typeof (TBO)] = typeof (TMergeBO);
        }

        /// <summary>
        /// Creates the merger for business objects of type T.
        /// </summary>
        public IMergeBO<T> Resolve<T>() where T : class, IMergableBo
        {
            return (IMergeBO<T>) Resolve(typeof (T));
        }

        /// <summary>
        /// Creates the merger for business objects of the given type.
        /// </summary>
        public IMergeBO Resolve(Type boType)
        {
            Type mergeBOType;
            // With nothing registered, falls back to MergeBO of the type. MakeGenericType throws
            // if the type does not meet MergeBO's constraints.
            if (!_mergeBOTypes.TryGetValue(boType, out mergeBOType)) mergeBOType = typeof (MergeBO<>).MakeGenericType(boType);
            // A new merger is created on every call, so mergers share no state.
            return (IMergeBO) Activator.CreateInstance(mergeBOType);
        }
    }
}
