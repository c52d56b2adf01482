/*
 * Exposes the protected MergeProperties step of MergeDMRelationshipProperty through an internal
 * method, so tests can run just that step on two business objects.
 */
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Logic.MergeBusinessObjects;
using Habanero.Base;
using Habanero.BO;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    internal class MergeDMRelationshipPropertySpy : MergeDMRelationshipProperty
    {
        internal void CallMergeProperties(IBusinessObject fromMergableBo, IBusinessObject toMergableBo)
        {
            MergeProperties(fromMergableBo, toMergableBo);
        }
    }
}
