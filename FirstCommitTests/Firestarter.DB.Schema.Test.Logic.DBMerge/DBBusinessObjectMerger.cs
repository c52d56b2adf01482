/*
 * Registers a merge handler for each database schema business object type in a shared registry,
 * then merges incoming objects into an existing one. The handler is resolved from the existing
 * object's type at construction, or else lazily on the first Import. When a handler is found,
 * Import hands it the ignore-property predicate and replaces ExistingMergableBo with the merge
 * result, so successive imports build on each other.
 */
using System;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.BO;

namespace Firestarter.DB.Schema.Test.Logic.DBMerge
{
	public class DBBusinessObjectMerger
	{
		public DBBusinessObjectMerger(IMergableBo existingBO, Predicate<IBOProp> ignorePropertyDelegate)
		{
			// The registry is a singleton, so these registrations run again on every construction;
			// only DBForeignKey uses a dedicated merger instead of the generic one.
			MergeableBORegistry.Instance.Register<DBDatabase, DBMergeBO<DBDatabase>>();
			MergeableBORegistry.Instance.Register<DBTable, DBMergeBO<DBTable>>();
			MergeableBORegistry.Instance.Register<DBColumn, DBMergeBO<DBColumn>>();
			MergeableBORegistry.Instance.Register<DBPrimaryKey, DBMergeBO<DBPrimaryKey>>();
			MergeableBORegistry.Instance.Register<DBPrimaryKeyColumn, DBMergeBO<DBPrimaryKeyColumn>>();
			MergeableBORegistry.Instance.Register<DBKey, DBMergeBO<DBKey>>();
			MergeableBORegistry.Instance.Register<DBKeyColumn, DBMergeBO<DBKeyColumn>>();
			MergeableBORegistry.Instance.Register<DBForeignKey, DBMergeDBForeignKey>();
			MergeableBORegistry.Instance.Register<DBForeignKeyColumn, DBMergeBO<DBForeignKeyColumn>>();

			ExistingMergableBo = existingBO;
			_ignorePropertyDelegate = ignorePropertyDelegate;
			if (ExistingMergableBo != null)
			{
                _mergeBO = MergeableBORegistry.Instance.Resolve(ExistingMergableBo.GetType());
			}
		}

		public IMergableBo ExistingMergableBo { get; private set; }

		public void Import(IMergableBo mergableBo)
		{
			// Once resolved, the handler is kept, so later imports of a different type reuse it.
			if (_mergeBO == null && mergableBo != null)
			{
                _mergeBO = MergeableBORegistry.Instance.Resolve(mergableBo.GetType());
			}
			// This fallback matters when the incoming object is null or its type resolved to no
			// handler.
			if (_mergeBO == null && ExistingMergableBo != null)
			{
                _mergeBO = MergeableBORegistry.Instance.Resolve(ExistingMergableBo.GetType());
			}

			if (_mergeBO != null)
			{
				// The predicate is set again on each import because the handler object may outlive
				// this call.
				_mergeBO.IgnorePropertyDelegate = _ignorePropertyDelegate;
				ExistingMergableBo = _mergeBO.MergeBOFrom(mergableBo, ExistingMergableBo);
			}
		}

		private IMergeBO _mergeBO;
		private readonly Predicate<IBOProp> _ignorePropertyDelegate;
	}
}
