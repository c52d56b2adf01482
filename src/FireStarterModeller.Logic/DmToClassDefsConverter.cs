/*
 * Turns modeller objects into Habanero definitions by writing them to XML with
 * DMToClassDefsXmlConverter and parsing that XML with a Habanero XML loader given a DtdLoader. A
 * solution becomes a ClassDefCol, one DMClass an IClassDef, and a UIView an IUIDef. Each call
 * builds new converter and loader objects, so calls share no state.
 */
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;

namespace FireStarterModeller.Logic
{
    public class DmToClassDefsConverter
    {
        public ClassDefCol Convert(DMSolution solution)
        {
            DMToClassDefsXmlConverter conv = new DMToClassDefsXmlConverter();
            string xmlString = conv.ConvertToXml(solution);
            XmlClassDefsLoader loader = new XmlClassDefsLoader(xmlString, new DtdLoader());
            ClassDefCol classDefs = loader.LoadClassDefs();
            return classDefs;
        }

        public IClassDef Convert(DMClass dmClass)
        {
            DMToClassDefsXmlConverter conv = new DMToClassDefsXmlConverter();
            string xmlString = conv.ConvertToXml(dmClass);
            var loader = new XmlClassLoader(new DtdLoader(), new DefClassFactory());
            return loader.LoadClass(xmlString);
        }

        public IUIDef Convert(UIView view)
        {
            DMToClassDefsXmlConverter conv = new DMToClassDefsXmlConverter();
            string xmlString = conv.ConvertToXml(view);
            var loader = new XmlUILoader(new DtdLoader(), new DefClassFactory());
            return loader.LoadUIDef(xmlString);
        }
    }
}
