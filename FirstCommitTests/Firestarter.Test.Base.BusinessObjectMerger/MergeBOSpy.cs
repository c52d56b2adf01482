/*
 * Subclasses the MergeBO merger for MockBo so tests can call MergeSingleRelationship publicly.
 * Both relationships are passed straight through unchanged.
 */
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace Firestarter.Test.Base.BusinessObjectMerger
{
    public class MergeBOSpy : MergeBO<MockBo>
    {
        public void CallMergeSingleRelationship(ISingleRelationship fromSingleRelationship, ISingleRelationship toSingleRelationship)
        {
            MergeSingleRelationship(fromSingleRelationship, toSingleRelationship);
        }
    }
}
