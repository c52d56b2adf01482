using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks to ensure that SubClass must not have same Property Name as it's SuperClass
    /// </summary>
    public class DMClassSubClassPropertyNameNotSameAsSuperClassPropertyName : IBusinessObjectRule
    {
        /// <summary>
        /// Both fields are set by IsValid(bo) and read by Message, so Message describes the most
        /// recent check on this instance.
        /// </summary>
        private DMClass _subClass;
        private DMProperty _foundProp;
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid()
        {
            // The parameterless overload always throws, so callers must pass the class to check.
            throw new HabaneroApplicationException("The IsValid is no longer Valid you should use the IsValid(bo) method");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid(IBusinessObject bo)
        {
            _subClass = (DMClass)bo;
            return !HasSamePropAsSuperClass();
        }

        /// <summary>
        /// Walks up the chain from the direct superclass and stops at the first ancestor with a
        /// clash. For example, with C : B : A, if only A has "Name" and C owns "Name", the match is
        /// found on the second pass.
        /// </summary>
        private bool HasSamePropAsSuperClass()
        {
            DMClass subClass = SubClass;
            // A class with no superclass cannot clash, so it passes.
            if (!subClass.HasSuperClass) return false;
            DMClass superClass = SubClass.SuperClass;
            _foundProp = GetMatchingProperty(subClass, superClass);
            while(_foundProp == null && superClass.HasSuperClass)
            {
                superClass = superClass.SuperClass;
                _foundProp = GetMatchingProperty(subClass, superClass);
            }
            return _foundProp != null;
        }

        /// <summary>
        /// Returns the first superclass property whose name the subclass also owns, or null when
        /// there is none.
        /// </summary>
        private static DMProperty GetMatchingProperty(DMClass subClass, DMClass superClass)
        {
            return superClass.Properties.FirstOrDefault(property => subClass.OwnsProperty(property.PropertyName));
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name
        {
            get { return "SubClassPropertyNameNotSameAsSuperClassPropertyName"; }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get { return "The SubClass '" + SubClass + "' must not have same Property Name '" + _foundProp.PropertyName + "' as it's SuperClass '" + SubClass.SuperClass + "'"; }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel
        {
            get { return ErrorLevel.Error; }
        }

        /// <summary>
        /// Gets the Class that is the SubClass to check
        /// </summary>
        public DMClass SubClass
        {
            get { return _subClass; }
        }
    }
}
