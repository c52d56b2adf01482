using System;
using System.Collections;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Rule to ensure that the property is not a reserved Property
    /// </summary>
    public class DMPropertyNameRule : IBusinessObjectRule
    {
        /// <summary>
        /// These are captured by IsValid(bo) for Message. The class name is taken even when the
        /// name check is skipped.
        /// </summary>
        private string propertyName;
        private string propertyClassName;

        private ArrayList reservedWords;

        /// <summary>
        /// Constructor
        /// </summary>
        public DMPropertyNameRule()
        {
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid()
        {
            throw new HabaneroApplicationException("The IsValid is no longer Valid you should use the IsValid(bo) method");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid(IBusinessObject bo)
        {
            // The list is rebuilt on every call, so it must exist before Valid() reads it.
            SetReservedWordsList();
            DMProperty proprty = (DMProperty)bo;
            propertyName = proprty.PropertyName;
            propertyClassName = proprty.ClassName;
            if (string.IsNullOrEmpty(propertyName)) return true;
            return Valid();
        }

        private bool Valid()
        {
            // The name is upper-cased before lookup, so "Id", "id" and "ID" are all reserved. Only
            // a whole-name match counts, so "PropertyID" passes.
            return !reservedWords.Contains(propertyName.ToUpper());
        }

        /// <summary>
        /// Entries must stay upper-case, because names are upper-cased before they are looked up.
        /// </summary>
        private void SetReservedWordsList()
        {
            reservedWords = new ArrayList();
            reservedWords.Add("DIRTYXML");
            reservedWords.Add("RELATIONSHIPS");
            reservedWords.Add("PROPS");
            reservedWords.Add("CLASSDEF");
            reservedWords.Add("STATUS");
            reservedWords.Add("ID");
            reservedWords.Add("TOSTRING");
            reservedWords.Add("RELATIONSHIPNAME");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMPropertyNameRule"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get
            {
                return ("The Property Name '" + propertyName + "' on class '"
                    + propertyClassName + "' is not valid as it is a reserved Property Name.");
            }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel
        {
            get { return (ErrorLevel.Warning); }
        }
    }
}
