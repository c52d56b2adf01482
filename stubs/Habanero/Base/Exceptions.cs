// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Runtime.Serialization;

namespace Habanero.Base.Exceptions
{
    /// <summary>An error of the application.</summary>
    [Serializable]
    public class HabaneroApplicationException : Exception
    {
        public HabaneroApplicationException() { }
        public HabaneroApplicationException(string message) : base(message) { }
        public HabaneroApplicationException(string message, Exception inner) : base(message, inner) { }
        protected HabaneroApplicationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>An error made by a developer, with a message for the user and one for the developer.</summary>
    [Serializable]
    public class HabaneroDeveloperException : HabaneroApplicationException
    {
        public HabaneroDeveloperException(string message) : this(message, message) { }

        public HabaneroDeveloperException(string message, string developerMessage) : base(message)
        {
            DeveloperMessage = developerMessage;
        }

        public HabaneroDeveloperException(string message, string developerMessage, Exception inner) : base(message, inner)
        {
            DeveloperMessage = developerMessage;
        }

        public string DeveloperMessage { get; private set; }
    }

    /// <summary>An error that the user made and can mend.</summary>
    [Serializable]
    public class UserException : HabaneroApplicationException
    {
        public UserException(string message) : base(message) { }
        public UserException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>A business object broke an error-level rule and can't be saved.</summary>
    [Serializable]
    public class BusObjectInAnInvalidStateException : UserException
    {
        public BusObjectInAnInvalidStateException(string message) : base(message) { }
    }

    /// <summary>A business object can't be deleted.</summary>
    [Serializable]
    public class BusObjDeleteException : UserException
    {
        public BusObjDeleteException(IBusinessObject bo, string message) : base(message) { BusinessObject = bo; }
        public IBusinessObject BusinessObject { get; private set; }
    }

    /// <summary>A business object can't be edited.</summary>
    [Serializable]
    public class BusObjEditableException : UserException
    {
        public BusObjEditableException(IBusinessObject bo, string message) : base(message) { BusinessObject = bo; }
        public IBusinessObject BusinessObject { get; private set; }
    }

    /// <summary>Another object with the same key values exists.</summary>
    [Serializable]
    public class BusObjDuplicateConcurrencyControlException : UserException
    {
        public BusObjDuplicateConcurrencyControlException(string message) : base(message) { }
    }

    /// <summary>The object asked for is not in the data store (deleted, or never saved).</summary>
    [Serializable]
    public class BusObjDeleteConcurrencyControlException : UserException
    {
        public BusObjDeleteConcurrencyControlException(string message) : base(message) { }
    }

    /// <summary>A property was written against its read-write rule.</summary>
    [Serializable]
    public class BOPropWriteException : UserException
    {
        public BOPropWriteException(string message) : base(message) { }
    }

    /// <summary>A property name that the class def does not hold.</summary>
    [Serializable]
    public class InvalidPropertyNameException : HabaneroDeveloperException
    {
        public InvalidPropertyNameException(string message) : base(message, message) { }
    }

    /// <summary>A relationship name that the class def does not hold.</summary>
    [Serializable]
    public class RelationshipNotFoundException : HabaneroDeveloperException
    {
        public RelationshipNotFoundException(string message) : base(message, message) { }
    }

    /// <summary>Class-def XML that breaks the format.</summary>
    [Serializable]
    public class InvalidXmlDefinitionException : HabaneroDeveloperException
    {
        public InvalidXmlDefinitionException(string message) : base(message, message) { }
        public InvalidXmlDefinitionException(string message, Exception inner) : base(message, message, inner) { }
    }

    /// <summary>A type name that no loaded assembly holds.</summary>
    [Serializable]
    public class UnknownTypeNameException : HabaneroDeveloperException
    {
        public UnknownTypeNameException(string message) : base(message, message) { }
    }

    /// <summary>A bad argument.</summary>
    [Serializable]
    public class HabaneroArgumentException : HabaneroDeveloperException
    {
        public HabaneroArgumentException(string parameterName, string message)
            : base(message, "The argument '" + parameterName + "' is not valid: " + message) { }
    }
}

namespace Habanero.Base.Exceptions
{
    /// <summary>Helpers for exceptions.</summary>
    public static class ExceptionUtilities
    {
        /// <summary>The messages of an exception and its inner exceptions, one a line, indented by the given number of spaces
        /// per level, with the stack traces if asked for.</summary>
        public static string GetExceptionString(Exception ex, int indent, bool includeStackTrace)
        {
            var text = new System.Text.StringBuilder();
            for (int level = 0; ex != null; level++, ex = ex.InnerException)
            {
                if (level > 0) text.AppendLine();
                text.Append(new string(' ', indent * level)).Append(ex.GetType().Name).Append(": ").Append(ex.Message);
                if (includeStackTrace && ex.StackTrace != null) text.AppendLine().Append(ex.StackTrace);
            }
            return text.ToString();
        }
    }
}
