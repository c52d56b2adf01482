/*
 * Defines the mock business objects and the spy used by the MergeBO comparison tests. Each mock
 * stores its strings in the Habanero property set through GetPropertyValue and SetPropertyValue,
 * keyed by name. Each mock overrides ToString so tests can check whether two objects hold the same
 * values. MergeBOSpy<T> lets tests call CompareProps directly.
 */
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.BO;
using Habanero.Testability;

namespace Firestarter.Test.Base.BusinessObjectMerger
{
    /// <summary>
    /// Holds a single string property, looked up by the name "TestStringProp". The string key must
    /// match the property's definition name.
    /// </summary>
    internal class MockOnePropertyBO : BusinessObject, IMergableBo
    {
        public string TestStringProp
        {
            get { return (string)GetPropertyValue("TestStringProp"); }
            set { SetPropertyValue("TestStringProp", value); }
        }

        /// <summary>
        /// Returns the raw value, so the result is null when TestStringProp is null.
        /// </summary>
        public override string ToString()
        {
            return TestStringProp;
        }

        /// <summary>
        /// These are plain auto-properties, kept outside the BO property set, unlike
        /// TestStringProp.
        /// </summary>
        public ChangeType PendingChangeType { get; set; }
        public bool PendingChangeApproved { get; set; }
    }

    internal class MockTwoPropertyBO : BusinessObject, IMergableBo
    {
        public string TestStringProp
        {
            get { return (string)this.GetPropertyValue("TestStringProp"); }
            set { this.SetPropertyValue("TestStringProp", value); }
        }

        public string TestStringProp2
        {
            get { return (string)this.GetPropertyValue("TestStringProp2"); }
            set { this.SetPropertyValue("TestStringProp2", value); }
        }

        public override string ToString()
        {
            // Joins both values with a space: "ab" and "cd" give "ab cd".
            return $"{TestStringProp} {TestStringProp2}";
        }

        public ChangeType PendingChangeType { get; set; }
        public bool PendingChangeApproved { get; set; }
    }

    internal class MockManyPropertyBO : BusinessObject, IMergableBo
    {
        public string TestStringProp
        {
            get { return (string)this.GetPropertyValue("TestStringProp"); }
            set { this.SetPropertyValue("TestStringProp", value); }
        }

        public string TestStringProp2
        {
            get { return (string)this.GetPropertyValue("TestStringProp2"); }
            set { this.SetPropertyValue("TestStringProp2", value); }
        }

        public string TestStringProp3
        {
            get { return (string)this.GetPropertyValue("TestStringProp3"); }
            set { this.SetPropertyValue("TestStringProp3", value); }
        }

        public override string ToString()
        {
            // Joins three values with spaces: "a", "b" and "c" give "a b c".
            return $"{TestStringProp} {TestStringProp2} {TestStringProp3}";
        }

        public ChangeType PendingChangeType { get; set; }
        public bool PendingChangeApproved { get; set; }
    }

    /// <summary>
    /// Passes both objects straight to CompareProps and returns its CompareResult unchanged.
    /// </summary>
    internal class MergeBOSpy<T> : MergeBO<T> where T : class, IMergableBo
    {
        public CompareResult CallCompareProps(Habanero.Base.IBusinessObject fromMergableBo, Habanero.Base.IBusinessObject toMergableBo)
        {
            return CompareProps(fromMergableBo, toMergableBo);
        }
    }
}
