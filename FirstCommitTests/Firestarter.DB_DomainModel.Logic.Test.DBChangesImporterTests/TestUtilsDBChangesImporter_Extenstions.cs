/*
 * NUnit assertions and fluent setters for the pending-change state of an IMergableBo: the
 * PendingChangeApproved flag and PendingChangeType. Each setter assigns both values and returns
 * the same object typed as T, so calls like new DBTable(name).ApproveForAdd() chain at
 * construction and keep the concrete type. The assertions describe import outcomes. An imported
 * object is left approved with its change type reset to None. An object not imported is still
 * approved but keeps a change type other than None.
 */
using FireStarter.Base;
using NUnit.Framework;

namespace Firestarter.DB_DomainModel.Logic.Test.DBChangesImporterTests
{
    internal static class TestUtilsDBChangesImporter_Extenstions
    {
        /// <summary>
        /// This is the state after the importer has applied an approved pending change.
        /// </summary>
        public static void AssertIsBackToApprovedAndPendingChangeTypeIsNone(this IMergableBo mergableBO)
        {
            Assert.IsTrue(mergableBO.PendingChangeApproved);
            Assert.AreEqual(ChangeType.None, mergableBO.PendingChangeType);
        }

        /// <summary>
        /// A named alias so tests state the outcome rather than the flags it checks.
        /// </summary>
        public static void AssertIsImported(this IMergableBo mergableBO)
        {
            mergableBO.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }

        /// <summary>
        /// Approval stays true, but the change type still being set shows the pending change was
        /// not applied.
        /// </summary>
        public static void AssertIsNotImported(this IMergableBo mergableBO)
        {
            Assert.IsTrue(mergableBO.PendingChangeApproved, "Pending Change Approved Should be true");
            Assert.AreNotEqual(ChangeType.None, mergableBO.PendingChangeType);
        }

        /// <summary>
        /// Unlike AssertIsImported, this accepts any expected change type, including one other than
        /// None.
        /// </summary>
        public static void AssertIsApprovedAndPendingChangeTypeIs(this IMergableBo mergableBO, ChangeType changeType)
        {
            Assert.IsTrue(mergableBO.PendingChangeApproved, "Pending Change Approved Should be true");
            Assert.AreEqual(changeType, mergableBO.PendingChangeType);
        }

        /// <summary>
        /// Split into two assertions so a failure message says whether it was the approval flag or
        /// the change type that was wrong.
        /// </summary>
        public static void AssertIsUnApprovedAndPendingChangeTypeIs(this IMergableBo mergableBO, ChangeType changeType)
        {
            mergableBO.AssertPendingChangeIsNotApproved();
            mergableBO.AssertPendingChangeTypeIs(changeType);
        }

        public static void AssertPendingChangeTypeIs(this IMergableBo mergableBO, ChangeType changeType)
        {
            // The message includes the expected type; NUnit reports the actual value alongside it.
            Assert.AreEqual(changeType, mergableBO.PendingChangeType, "Pending Change Type should be '" + changeType + "'");
        }

        public static void AssertPendingChangeIsNotApproved(this IMergableBo mergableBO)
        {
            Assert.IsFalse(mergableBO.PendingChangeApproved, "Pending Change Approved Should be false");
        }

        /// <summary>
        /// Marks an object as an addition that is approved, which is what the builders in the other
        /// test helper need before ImportDBChanges will import it.
        /// </summary>
        public static T ApproveForAdd<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = true;
            mergableBo.PendingChangeType = ChangeType.Add;
            return mergableBo;
        }

        /// <summary>
        /// Records the same addition but leaves it unapproved, describing a pending change no one
        /// has accepted yet.
        /// </summary>
        public static T UnApproveForAdd<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = false;
            mergableBo.PendingChangeType = ChangeType.Add;
            return mergableBo;
        }

        /// <summary>
        /// Approved update: same two assignments as the other setters, with ChangeType.Update.
        /// </summary>
        public static T ApproveForUpdate<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = true;
            mergableBo.PendingChangeType = ChangeType.Update;
            return mergableBo;
        }

        public static T UnApproveForUpdate<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = false;
            mergableBo.PendingChangeType = ChangeType.Update;
            return mergableBo;
        }

        /// <summary>
        /// Approved delete; the remaining setters differ only in the flag and the ChangeType they
        /// assign.
        /// </summary>
        public static T ApproveForDelete<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = true;
            mergableBo.PendingChangeType = ChangeType.Delete;
            return mergableBo;
        }

        public static T UnApproveForDelete<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = false;
            mergableBo.PendingChangeType = ChangeType.Delete;
            return mergableBo;
        }

        /// <summary>
        /// Rename has its own ChangeType value, separate from Update.
        /// </summary>
        public static T ApproveForRename<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = true;
            mergableBo.PendingChangeType = ChangeType.Rename;
            return mergableBo;
        }

        public static T UnApproveForRename<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = false;
            mergableBo.PendingChangeType = ChangeType.Rename;
            return mergableBo;
        }

        /// <summary>
        /// Approved with type None is exactly the state AssertIsImported checks, so this can set up
        /// an object as already imported.
        /// </summary>
        public static T ApproveForNone<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = true;
            mergableBo.PendingChangeType = ChangeType.None;
            return mergableBo;
        }

        /// <summary>
        /// Unapproved with type None: the change type matches the imported state, but
        /// AssertIsImported would still fail because it requires the approval flag to be true.
        /// </summary>
        public static T UnApproveForNone<T>(this T mergableBo) where T : IMergableBo
        {
            mergableBo.PendingChangeApproved = false;
            mergableBo.PendingChangeType = ChangeType.None;
            return mergableBo;
        }
    }
}
