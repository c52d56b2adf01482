using System;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule to ensure One To One and Many To One relationship Properties are all key props
    /// </summary>
    public class DMRelationshipOnetoOneAndManytoOnePropKeyRule : IBusinessObjectRule
    {
        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private DMRelationship _dmRelationship;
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
            _dmRelationship = (DMRelationship) bo;

            // With no class, no relationship properties or no reverse, there is nothing to check,
            // so the rule passes.
            if (_dmRelationship.ClassDM == null) return true; 
            if (_dmRelationship.RelationshipProperties.Count == 0) return true;
            if (_dmRelationship.ReverseRelationship == null) return true;

            Cardinality? dmRelationshipCardinality = _dmRelationship.ReverseRelationship.Cardinality;
            // Only a Single reverse cardinality triggers the key check. A null cardinality, or any
            // other cardinality, passes.
            if ((dmRelationshipCardinality != Cardinality.Single) || (dmRelationshipCardinality == null))
                return true;
            // Passing needs either HasAllPkProps or HasAllAkProps to hold on its own.
            return _dmRelationship.HasAllPkProps() || _dmRelationship.HasAllAkProps();
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMRelationshipOnetoOneAndManytoOnePropKeyRule"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get { return String.Format("The Properties associated with both sides of the One to One/Many to One relationship '{0}-{1}' on Classes '{2}-{3}' must be a Primary Key or Alternate Key.", 
                _dmRelationship, _dmRelationship.ReverseRelationship, _dmRelationship.ClassDM, _dmRelationship.RelatedClass); }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Error; } }
    }
}
