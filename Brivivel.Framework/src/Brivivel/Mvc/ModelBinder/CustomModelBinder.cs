/*
 * Extends MVC's default binding for array and list parameters of simple element types. BindModel
 * reads the raw value posted under the parameter's name. When that value is one string that holds
 * a comma or only whitespace, GetElementType and ToList build the array or List directly. Every
 * other case goes to the base binder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace Brivivel.Mvc.ModelBinder
{
    /// <summary>
    /// The site's default model binder: MVC's own, which also takes a list of simple values
    /// (long[], IEnumerable&lt;long&gt;, List&lt;string&gt;, ...) from one comma-separated value,
    /// as the selectors post them ("1,2,3"); an empty value ("") binds as no values.
    /// </summary>
    public class CustomModelBinder : DefaultModelBinder
    {
        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            Type elementType = GetElementType(bindingContext.ModelType);
            if (elementType != null)
            {
                ValueProviderResult result = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);
                // Form and query values usually arrive as a string array; a single element becomes
                // the text, while several posted fields leave text null and go to the base binder.
                string[] raw = result == null ? null : result.RawValue as string[];
                string text = raw != null && raw.Length == 1 ? raw[0] : result == null ? null : result.RawValue as string;
                // A single value without a comma, such as "5", is left to the base binder.
                if (text != null && (text.Contains(",") || text.Trim().Length == 0))
                {
                    return ToList(text, elementType, bindingContext.ModelType);
                }
            }

            return base.BindModel(controllerContext, bindingContext);
        }

        /// <summary>
        /// The element type of an array or a generic list interface of simple values, else null.
        /// </summary>
        private static Type GetElementType(Type modelType)
        {
            Type elementType = null;
            if (modelType.IsArray)
            {
                elementType = modelType.GetElementType();
            }
            else if (modelType.IsGenericType)
            {
                Type definition = modelType.GetGenericTypeDefinition();
                if (definition == typeof(IEnumerable<>) || definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>))
                {
                    elementType = modelType.GetGenericArguments()[0];
                }
            }

            if (elementType == null)
            {
                return null;
            }

            // Element types that cannot be converted from a string return null, so those models
            // take the base binder's usual path.
            return TypeDescriptor.GetConverter(elementType).CanConvertFrom(typeof(string)) ? elementType : null;
        }

        private static object ToList(string text, Type elementType, Type modelType)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(elementType);
            // Example: "1, 2,,3" for long[] splits into "1", "2" and "3" and gives {1, 2, 3}; a
            // blank value gives no parts and so an empty array or list; a part the converter
            // cannot read throws out of BindModel.
            string[] parts = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
            Array array = Array.CreateInstance(elementType, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(converter.ConvertFromInvariantString(parts[i]), i);
            }

            if (modelType.IsArray)
            {
                return array;
            }

            // A List<T> built from the filled array fits every accepted shape: IEnumerable<T>,
            // IList<T>, ICollection<T> and List<T> itself.
            return Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType), array);
        }
    }
}
