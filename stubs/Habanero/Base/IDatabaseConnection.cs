// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System.Data;

namespace Habanero.Base
{
    /// <summary>A connection to a database of one vendor.</summary>
    public interface IDatabaseConnection
    {
        /// <summary>
        /// Habanero's own interface declares more members than the three kept in this stub.
        /// </summary>
        string ConnectionString { get; }
        string DatabaseName { get; }
        IDbConnection GetConnection();
    }
}
