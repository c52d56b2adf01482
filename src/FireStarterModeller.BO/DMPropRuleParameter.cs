/*
 * A business object holding one named parameter (KeyName and Value) of a property rule, which
 * checks its Value against the rule's property type and against its partner parameter on the same
 * rule. The check runs twice: the Value prop's Updated handler throws a UserException when it
 * fails, and AreCustomRulesValid adds the same message to the object's validity errors.
 * ValidatePropValue picks the branch. For a DateTime property, min and max must parse as dates
 * with min not after max. Otherwise minLength and maxLength must be non-negative integers, and min
 * and max must be decimals, each no further than its partner. A message of "" means the value is
 * valid.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using System.Xml.Schema;
using System.Xml.Serialization;
using Habanero.BO.ClassDefinition;
using Habanero.Util;

namespace FireStarterModeller.BO
{
///<summary>
/// A business object representing a rule parameter for a <see cref="DMPropRule"/>.  As per any custom rule, only two parameters are passed in namely the current <see cref="DMProperty"/> being checked and 
/// an array of parameters of this type.  Each <see cref="DMPropRuleParameter"/> represents one parameter.
///</summary>
[Serializable]
    public class DMPropRuleParameter : BusinessObject, IModelElement, IMergableBo
{
    public DMPropRuleParameter() : this((ClassDef)null) {}
    protected internal DMPropRuleParameter(ClassDef def) : base(def)
    {
        // Every change to Value is validated at once, so a failing value surfaces as a
        // UserException to whoever set it.
        Props["Value"].Updated += PropertyValue_UpdatedHandler;
    }

    protected DMPropRuleParameter(SerializationInfo info, StreamingContext context)
            : base(info, context)
    {
        // The deserialization path skips the other constructor, so the handler has to be attached
        // again here.
        Props["Value"].Updated += PropertyValue_UpdatedHandler;
    }
    private void PropertyValue_UpdatedHandler(object sender, BOPropEventArgs e)
    {
        string message;
        ValidatePropValue(e.Prop, out message);
        if (!string.IsNullOrEmpty(message))
            throw new UserException(message);
    }

    /// <summary>
    /// Returns "" without checking when the parameter has no rule, the rule has no property, or
    /// Value is null or empty. That is why later helpers can use PropRule without a null check.
    /// </summary>
    private void ValidatePropValue(IBOProp prop, out string message)
    {
        message = "";
        var rule = PropRule;
        if (rule == null) return;
        if (rule.DMProperty == null) return;

        if (string.IsNullOrEmpty(Value)) return;
        DMProperty prtFirst = rule.DMProperty;
        // The DateTime branch wins over the key names, so on a DateTime property a minLength or
        // maxLength parameter is never checked.
        if (prtFirst.PropertyType != null && prtFirst.PropertyTypeString == DMPropertyType.PROP_TYPE_DATETIME)
        {
            ValidatePropRuleParametersForDateTime(out message);
        }
        else if (KeyName == "minLength" || KeyName == "maxLength")
        {
            ValidatePropRuleParametersForString(prop, out message);
        } else if (KeyName == "min" || KeyName == "max")
        {
            ValidatePropRuleParametersForNumber(prop, out message);
        }
    }

    private void ValidatePropRuleParametersForNumber(IBOProp prop, out string message)
    {
        message = "";
        decimal intDecimal;
        if (!Decimal.TryParse(Convert.ToString(Value), out intDecimal))
        {
            message = string.Format("The value '{0}' is not valid for '{1}'. The value must be numeric.", prop.Value,
                                    KeyName);
            return;
        }
        // Both keys are compared as decimals, so "min" = "2.5" against "max" = "2" fails because
        // 2.5 > 2.
        if (KeyName == "min") ValidateMinParameter("min", "max", out message);
        if (KeyName == "max") ValidateMaxParameter("max", "min", out message);
    }

    private void ValidatePropRuleParametersForDateTime(out string message)
    {
        message = "";
        // Keys other than min and max pass unchecked on a DateTime property.
        if (KeyName == "min" || KeyName == "max")
        {
            DateTime? dateValue;
            bool isValid = DateTimeUtilities.TryParseDate(Value, out dateValue);
            if (!isValid)
            {
                message = string.Format("The value '{0}' is not valid for '{1}'. The value must be a DateTime.", Value,
                                        KeyName);
                return;
            }
            if (KeyName == "min") ValidateMinDateParameter(out message);
            if (KeyName == "max") ValidateMaxDateParameter(out message);
        }
    }

    private void ValidatePropRuleParametersForString(IBOProp prop, out string message)
    {
        message = "";
        Int32 intValue;
        // "5" passes, "2.5" and "abc" fail here, and "-1" parses but is stopped by the next check.
        // Zero is accepted.
        if (!Int32.TryParse(Convert.ToString(Value), out intValue))
        {
            message = string.Format("The value '{0}' is not valid for '{1}'. The value must be an integer.", prop.Value,
                                    KeyName);
            return;
        }
        if (intValue < 0)
        {
            message = string.Format("The value '{0}' is not valid for '{1}'. The value must be greater than zero.",
                                    prop.Value, KeyName);
            return;
        }
        if (KeyName == "minLength") ValidateMinParameter("minLength", "maxLength", out message);
        if (KeyName == "maxLength") ValidateMaxParameter("maxLength", "minLength", out message);
    }

    /// <summary>
    /// Scans the sibling parameters of the same rule for the partner key. With minLength = "10" and
    /// maxLength = "5", 10 &gt; 5 gives the "cannot be greater" message. Equal values pass.
    /// </summary>
    private void ValidateMinParameter(string key, string compareKey, out string message)
    {
        message = "";
        if (KeyName != key) return;
        foreach (DMPropRuleParameter paramLength in PropRule.PropRuleParameters)
        {
            if (paramLength.KeyName != compareKey) continue;
            // A null partner ends the scan with no message. An empty-string partner is not null,
            // so it falls through to parsing and gets the numeric message.
            if (paramLength.Value == null) return;
            decimal out_int;
            if (!Decimal.TryParse(Convert.ToString(paramLength.Value), out out_int))
            {
                message = string.Format("The value '{0}' is not valid for '{1}'. The value must be numeric.", paramLength.Value, paramLength.KeyName);
                return;
            }
            if (Convert.ToDecimal(Value) > Convert.ToDecimal(paramLength.Value))
            {
                message = "The value '" + Value + "' is not valid for '" + KeyName + "'. The value cannot be greater than the '" + paramLength.KeyName + "'";
                return;    
            }
        }
    }

    /// <summary>
    /// Mirror of ValidateMinParameter with the comparison reversed. With maxLength = "5" and
    /// minLength = "10", 10 &gt; 5 gives the "cannot be less" message.
    /// </summary>
    private void ValidateMaxParameter(string key, string compareKey, out string message)
    {
        message = "";
        if (KeyName != key) return;
        foreach (DMPropRuleParameter paramLength in PropRule.PropRuleParameters)
        {
            if (paramLength.KeyName != compareKey) continue;
            if (paramLength.Value == null) return;
            decimal outTempString;
            if (!Decimal.TryParse(Convert.ToString(paramLength.Value), out outTempString))
            {
                message = string.Format("The value '{0}' is not valid for '{1}'. The value must be numeric.", paramLength.Value, paramLength.KeyName);
                return;
            }
            if (Convert.ToDecimal(paramLength.Value) > Convert.ToDecimal(Value))
            {
                message = "The value '" + Value + "' is not valid for '" + KeyName + "'. The value cannot be less than the '" + paramLength.KeyName + "'";
                return; 
            }
        }
    }

    /// <summary>
    /// Each matching "min" sibling overwrites message, so the result of the last one checked is
    /// kept.
    /// </summary>
    private void ValidateMaxDateParameter(out string message)
    {
        message = "";
        if (KeyName != "max") return;
        foreach (DMPropRuleParameter propRuleParameter in PropRule.PropRuleParameters)
        {
            if (propRuleParameter.KeyName != "min") continue;
            if (propRuleParameter.Value == null) return;
            // Arguments are reordered so the sibling min comes first and this max second, matching
            // the min-then-max order of ValidMinValueLTMaxValue.
            message = ValidMinValueLTMaxValue(propRuleParameter.Value, Value, propRuleParameter.KeyName, KeyName);
        }  
    }

    private void ValidateMinDateParameter(out string message)
    {
        message = "";
        if (KeyName != "min") return;
        foreach (DMPropRuleParameter propRuleParameter in PropRule.PropRuleParameters)
        {
            if (propRuleParameter.KeyName != "max") continue;
            if (propRuleParameter.Value == null) return;
            message = ValidMinValueLTMaxValue(Value, propRuleParameter.Value, KeyName, propRuleParameter.KeyName);
        }
    }

    /// <summary>
    /// Unlike the numeric path, a partner that does not parse as a date is ignored and yields ""
    /// rather than an error.
    /// </summary>
    private string ValidMinValueLTMaxValue(string minDateString, string maxDateString, string minKeyName, string maxKeyName)
    {
        DateTime? dateToParse;
        bool isMaxDateValid = DateTimeUtilities.TryParseDate(maxDateString, out dateToParse);

        DateTime? dateTimeTemp;
        bool isMinDateValid = DateTimeUtilities.TryParseDate(minDateString, out dateTimeTemp);

        if (!isMaxDateValid || !isMinDateValid) return "";

        // The lifted comparison of nullable DateTimes is false when either side is null, and equal
        // dates pass too.
        if (dateTimeTemp > dateToParse)
        {
            return "The min value '" + minDateString + "' is not valid for '" + minKeyName +
                   "'. The value cannot be greater than the '" + maxKeyName + "'";
        }
        return "";
    }

    public override string ToString()
    {
        // Display falls back from KeyName to the ID, then to a fixed placeholder.
        if (string.IsNullOrEmpty(KeyName))
        {
            if (this.PropRuleParameterID.HasValue)
            {
                return Convert.ToString(PropRuleParameterID);
            }
            return "-unnamed PropRule-";
        }
        return KeyName;
    }

    protected override bool AreCustomRulesValid(out string customRuleErrors)
    {
        // This re-check also covers values set while the parameter had no rule or property, which
        // the Updated handler let through, and partners that changed after this value was set.
        var isValid = base.AreCustomRulesValid(out customRuleErrors);
        string message;
        ValidatePropValue(base.Props["Value"], out message);
        if (!string.IsNullOrEmpty(message))
        {
            isValid = false;
            // The message is appended directly after any base errors, with no separator.
            customRuleErrors += message;
            
        }
        return isValid;
    }


    IModelElement IModelElement.Parent
    {
        // The owning rule is the model parent, and the setter throws so the link is changed only
        // through PropRule.
        get { return this.PropRule; }
        set { throw new HabaneroDeveloperException("Set the parent of the Property rule parameter by setting the related Property rule object", "");}
    }


    public ChangeType PendingChangeType { get; set;}
    /// <summary>
    /// Approval always reads true and assignments are ignored.
    /// </summary>
    bool IMergableBo.PendingChangeApproved { get { return true; } set { } }

/// <summary>
/// A unique Identifier to represent a <see cref="DMPropRuleParameter"/>. See <see cref="Guid"/> for more information.
/// </summary>
public virtual System.Nullable<System.Guid> PropRuleParameterID
{
    // Each accessor reads or writes a named value in the business object's property set, so these
    // strings must match the property names of the class definition.
    get { return (System.Nullable<System.Guid>)this.GetPropertyValue("PropRuleParameterID"); }
    set { this.SetPropertyValue("PropRuleParameterID", value); }
}

///<summary>
/// A unique Identifier to represent a <see cref="DMRule"/>. See <see cref="Guid"/> for more information.
///</summary>
public virtual System.Nullable<System.Guid> RuleID
{
    get { return (System.Nullable<System.Guid>)this.GetPropertyValue("RuleID"); }
    set { this.SetPropertyValue("RuleID", value); }
}

///<summary>
/// The name to give the <see cref="DMPropRuleParameter"/>
///</summary>
public virtual string KeyName
{
    get { return (string)this.GetPropertyValue("KeyName"); }
    set { this.SetPropertyValue("KeyName", value); }
}

///<summary>
/// The value or actual parameter to pass in to the property rule method when checked after being created
///</summary>
public virtual string Value
{
    get { return (string)this.GetPropertyValue("Value"); }
    set { this.SetPropertyValue("Value", value); }
}

///<summary>
/// A unique Identifier to represent a <see cref="DMPropRule"/>. See <see cref="Guid"/> for more information.
///</summary>
public virtual System.Nullable<System.Guid> PropRuleID
{
    get { return (System.Nullable<System.Guid>)this.GetPropertyValue("PropRuleID"); }
    set { this.SetPropertyValue("PropRuleID", value); }
}

///<summary>
/// Whether this object was auto-generated on the super class
///</summary>
public virtual System.Nullable<bool> Generated
{
    get { return (System.Nullable<bool>)this.GetPropertyValue("Generated"); }
    set { this.SetPropertyValue("Generated", value); }
}

/// <summary>
/// Represents the order in which each parameter should be passed into the rule
/// </summary>
public virtual System.Nullable<int> OrdinalPosition
{
    get { return (System.Nullable<int>)this.GetPropertyValue("OrdinalPosition"); }
    set { this.SetPropertyValue("OrdinalPosition", value); }
}

///<summary>
/// A one-to-many relationship accessor property used for navigating among related objects
///</summary>
public virtual DMPropRule PropRule
{
    // Validation walks this rule's PropRuleParameters to find partner keys. While it is null,
    // ValidatePropValue skips all checks.
    get { return this.Relationships.GetRelatedObject<DMPropRule>("PropRule"); }
    set { this.Relationships.SetRelatedObject("PropRule", value); }
}



}
}
