using System;
using System.IO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Util;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// This class provides the base business logic for the solution configuration exporter
    /// </summary>
    public class ConfigurationExporter
    {
        /// <summary>
        /// Every Update helper calls this delegate. UpdateBOStatus replaces it, and the replacement
        /// stays in force for later calls on this instance.
        /// </summary>
        private UpdateBusinessObjectStatus _updateBOStatusDelegate;
        private readonly string _backUpFile;
        private readonly string _copyFile = "C:\\systems\\ClientProject\\SampleData\\SerialiseData\\FireStarterModeller.db4o";
        private readonly string _sourceFile = "C:\\systems\\Habanero Tools\\FireStarter_Modeller\\trunk\\source\\FireStarterModeller\\bin\\Debug\\SerialiseData\\FireStarterModeller.db4o";

        /// <summary>
        /// Constructor which loads the data file paths from the settings.
        /// </summary>
        public ConfigurationExporter()
        {
            // The values read from DataFileSettings replace the field initializers, so the
            // settings decide both paths.
            _copyFile = DataFileSettings.Default.CopyFile;
            _sourceFile = DataFileSettings.Default.SourceFile;
            
            // This default gives the Update helpers a target before UpdateBOStatus is first
            // called.
            _updateBOStatusDelegate = UpdateBoStatusToNew;
            // The backup name is the copy file path followed by ".bak" and today's date as eight
            // digits in yyyyMMdd form, so two runs on the same day produce the same name.
            _backUpFile = _copyFile + ".bak" + DateTime.Today.ToString("yyyyMMdd");
        }

        /// <summary>
        /// This method export the configuration data to the target database
        /// <remarks>
        /// If the target database does not exist, then a raw version of modeller db will
        /// be copied to the target path.
        /// </remarks>
        /// </summary>
        /// <param name="solution"> DMSolution business object, the instance is the solution to be exported</param>
        /// <param name="callWebService">Boolean, not used</param>
        public void ExportSolution(DMSolution solution, bool callWebService)
        {
            // Forms are rebuilt and committed class by class before the copy file is checked, so
            // this happens on both branches. Each class gets its own transaction.
            foreach (DMClass dmClass in solution.AllClasses) CreateNewUIForm(dmClass);

            if (File.Exists(_copyFile))
            {
                DeleteSolutionIfExists(solution);
                // This must run after the old copy is deleted. Every object in the tree is flagged
                // new and dirty, so Save writes it again instead of updating records that no
                // longer exist.
                UpdateBOStatus(solution, new UpdateBusinessObjectStatus(UpdateBoStatusToNew));
                solution.Save();
            }
            else //just copy the raw db file
            {
                // The solution is not saved in this branch; only the source file is placed at the
                // copy path. File.Copy throws if the source file is missing.
                File.Copy(_sourceFile, _copyFile);
            }
        }
        /// <summary>
        /// This method tag (mark) the isNew propetry of the solution object structure
        /// by calling the generic UpdateBusinessObjectStatus method
        /// </summary>
        /// <param name="solution">DMSolution business object, solution instance that isNew is to be marked</param>
        /// <param name="updateBOStatusDelegate"></param>
        public void UpdateBOStatus(DMSolution solution, UpdateBusinessObjectStatus updateBOStatusDelegate)
        {
            if (solution == null) throw new ArgumentNullException("solution");
            // Both arguments are checked before the delegate field is replaced, so a failed call
            // leaves the previous delegate in place.
            if (updateBOStatusDelegate == null) throw new ArgumentNullException("updateBOStatusDelegate");
            
            //Delegate
            _updateBOStatusDelegate = updateBOStatusDelegate;

            //First update the root object
            _updateBOStatusDelegate(solution);

            //Since needs to be updated first
            UpdatePropertyTypes(solution);
            UpdateGridColumnControlTypes(solution);
            UpdateControlTypes(solution);
            UpdateFilterControlTypes(solution);
            UpdateUIControlMapperTypes(solution);

            // The module walk comes last. It covers assemblies, classes, properties with their
            // rules, identities, constraints, relationships and UI views.
            UpdateModules(solution);
        }
        /// <summary>
        /// This method deletes the existing copy of the solution from the configuration database.
        /// </summary>
        /// <param name="solution">DMSolution, the business object instance of the solution to be exported</param>
        private void DeleteSolutionIfExists(DMSolution solution)
        {
            // The cache is cleared so the lookup reads the stored solution rather than handing
            // back the in-memory instance being exported, which shares its ID. Deleting that
            // in-memory instance would mark the very objects about to be saved.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            DMSolution existingSolution = null;
            try
            {
                // If the lookup throws BusObjDeleteConcurrencyControlException, the exception is
                // swallowed and existingSolution stays null, so the delete step is skipped and the
                // export carries on.
                existingSolution = Broker.GetBusinessObject<DMSolution>(solution.ID);
            }
            catch (BusObjDeleteConcurrencyControlException)
            {
            }
            
            if (existingSolution != null)
            {
                BusinessObjectCollection<DMAssembly> modules = existingSolution.Assemblies;
                
                // Modules, their classes and the solution itself all go through this one
                // committer, so the old copy is removed in a single transaction.
                ITransactionCommitter committer = BORegistry.DataAccessor.CreateTransactionCommitter();

                // Children are added to the committer before their parent solution is marked and
                // added.
                DeleteModules(modules, committer);
                existingSolution.MarkForDelete();
                committer.AddBusinessObject(existingSolution);
                committer.CommitTransaction();
                // The cache is cleared again so later loads do not return instances that were just
                // deleted.
                BusinessObjectManager.Instance.ClearLoadedObjects();
            }
        }

        /// <summary>
        /// This method is to update the Generated propery, since generated prop is not marked to update after save
        /// but we need it to be update to the database to successfully delete the committed objects.
        /// </summary>
        /// <param name="businessObject">IBusinessObject business object, the object tobe updated</param>
        public static void UpdateBOAndGeneratedPropToDirty(IBusinessObject businessObject)
        {
            // This sets the value to false, backs it up, then sets it to true. The backup
            // therefore holds false and the current value is true, so the prop reports a change
            // and is written on save. A null object, or one with no "Generated" prop, is left
            // alone.
            if (businessObject != null)
            {
                //Update the Generated Property
                if(businessObject.Props.Contains("Generated") )
                {
                    IBOProp boProp = businessObject.Props["Generated"];
                    boProp.Value = false;
                    boProp.BackupPropValue();
                    boProp.Value = true;
                }
            }
        }


        /// <summary>
        /// This method is to to call each class in the collection to be deleted
        /// </summary>
        /// <param name="modules">BusinessObjectCollection, modules to be deleted</param>
        private void DeleteModules(BusinessObjectCollection<DMAssembly> modules, ITransactionCommitter committer)
        {            
            //Delete the classes
            for (int i = modules.Count - 1; i >= 0; i--)
            {
                DMAssembly module = modules[i];
                BusinessObjectCollection<DMClass> classeCollection = module.Classes;
                
                // Classes are added to the committer before their module, inside the same
                // transaction.
                MarkEntitiesAsNotGenerated(classeCollection, committer);
                
                module.MarkForDelete();
                committer.AddBusinessObject(module);
                
            }
            
        }

        /// <summary>
        /// This method is to call each class in the collection to marked as nor generated
        /// </summary>
        /// <param name="entities">BusinessObjectCollection, Entities of each module/assembly to be deleted</param>
        private void MarkEntitiesAsNotGenerated(BusinessObjectCollection<DMClass> entities, ITransactionCommitter committer)
        {  
            //marks the all classes as deleted
            for (int i = entities.Count - 1; i >= 0; i--)
            {
                DMClass entity = entities[i];
                
                // Owner and related relationships are both marked, so a relationship is reached
                // from whichever side is walked first.
                MarkRelationshipsAsNotGenerated(entity.OwnerRelationships);
                MarkRelationshipsAsNotGenerated(entity.RelatedRelationships);

                MarkUniqueConstraintsAsNotGenerated(entity.UniqueConstraints);
                
                // Properties only have Generated cleared; they are not marked for delete here.
                MarkPropsAsNotGenerated(entity.Properties);

                // Generated is cleared before MarkForDelete.
                entity.Generated = false;
                entity.MarkForDelete();
                committer.AddBusinessObject(entity);
            }

        }
        /// <summary>
        /// This method marks each unique constraint in the collection as not generated and deleted
        /// </summary>
        /// <param name="uniqueConstraints"></param>
        private void MarkUniqueConstraintsAsNotGenerated(BusinessObjectCollection<DMUniqueConstraint> uniqueConstraints)
        {
            for (int i = uniqueConstraints.Count - 1; i >= 0; i--)
            {
                DMUniqueConstraint uniqueConstraint = uniqueConstraints[i];
                uniqueConstraint.Generated = false;
                uniqueConstraint.MarkForDelete();
            }
        }

        /// <summary>
        /// This method is to to call each property in the collection to be marked as not generated
        /// </summary>
        /// <param name="properties">BusinessObjectCollection, Props to be updated</param>
        private static void MarkPropsAsNotGenerated(BusinessObjectCollection<DMProperty> properties)
        {
            for (int i = properties.Count - 1; i >= 0; i--)
            {
                DMProperty dmProp = properties[i];
                dmProp.Generated = false;
            }
        }

        /// <summary>
        /// This method is to to call each relationship in the collection to be deleted
        /// </summary>
        /// <param name="relatedRelationships">BusinessObjectCollection, relations to be deleted</param>
        private static void MarkRelationshipsAsNotGenerated(BusinessObjectCollection<DMRelationship> relatedRelationships)
        {
            //Delete the relationships
            for (int i = relatedRelationships.Count - 1; i >= 0; i--)
            {
                DMRelationship relationship = relatedRelationships[i];
                relationship.Generated = false;
                relationship.MarkForDelete();
            }
        }

        /// <summary>
        /// Update PropertyTypes hasMany relationship
        /// </summary>
        /// <param name="solution">DMSolution solution business object instance</param>
        private void UpdatePropertyTypes(DMSolution solution)
        {
            if (solution != null)
            {
                // The cast requires "PropertyTypes" to be a multiple relationship of
                // DMPropertyType; any other type throws InvalidCastException. The same pattern
                // holds in every Update helper.
                MultipleRelationship<DMPropertyType> dmPropertyTypes = (MultipleRelationship<DMPropertyType>)solution.Relationships["PropertyTypes"];

                // Only the objects currently in the collection are visited.
                BusinessObjectCollection<DMPropertyType> dmPropertyTypesCollection = dmPropertyTypes.CurrentBusinessObjectCollection;
                foreach (var item in dmPropertyTypesCollection)
                {
                    _updateBOStatusDelegate(item);                    
                }
            }
        }

        /// <summary>
        /// Update UIGridColumnControlTypes hasMany relationship
        /// </summary>
        /// <param name="solution">DMSolution solution business object instance</param>
        private void UpdateGridColumnControlTypes(DMSolution solution)
        {
            if (solution != null)
            {
                MultipleRelationship<UIGridColumnControlType> uiGridColumnControlTypes = (MultipleRelationship<UIGridColumnControlType>)solution.Relationships["UIGridColumnControlTypes"];

                BusinessObjectCollection<UIGridColumnControlType> uiGridColumnControlTypesCollection = uiGridColumnControlTypes.CurrentBusinessObjectCollection;
                foreach (var item in uiGridColumnControlTypesCollection)
                {
                    _updateBOStatusDelegate(item);
                }
            }
        }

        /// <summary>
        /// Update UIControlTypes hasMany relationship
        /// </summary>
        /// <param name="solution">DMSolution solution business object instance</param>
        private void UpdateControlTypes(DMSolution solution)
        {
            if (solution != null)
            {
                MultipleRelationship<UIControlType> uiControlTypes = (MultipleRelationship<UIControlType>)solution.Relationships["UIControlTypes"];

                BusinessObjectCollection<UIControlType> uiControlTypesCollection = uiControlTypes.CurrentBusinessObjectCollection;
                foreach (var item in uiControlTypesCollection)
                {
                    _updateBOStatusDelegate(item);
                }
            }
        }

        /// <summary>
        /// Update UITypeDefinitions hasMany relationship
        /// </summary>
        /// <param name="solution">DMSolution solution business object instance</param>
        private void UpdateFilterControlTypes(DMSolution solution)
        {
            if (solution != null)
            {
                // The "UIFilterControlTypes" relationship is read as a collection of
                // UITypeDefinition.
                MultipleRelationship<UITypeDefinition> uiTypeDefinitions = (MultipleRelationship<UITypeDefinition>)solution.Relationships["UIFilterControlTypes"];

                BusinessObjectCollection<UITypeDefinition> uiTypeDefinitionsCollection = uiTypeDefinitions.CurrentBusinessObjectCollection;
                foreach (var item in uiTypeDefinitionsCollection)
                {
                    _updateBOStatusDelegate(item);
                }
            }
        }

        /// <summary>
        /// Update UIControlMapperTypes hasMany relationship
        /// </summary>
        /// <param name="solution">DMSolution solution business object instance</param>
        private void UpdateUIControlMapperTypes(DMSolution solution)
        {
            if (solution != null)
            {
                MultipleRelationship<UIControlMapperType> uiControlMapperTypes = (MultipleRelationship<UIControlMapperType>)solution.Relationships["UIControlMapperTypes"];

                BusinessObjectCollection<UIControlMapperType> uiControlMapperTypesTypesCollection = uiControlMapperTypes.CurrentBusinessObjectCollection;
                foreach (var item in uiControlMapperTypesTypesCollection)
                {
                    _updateBOStatusDelegate(item);
                }
            }
        }

        /// <summary>
        /// This method is to update the ModulesCollection by main configration
        /// </summary>
        /// <param name="solution">DMSolution, the object schema of current configuration, BO instance</param>
        private void UpdateModules(DMSolution solution)
        {

            if (solution != null)
            {
                MultipleRelationship<DMAssembly> assemblyRel = (MultipleRelationship<DMAssembly>) solution.Relationships["Assemblies"];
    
                BusinessObjectCollection<DMAssembly> assemblyCollection = assemblyRel.CurrentBusinessObjectCollection;
                foreach (var item in assemblyCollection)
                {
                    _updateBOStatusDelegate(item);
                    UpdateClasses(item);
                }
            }
        }

        /// <summary>
        /// This method is to update the ClassesCollection by main configration
        /// </summary>
        /// <param name="assembly">DMAssembly, the object schema of current configuration, BO instance</param>
        private void UpdateClasses(DMAssembly assembly)
        {
            if (assembly != null)
            {
                MultipleRelationship<DMClass> dmClassRel = (MultipleRelationship<DMClass>)assembly.Relationships["Classes"];

                BusinessObjectCollection<DMClass> dmClassCollection = dmClassRel.CurrentBusinessObjectCollection;
                foreach (var item in dmClassCollection)
                {
                    _updateBOStatusDelegate(item);

                    UpdateProperties(item);

                    //Get the DMObjectIdentity
                    SingleRelationship<DMObjectIdentity> dmObjectIdenitiyRel = (SingleRelationship<DMObjectIdentity>)item.Relationships["ObjectIdentity"];

                    // A class may have no object identity; in that case it is skipped, but its
                    // other children are still walked.
                    DMObjectIdentity objectIdentity = dmObjectIdenitiyRel.GetRelatedObject();
                    if (objectIdentity != null )
                    {
                        _updateBOStatusDelegate(objectIdentity);
                    }
                    UpdateUniqueConstraints(item);
                    UpdateOwnerRelationship(item);
                    UpdateRelatedRelationship(item);

                    UpdateUIViews(item);
                }
                
            }
        }
        /// <summary>
        /// This method updates the props of a business object and calls helper methods
        /// The followings are called
        /// - PropRules
        /// </summary>
        /// <param name="dmClass">DMClass, the object schema of current configuration, BO instance</param>
        private void UpdateProperties (DMClass dmClass)
        {
            if (dmClass != null)
            {
                MultipleRelationship<DMProperty> dmPropsRel = (MultipleRelationship<DMProperty>)dmClass.Relationships["Properties"];

                BusinessObjectCollection<DMProperty> dmPropsCollection = dmPropsRel.CurrentBusinessObjectCollection;
                foreach (var item in dmPropsCollection)
                {
                    _updateBOStatusDelegate(item);

                    UpdateDefaultPropRule(item);
                }
            }
            
        }
        /// <summary>
        /// This method updates the default prop rule of a business object prop and its
        /// PropRuleParameters
        /// </summary>
        /// <param name="dmProperty">DMProperty, business object instance, property of a dmclass</param>
        private void UpdateDefaultPropRule(DMProperty dmProperty)
        {
            if (dmProperty != null)
            {
                SingleRelationship<DMPropRule> dmPropRuleRel = (SingleRelationship<DMPropRule>) dmProperty.Relationships["DefaultPropRule"];

                DMPropRule dmPrioRule = dmPropRuleRel.GetRelatedObject();
                // The delegate receives the rule before the null check. The default
                // UpdateBoStatusToNew ignores null, and any delegate passed to UpdateBOStatus has
                // to tolerate null here as well.
                _updateBOStatusDelegate(dmPrioRule);
                if (dmPrioRule != null)
                {
                    MultipleRelationship<DMPropRuleParameter> propRuleParamRel = (MultipleRelationship<DMPropRuleParameter>)dmPrioRule.Relationships["PropRuleParameters"];

                    foreach (var item in propRuleParamRel.CurrentBusinessObjectCollection)
                    {
                        _updateBOStatusDelegate(item);
                    }
                }
            }
        }
        /// <summary>
        /// This method updates the UniqueContraints props
        /// </summary>
        /// <param name="dmClass">DMClass, business object instance, DMClass base instance</param>
        private void UpdateUniqueConstraints(DMClass dmClass)
        {
            if (dmClass != null)
            {
                MultipleRelationship<DMUniqueConstraint> uniqueConstrainsRel = (MultipleRelationship<DMUniqueConstraint>)dmClass.Relationships["UniqueConstraints"];

                BusinessObjectCollection<DMUniqueConstraint> uniqueConstraintsCollection = uniqueConstrainsRel.CurrentBusinessObjectCollection;
                foreach (var item in uniqueConstraintsCollection)
                {
                    _updateBOStatusDelegate(item);

                    // Constraint properties are visited after their constraint.
                    UpdateUniqueConstraintProps(item);
                }
            }
        }
        /// <summary>
        /// This method updated the UniqueConstaintsProps props
        /// </summary>
        /// <param name="constraint">DMUniqueConstraint, business object instance, DMUniqueConstraint constraint instance</param>
        private void UpdateUniqueConstraintProps (DMUniqueConstraint constraint)
        {
            if (constraint != null)
            {
                MultipleRelationship<DMUniqueConstraintProperty> uniqueConstrainsPropsRel = (MultipleRelationship<DMUniqueConstraintProperty>)constraint.Relationships["UniqueConstraintProperties"];

                BusinessObjectCollection<DMUniqueConstraintProperty> uniqueConstraintsPropsCollection = uniqueConstrainsPropsRel.CurrentBusinessObjectCollection;
                foreach (var item in uniqueConstraintsPropsCollection)
                {
                    _updateBOStatusDelegate(item);                    
                }
            }
        }
        /// <summary>
        /// This method updates the OwnerRelationship
        /// </summary>
        /// <param name="dmClass">DMClass, business object instance, base dmClass instance</param>
        private void UpdateOwnerRelationship(DMClass dmClass)
        {
            if (dmClass != null)
            {
                MultipleRelationship<DMRelationship> relsRel = (MultipleRelationship<DMRelationship>)dmClass.Relationships["OwnerRelationships"];

                BusinessObjectCollection<DMRelationship> relsCollection = relsRel.CurrentBusinessObjectCollection;
                foreach (var item in relsCollection)
                {
                    _updateBOStatusDelegate(item);

                    // Relationship properties are visited after their relationship. A relationship
                    // that is both owner and related is visited twice in this walk.
                    UpdateRelationshipProps(item);
                }
            }
        }
        /// <summary>
        /// This method updates the Relationships.Related
        /// </summary>
        /// <param name="dmClass">DMClass, business object instance, base dmClass instance</param>
        private void UpdateRelatedRelationship(DMClass dmClass)
        {
            if (dmClass != null)
            {
                MultipleRelationship<DMRelationship> relsRel = (MultipleRelationship<DMRelationship>)dmClass.Relationships["RelatedRelationships"];

                BusinessObjectCollection<DMRelationship> relsCollection = relsRel.CurrentBusinessObjectCollection;
                foreach (var item in relsCollection)
                {
                    _updateBOStatusDelegate(item);

                    UpdateRelationshipProps(item);
                }
            }
        }
        /// <summary>
        /// This method updates the RelationshipProps
        /// </summary>
        /// <param name="relationship">DMRelationship, business object instance, relationship instance</param>
        private void UpdateRelationshipProps(DMRelationship relationship)
        {
            if (relationship != null)
            {
                MultipleRelationship<DMRelationshipProperty> relPropsRel = (MultipleRelationship<DMRelationshipProperty>)relationship.Relationships["RelationshipProperties"];

                BusinessObjectCollection<DMRelationshipProperty> relsPropsCollection = relPropsRel.CurrentBusinessObjectCollection;
                foreach (var item in relsPropsCollection)
                {
                    _updateBOStatusDelegate(item);                
                }
            }
        }
        
        /// <summary>
        /// Updates the form via helper methods
        /// </summary>
        /// <param name="dmClass">DMClass, business oject instance, dm class</param>
        private void UpdateUIViews(DMClass dmClass)
        {
            if (dmClass != null)
            {
                MultipleRelationship<UIView> uiViewRel = (MultipleRelationship<UIView>)dmClass.Relationships["UIViews"];

                BusinessObjectCollection<UIView> uiViewCollection = uiViewRel.CurrentBusinessObjectCollection;
                foreach (var item in uiViewCollection)
                {
                    _updateBOStatusDelegate(item);
                    UpdateUIForm(item);
                    UpdateUIGrid(item);
                }
            }
        }

        /// <summary>
        /// Updates the UIGrid via helper methods
        /// </summary>
        /// <param name="uiView">UIView business object</param>
        private void UpdateUIGrid(UIView uiView)
        {
            if (uiView != null)
            {
                SingleRelationship<UIGridInfo> uiGridRel = (SingleRelationship<UIGridInfo>)uiView.Relationships["UIGridInfo"];
                UIGridInfo uiGridInfo = uiGridRel.GetRelatedObject();
                // The grid info may be null and reaches the delegate unchecked; the helpers below
                // stop on null.
                _updateBOStatusDelegate(uiGridInfo);

                UpdateUIColumns(uiGridInfo);
                UpdateUIGridFilter(uiGridInfo);
            }
        }

        /// <summary>
        /// Updates the UIGridFilter via helper methods
        /// </summary>
        /// <param name="uiGridInfo">UIGridInfo business object </param>
        private void UpdateUIGridFilter(UIGridInfo uiGridInfo)
        {
            if (uiGridInfo != null)
            {
                SingleRelationship<UIGridFilter> uiGridFilterRel = (SingleRelationship<UIGridFilter>)uiGridInfo.Relationships["UIGridFilter"];
                UIGridFilter uiGridFilter = uiGridFilterRel.GetRelatedObject();
                // The filter may be null and reaches the delegate unchecked, just like the grid
                // info.
                _updateBOStatusDelegate(uiGridFilter);

                UpdateUIGridFilterProps(uiGridFilter);
            }
        }
        /// <summary>
        /// Updates the UIGridFilterProps via helper methods
        /// </summary>
        /// <param name="uiGridFilter">UIGridFilter business object instance</param>
        private void UpdateUIGridFilterProps(UIGridFilter uiGridFilter)
        {
            if (uiGridFilter != null)
            {
                MultipleRelationship<UIGridFilterProp> uiGidFilterPropsRel = (MultipleRelationship<UIGridFilterProp>)uiGridFilter.Relationships["UIGridFilterProps"];

                BusinessObjectCollection<UIGridFilterProp> uiGidFilterPropsCollection = uiGidFilterPropsRel.CurrentBusinessObjectCollection;
                foreach (var item in uiGidFilterPropsCollection)
                {
                    _updateBOStatusDelegate(item);
                    MultipleRelationship<UIParameter> uiFilterParameterRel = (MultipleRelationship<UIParameter>)item.Relationships["UIParameters"];
                    
                    BusinessObjectCollection<UIParameter> uiFilterParameterCollection =
                        uiFilterParameterRel.CurrentBusinessObjectCollection;
                    // Each filter prop's UI parameters are walked after the prop itself.
                    UpdateUIParameters(uiFilterParameterCollection);
                }
            }
        }
        
        /// <summary>
        /// Updates the UIColumns via helper methods
        /// </summary>
        /// <param name="uiGridInfo">UIGridInfo business object instance</param>
        private void UpdateUIColumns(UIGridInfo uiGridInfo)
        {
            if (uiGridInfo != null)
            {
                MultipleRelationship<UIGridColumnInfo> uiColumnsRel = (MultipleRelationship<UIGridColumnInfo>)uiGridInfo.Relationships["UIColumns"];

                BusinessObjectCollection<UIGridColumnInfo> uiUIColumnsCollection = uiColumnsRel.CurrentBusinessObjectCollection;
                foreach (var item in uiUIColumnsCollection)
                {
                    _updateBOStatusDelegate(item);
                    MultipleRelationship<UIParameter> uiParamsRel = (MultipleRelationship<UIParameter>)item.Relationships["UIParameters"];

                    BusinessObjectCollection<UIParameter> uiParamsCollection =
                        uiParamsRel.CurrentBusinessObjectCollection;
                    UpdateUIParameters(uiParamsCollection);
                }
            }
        }
        
        /// <summary>
        /// The method iterates through the collection to update the ui parameters
        /// </summary>
        /// <param name="uiParameters">BusinessObjectCollection of UIParameter business objects</param>
        private void UpdateUIParameters(BusinessObjectCollection<UIParameter> uiParameters)
        {
            // There is no null check here, so a null collection throws NullReferenceException from
            // foreach.
            foreach (var item in uiParameters)
            {
                _updateBOStatusDelegate(item);                
            }
        }
        
        /// <summary>
        /// Updates the form info via helper methods
        /// </summary>
        /// <param name="uiView">UIView business object</param>
        private void UpdateUIForm(UIView uiView)
        {
            if (uiView != null)
            {
                SingleRelationship<UIFormInfo> uiFormRel = (SingleRelationship<UIFormInfo>) uiView.Relationships["UIFormInfo"];
                UIFormInfo uiFormInfo = uiFormRel.GetRelatedObject();
                // The form info may be null and reaches the delegate unchecked; UpdateUITabs stops
                // on null.
                _updateBOStatusDelegate(uiFormInfo);

                UpdateUITabs(uiFormInfo);
            }
        }
        /// <summary>
        /// Updates the tabs via helper methods
        /// </summary>
        /// <param name="uiFormInfo">UIFormInfo business object</param>
        private void UpdateUITabs(UIFormInfo uiFormInfo)
        {
            if (uiFormInfo != null)
            {
                MultipleRelationship<UITab> uiTabsRel = (MultipleRelationship<UITab>) uiFormInfo.Relationships["UITabs"];

                BusinessObjectCollection<UITab> uiTabsCollection = uiTabsRel.CurrentBusinessObjectCollection;
                foreach (var item in uiTabsCollection)
                {
                    _updateBOStatusDelegate(item);
                    UpdateUIColumnLayouts(item);
                }
            }
        }
        /// <summary>
        /// Updates the column layout props via helper methods
        /// </summary>
        /// <param name="uiTab">UITab business object</param>
        private void UpdateUIColumnLayouts(UITab uiTab)
        {
            if (uiTab != null)
            {
                MultipleRelationship<UIColumnLayout> uiColumnsRel = (MultipleRelationship<UIColumnLayout>)uiTab.Relationships["UIColumnLayouts"];

                BusinessObjectCollection<UIColumnLayout> uiColumnLayoutCollection = uiColumnsRel.CurrentBusinessObjectCollection;
                foreach (var item in uiColumnLayoutCollection)
                {
                    _updateBOStatusDelegate(item);
                    UpdateUIFields(item);
                }
            }    
        }

        /// <summary>
        /// Updates the UIField props via helper methods
        /// </summary>
        /// <param name="columnLayout">UIColumnLayout business object instance, column layout</param>
        private void UpdateUIFields(UIColumnLayout columnLayout)
        {
            if (columnLayout != null)
            {
                MultipleRelationship<UIField> uiFieldsRel = (MultipleRelationship<UIField>) columnLayout.Relationships["UIFields"];

                BusinessObjectCollection<UIField> uiFieldsCollection = uiFieldsRel.CurrentBusinessObjectCollection;
                foreach (var item in uiFieldsCollection)
                {
                    _updateBOStatusDelegate(item);
                }
            }
        }

        /// <summary>
        /// This helper method is to update the bo to a new status
        /// </summary>
        /// <param name="businessObject"></param>
        private void UpdateBoStatusToNew(IBusinessObject businessObject)
        {
            if (businessObject != null)
            {
                // The cast requires Status to be a BOStatus; any other implementation throws
                // InvalidCastException.
                BOStatus boStatus = (BOStatus) businessObject.Status;
                // IsNew and IsDirty are set by name through reflection, so the names are only
                // checked at run time.
                ReflectionUtilities.SetPropertyValue(boStatus, "IsNew", true);
                ReflectionUtilities.SetPropertyValue(boStatus, "IsDirty", true);
                // Objects that were marked for delete get the flag cleared, so Save writes them
                // instead of removing them.
                if (boStatus.IsDeleted)
                    ReflectionUtilities.SetPropertyValue(boStatus, "IsDeleted", false);
                
                // Objects without a "Generated" prop still get their status changed; only this
                // step is skipped.
                if (businessObject.Props.Contains("Generated"))
                {
                    IBOProp boProp = businessObject.Props["Generated"];
                    boProp.Value = true;
                }
            }
        }

        public void CreateNewUIForm(DMClass dmClass)
        {
            // A null class throws before anything is created or committed.
            if (dmClass == null) throw new ArgumentNullException("dmClass");

            UIBOEditorCreator uiBOEditorCreator = new UIBOEditorCreator();
            // Classes with no views are skipped without error and nothing is committed.
            if(dmClass.UIViews.Count ==0) return;

            // Only the first view's form is regenerated; any other views keep their forms.
            UIView currentView = dmClass.UIViews[0];
            UIFormInfo uiFormInfo = currentView.UIFormInfo;
            ITransactionCommitter committer = BORegistry.DataAccessor.CreateTransactionCommitter();

            if(uiFormInfo !=null)
            {
                // The old form is deleted in the same transaction that adds its replacement.
                uiFormInfo.MarkForDelete();
                committer.AddBusinessObject(uiFormInfo);
            }
            
            UIFormInfo uiBOEditor = uiBOEditorCreator.CreateBOEditor(dmClass);
            // The view points at the new form before commit, so the form is saved already attached
            // to the view.
            currentView.UIFormInfo = uiBOEditor;
            committer.AddBusinessObject(uiBOEditor);
            committer.CommitTransaction();
        }

        // This delegate is used for setting the status of a bo.
        public delegate void UpdateBusinessObjectStatus(IBusinessObject businessObject);
    }
}
