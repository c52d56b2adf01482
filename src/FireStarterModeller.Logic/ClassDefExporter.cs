/*
 * Generates XML class definitions from a DMSolution and walks that solution's business-object
 * graph so that a caller-supplied callback can act on each object. ExportSolution first rebuilds
 * the edit form of every class that has a view, committing each replacement separately. It then
 * hands the solution to the XML converter. UpdateBOStatus stores the callback in a field and
 * visits the solution, its type lists, and each assembly down through classes, properties, rules,
 * constraints, relationships, and the UI views with their forms, grids and fields. The private
 * walkers all read that stored callback, so they only work once UpdateBOStatus has set it.
 */
using System;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;

namespace FireStarterModeller.Logic
{
    public class ClassDefExporter
    {
        /// <summary>
        /// Callback applied to each object the walk reaches. It can be handed null, because several
        /// walkers pass a single-relationship target to it before checking whether one exists.
        /// </summary>
        public delegate void UpdateBusinessObjectStatus(IBusinessObject businessObject);

        /// <summary>
        /// Set by UpdateBOStatus and read by every private walker without a null check. It keeps
        /// its value after the walk and is replaced by the next call.
        /// </summary>
        private UpdateBusinessObjectStatus _updateBOStatusDelegate;

        /// <summary>
        /// Form regeneration runs before conversion so the XML includes the new forms. Each class
        /// commits in its own transaction, so if a later class fails, the earlier replacements are
        /// already saved and no XML is returned.
        /// </summary>
        public string ExportSolution(DMSolution solution)
        {
            foreach (DMClass dmClass in solution.AllClasses)
            {
                CreateNewUIForm(dmClass);
            }
            return new DMToEntityClassDefsXmlConverter().ConvertToXml(solution);
        }

        /// <summary>
        /// Both arguments are checked before the field is assigned, so a failed call leaves the
        /// previous callback in place. Order of visits: the solution itself, then the
        /// solution-level type collections, then assemblies with everything nested under them.
        /// </summary>
        public void UpdateBOStatus(DMSolution solution, UpdateBusinessObjectStatus updateBOStatusDelegate)
        {
            if (solution == null) throw new ArgumentNullException("solution");
            if(updateBOStatusDelegate == null) throw new ArgumentNullException("updateBOStatusDelegate");
            _updateBOStatusDelegate = updateBOStatusDelegate;
            _updateBOStatusDelegate(solution);
            UpdatePropertyTypes(solution);
            UpdateGridColumnControlTypes(solution);
            UpdateControlTypes(solution);
            UpdateFilterControlTypes(solution);
            UpdateUIControlMapperTypes(solution);
            UpdateModules(solution);
        }

        /// <summary>
        /// Fits the UpdateBusinessObjectStatus signature and tolerates the null objects the walk
        /// can pass. Objects without a "Generated" property are left unchanged.
        /// </summary>
        public static void UpdateBOAndGeneratedPropToDirty(IBusinessObject businessObject)
        {
            if (businessObject != null)
            {
                if (businessObject.Props.Contains("Generated"))
                {
                    IBOProp prop = businessObject.Props["Generated"];
                    prop.Value = true;
                }
            }
        }

        private void UpdatePropertyTypes(DMSolution solution)
        {
            if(solution == null) return;
            // The explicit cast throws InvalidCastException if the "PropertyTypes" relationship is
            // not a multiple relationship of DMPropertyType. The same holds for each cast in the
            // other walkers.
            foreach (DMPropertyType dmPropertyType in ((MultipleRelationship<DMPropertyType>)solution.Relationships["PropertyTypes"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(dmPropertyType);
            }
        }

        private void UpdateGridColumnControlTypes(DMSolution solution)
        {
            if(solution == null) return;
            foreach (UIGridColumnControlType uiGridColumnControlType in ((MultipleRelationship<UIGridColumnControlType>)solution.Relationships["UIGridColumnControlTypes"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiGridColumnControlType);
            }
        }

        private void UpdateControlTypes(DMSolution solution)
        {
            if(solution == null) return;
            foreach (UIControlType uiControlType in ((MultipleRelationship<UIControlType>)solution.Relationships["UIControlTypes"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiControlType);
            }
        }

        private void UpdateFilterControlTypes(DMSolution solution)
        {
            if(solution == null) return;
            foreach (UITypeDefinition uiControlType in ((MultipleRelationship<UITypeDefinition>)solution.Relationships["UIFilterControlTypes"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiControlType);
            }
        }

        private void UpdateUIControlMapperTypes(DMSolution solution)
        {
            if(solution == null) return;
            foreach (UIControlMapperType mapper in ((MultipleRelationship<UIControlMapperType>)solution.Relationships["UIControlMapperTypes"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(mapper);
            }
        }

        private void UpdateModules(DMSolution solution)
        {
            if(solution == null) return;
            // Each assembly is passed to the callback before its classes, so a callback sees a
            // parent before its children.
            foreach (DMAssembly dmAssembly in ((MultipleRelationship<DMAssembly>)solution.Relationships["Assemblies"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(dmAssembly);
                // Classes are reached only through assemblies, so a class not linked to any
                // assembly is never visited.
                UpdateClasses(dmAssembly);
            }
        }

        private void UpdateClasses(DMAssembly assembly)
        {
            if(assembly == null) return;
            foreach (DMClass dmClass in ((MultipleRelationship<DMClass>)assembly.Relationships["Classes"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(dmClass);
                UpdateProperties(dmClass);
                // The object identity is a single relationship. It is sent to the callback only
                // when one exists, unlike the default rule, grid, filter and form further down.
                SingleRelationship<DMObjectIdentity> objectIdentityRelationship = (SingleRelationship<DMObjectIdentity>)dmClass.Relationships["ObjectIdentity"];
                DMObjectIdentity objectIdentity = objectIdentityRelationship.GetRelatedObject();
                if (objectIdentity != null)
                {
                    _updateBOStatusDelegate(objectIdentity);
                }
                UpdateUniqueConstraints(dmClass);
                UpdateOwnerRelationship(dmClass);
                // A relationship can be reached both as an owner relationship and as a related
                // relationship. In that case the callback and UpdateRelationshipProps run on it
                // more than once, so the callback should tolerate repeat calls.
                UpdateRelatedRelationship(dmClass);
                UpdateUIViews(dmClass);
            }
        }

        private void UpdateProperties(DMClass dmClass)
        {
            if(dmClass == null) return;
            foreach (DMProperty dmProperty in ((MultipleRelationship<DMProperty>)dmClass.Relationships["Properties"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(dmProperty);
                UpdateDefaultPropRule(dmProperty);
            }
        }

        private void UpdateDefaultPropRule(DMProperty dmProperty)
        {
            if(dmProperty == null) return;
            SingleRelationship<DMPropRule> relationship = (SingleRelationship<DMPropRule>)dmProperty.Relationships["DefaultPropRule"];
            DMPropRule defaultPropRule = relationship.GetRelatedObject();
            // Called before the null check, so a property without a default rule passes null to
            // the callback. Its parameters are walked only when the rule exists.
            _updateBOStatusDelegate(defaultPropRule);
            if (defaultPropRule != null)
            {
                foreach (DMPropRuleParameter parameter in ((MultipleRelationship<DMPropRuleParameter>)defaultPropRule.Relationships["PropRuleParameters"]).CurrentBusinessObjectCollection)
                {
                    _updateBOStatusDelegate(parameter);
                }
            }
        }

        private void UpdateUniqueConstraints(DMClass dmClass)
        {
            if(dmClass == null) return;
            foreach (DMUniqueConstraint constraint in ((MultipleRelationship<DMUniqueConstraint>)dmClass.Relationships["UniqueConstraints"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(constraint);
                UpdateUniqueConstraintProps(constraint);
            }
        }

        private void UpdateUniqueConstraintProps(DMUniqueConstraint constraint)
        {
            if(constraint == null) return;
            foreach (DMUniqueConstraintProperty prop in ((MultipleRelationship<DMUniqueConstraintProperty>)constraint.Relationships["UniqueConstraintProperties"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(prop);
            }
        }

        private void UpdateOwnerRelationship(DMClass dmClass)
        {
            if(dmClass == null) return;
            foreach (DMRelationship relationship in ((MultipleRelationship<DMRelationship>)dmClass.Relationships["OwnerRelationships"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(relationship);
                UpdateRelationshipProps(relationship);
            }
        }

        private void UpdateRelatedRelationship(DMClass dmClass)
        {
            if (dmClass == null) return;
            foreach (DMRelationship relationship in ((MultipleRelationship<DMRelationship>)dmClass.Relationships["RelatedRelationships"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(relationship);
                UpdateRelationshipProps(relationship);
            }
        }

        private void UpdateRelationshipProps(DMRelationship relationship)
        {
            if(relationship == null) return;
            foreach (DMRelationshipProperty prop in ((MultipleRelationship<DMRelationshipProperty>)relationship.Relationships["RelationshipProperties"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(prop);
            }
        }

        private void UpdateUIViews(DMClass dmClass)
        {
            if(dmClass == null) return;
            foreach (UIView uiView in ((MultipleRelationship<UIView>)dmClass.Relationships["UIViews"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiView);
                // The form is walked before the grid. Both are single relationships that can be
                // empty.
                UpdateUIForm(uiView);
                UpdateUIGrid(uiView);
            }
        }

        private void UpdateUIGrid(UIView uiView)
        {
            if(uiView == null) return;
            SingleRelationship<UIGridInfo> gridRelationship = (SingleRelationship<UIGridInfo>)uiView.Relationships["UIGridInfo"];
            UIGridInfo uiGridInfo = gridRelationship.GetRelatedObject();
            // A view without grid info passes null here. UpdateUIColumns and UpdateUIGridFilter
            // then return immediately.
            _updateBOStatusDelegate(uiGridInfo);
            UpdateUIColumns(uiGridInfo);
            UpdateUIGridFilter(uiGridInfo);
        }

        private void UpdateUIGridFilter(UIGridInfo uiGridInfo)
        {
            if(uiGridInfo == null) return;
            SingleRelationship<UIGridFilter> filterRelationship =
                (SingleRelationship<UIGridFilter>) uiGridInfo.Relationships["UIGridFilter"];
            UIGridFilter uiGridFilter = filterRelationship.GetRelatedObject();
            // Null is passed on when the grid has no filter. UpdateUIGridFilterProps then returns
            // without visiting anything.
            _updateBOStatusDelegate(uiGridFilter);
            UpdateUIGridFilterProps(uiGridFilter);
        }
        
        private void UpdateUIGridFilterProps(UIGridFilter uiGridFilter)
        {
            if(uiGridFilter == null) return;
            foreach (UIGridFilterProp uiGridFilterProp in ((MultipleRelationship<UIGridFilterProp>)uiGridFilter.Relationships["UIGridFilterProps"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiGridFilterProp);
                // Each filter property's parameters are visited right after the property itself,
                // through the helper shared with grid columns.
                MultipleRelationship<UIParameter> parameterRelationship =
                    (MultipleRelationship<UIParameter>) uiGridFilterProp.Relationships["UIParameters"];
                BusinessObjectCollection<UIParameter> uiParameters = parameterRelationship.CurrentBusinessObjectCollection;
                UpdateUIParameters(uiParameters);
            }
        }

        private void UpdateUIColumns(UIGridInfo uiGridInfo)
        {
            if(uiGridInfo == null) return;
            foreach (UIGridColumnInfo uiGridColumnInfo in ((MultipleRelationship<UIGridColumnInfo>)uiGridInfo.Relationships["UIColumns"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiGridColumnInfo);
                // Same parameter walk as for filter properties, applied here to each grid column.
                MultipleRelationship<UIParameter> parameterRelationship =
                    (MultipleRelationship<UIParameter>) uiGridColumnInfo.Relationships["UIParameters"];
                BusinessObjectCollection<UIParameter> uiParameters = parameterRelationship.CurrentBusinessObjectCollection;
                UpdateUIParameters(uiParameters);
            }
        }

        /// <summary>
        /// Has no null guard. It relies on CurrentBusinessObjectCollection returning a collection,
        /// which can be empty.
        /// </summary>
        private void UpdateUIParameters(BusinessObjectCollection<UIParameter> uiParameters){
            foreach (UIParameter uiParameter in uiParameters)
            {
                _updateBOStatusDelegate(uiParameter);
            }
        }

        private void UpdateUIForm(UIView uiView)
        {
            if(uiView == null) return;
            SingleRelationship<UIFormInfo> formRelationship = (SingleRelationship<UIFormInfo>)uiView.Relationships["UIFormInfo"];
            UIFormInfo uiFormInfo = formRelationship.GetRelatedObject();
            // A view without a form passes null here. UpdateUITabs then stops, so no tabs, layouts
            // or fields are visited for that view.
            _updateBOStatusDelegate(uiFormInfo);
            UpdateUITabs(uiFormInfo);
        }

        private void UpdateUITabs(UIFormInfo uiFormInfo)
        {
            if(uiFormInfo == null) return;
            foreach (UITab uiTab in ((MultipleRelationship<UITab>)uiFormInfo.Relationships["UITabs"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiTab);
                UpdateUIColumnLayouts(uiTab);
            }
        }

        private void UpdateUIColumnLayouts(UITab uiTab)
        {
            if(uiTab == null) return;
            foreach (UIColumnLayout uiColumnLayout in ((MultipleRelationship<UIColumnLayout>)uiTab.Relationships["UIColumnLayouts"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiColumnLayout);
                UpdateUIFields(uiColumnLayout);
            }
        }

        private void UpdateUIFields(UIColumnLayout columnLayout)
        {
            if(columnLayout == null) return;
            foreach (UIField uiField in ((MultipleRelationship<UIField>)columnLayout.Relationships["UIFields"]).CurrentBusinessObjectCollection)
            {
                _updateBOStatusDelegate(uiField);
            }
        }

        /// <summary>
        /// Replaces the form of the class's first view with a freshly built editor. The old form is
        /// deleted and the new one is saved in a single transaction.
        /// </summary>
        public void CreateNewUIForm(DMClass dmClass)
        {
            if(dmClass == null) throw new ArgumentNullException("dmClass");
            UIBOEditorCreator uiForm = new UIBOEditorCreator();
            // A class with no views is left untouched, so ExportSolution exports it without a
            // form.
            if (dmClass.UIViews.Count == 0)
            {
            }
            else
            {
                // Only the first view is rebuilt. Any later views keep their existing forms.
                UIView uiView = dmClass.UIViews[0];
                UIFormInfo oldUIFormInfo = uiView.UIFormInfo;
                // One committer holds both the deletion and the new form, so they are committed
                // together when CommitTransaction runs.
                ITransactionCommitter committer = BORegistry.DataAccessor.CreateTransactionCommitter();
                if (oldUIFormInfo != null)
                {
                    // Marked for deletion and added to the transaction so it is removed in the
                    // same commit that saves its replacement. A view with no form skips this and
                    // only gains the new one.
                    oldUIFormInfo.MarkForDelete();
                    committer.AddBusinessObject(oldUIFormInfo);
                }
                UIFormInfo newUIFormInfo = uiForm.CreateBOEditor(dmClass);
                // The view is linked to the new form before commit, so the saved form is attached
                // to this view.
                uiView.UIFormInfo = newUIFormInfo;
                committer.AddBusinessObject(newUIFormInfo);
                committer.CommitTransaction();
                // Runs after the commit so the new form's tab collection is reloaded after the
                // committed changes.
                newUIFormInfo.UITabs.Refresh();
            }
        }

    }
}
