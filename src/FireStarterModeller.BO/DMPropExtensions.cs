/*
 * Returns the "maxLength" parameter of a property's default rule, or null when the property has no
 * default rule.
 */
namespace FireStarterModeller.BO
{
    public static class DMPropExtensions
    {
        public static DMPropRuleParameter GetMaxLengthParam(this DMProperty property)
        {
            if (property.DefaultPropRule == null) return null;
            return property.DefaultPropRule.PropRuleParameters.Find(parameter => parameter.KeyName == "maxLength");
        }
    }
}
