/*
 * Empty MergeBO subclass for MockBo, used where tests need a distinct merger type.
 */
using FireStarter.Base.BusinessObjectMerger;

namespace Firestarter.Test.Base.BusinessObjectMerger
{
    public class MergeBOStub : MergeBO<MockBo>
    {

    }
}
