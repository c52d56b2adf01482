using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// This interface represents objects responsible for editing an existing property from column information
    /// </summary>
    public interface IDBToDMPropertyUpdater
    {
        /// <summary>
        /// Copies column information onto an existing property instead of creating a new property.
        /// </summary>
        void UpdateValues(IDBColumn fromDBColumn, DMProperty toDMProperty);
  }
}
