// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Habanero.Base.Exceptions;

namespace Habanero.BO.Loaders
{
    /// <summary>The result of checking class-def XML: whether it is valid, and what is wrong with it if not.</summary>
    public class XmlValidationResult
    {
        public XmlValidationResult(IList<string> messages) { Messages = messages; }
        public bool IsValid { get { return Messages.Count == 0; } }
        public IList<string> Messages { get; private set; }
    }

    /// <summary>Checks class-def XML (any of its elements, e.g. &lt;ui&gt;) against the format's rules.</summary>
    public class ClassDefsXmlValidator
    {
        public XmlValidationResult ValidateClassDefsXml(string xml)
        {
            var messages = new List<string>();
            try
            {
                new DtdLoader().Validate(XElement.Parse(xml));
            }
            catch (XmlException ex)
            {
                messages.Add(ex.Message);
            }
            catch (InvalidXmlDefinitionException ex)
            {
                messages.Add(ex.Message);
            }
            return new XmlValidationResult(messages);
        }
    }
}
