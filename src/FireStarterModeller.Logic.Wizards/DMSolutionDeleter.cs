/*
 * Deletes a whole solution. It marks every property type, fully deletes each class through its own
 * DMClassDeleter.DeleteAll, marks the solution, and Delete then saves the solution.
 */
using System;
using System.Linq;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic.Wizards
{
    public class DMSolutionDeleter : IDeleter
    {
        public IDMSolution DMSolution { get; private set; }

        public DMSolutionDeleter(IDMSolution dmSolution)
        {
            if (dmSolution == null)
            {
                throw new ArgumentNullException("dmSolution");
            }
            DMSolution = dmSolution;
        }

        public void Delete()
        {
            MarkForDelete();
            DMSolution.Save();
        }

        public void MarkForDelete()
        {
           foreach (DMPropertyType dmPropertyType in DMSolution.PropertyTypes.ToArray())
           {
               // ForceDelete is set only around this MarkForDelete call and is reset right after
               // it.
               dmPropertyType.ForceDelete = true;
               dmPropertyType.MarkForDelete();
               dmPropertyType.ForceDelete = false;
           }
           // Each class is marked and saved by DeleteAll inside this loop, before the solution
           // itself is marked or saved.
           foreach (DMClassDeleter classDeleter in DMSolution.AllClasses.ToArray().Select(dmClass => new DMClassDeleter(dmClass)))
           {
               classDeleter.DeleteAll();
           }
           DMSolution.MarkForDelete();
        }
    }
}
