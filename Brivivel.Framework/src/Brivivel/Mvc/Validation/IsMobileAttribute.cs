using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Web.Mvc;

namespace Brivivel.Mvc.Validation
{
    /// <summary>
    /// Validates a mobile phone number: 11 digits starting with 1 and a second digit 3 to 9. An
    /// empty value passes (Required says whether one is needed). Checked in the browser as well.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class IsMobileAttribute : ValidationAttribute, IClientValidatable
    {
        private const string Pattern = @"^1[3-9]\d{9}$";

        public override bool IsValid(object value)
        {
            string text = Convert.ToString(value);
            return string.IsNullOrEmpty(text) || Regex.IsMatch(text.Trim(), Pattern);
        }

        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            yield return new ModelClientValidationRegexRule(FormatErrorMessage(metadata.GetDisplayName()), Pattern);
        }
    }
}
