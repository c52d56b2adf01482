using Habanero.BO.Loaders;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// The factory that FireStarter Modeller gives the class-def loaders to create the definition objects they read.
    /// </summary>
    public class FMDefClassFactory : DefClassFactory
    {
    }
}
