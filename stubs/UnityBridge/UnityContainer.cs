// Stand-in that bridges the old Unity namespace Microsoft.Practices.Unity, which the code names, to the Unity package
// (namespace Unity); it adds no behaviour of its own.
namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// The Unity container under its old name: the Unity package's container interface.
    /// </summary>
    public interface IUnityContainer : global::Unity.IUnityContainer
    {
    }

    /// <summary>
    /// The Unity package's container, known by its old name.
    /// </summary>
    public class UnityContainer : global::Unity.UnityContainer, IUnityContainer
    {
    }

    /// <summary>
    /// The Unity package's generic resolve, reached with only the old namespace in scope.
    /// </summary>
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// Resolves an instance of T from the container.
        /// </summary>
        public static T Resolve<T>(this IUnityContainer container)
        {
            return global::Unity.UnityContainerExtensions.Resolve<T>(container);
        }
    }
}
