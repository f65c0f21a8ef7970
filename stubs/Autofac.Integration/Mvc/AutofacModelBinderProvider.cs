// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Autofac.Features.Metadata;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// Gives MVC the registered model binder whose <see cref="ModelBinderTypeAttribute"/> names
    /// the model type, or none.
    /// </summary>
    public class AutofacModelBinderProvider : IModelBinderProvider
    {
        /// <summary>
        /// The metadata key under which a binder's model types are kept.
        /// </summary>
        internal const string MetadataKey = "SupportedModelTypes";

        public IModelBinder GetBinder(Type modelType)
        {
            var binders = DependencyResolver.Current.GetService<IEnumerable<Meta<Lazy<IModelBinder>>>>();
            if (binders == null)
            {
                return null;
            }

            var binder = binders.FirstOrDefault(b => b.Metadata.ContainsKey(MetadataKey)
                && ((IEnumerable<Type>)b.Metadata[MetadataKey]).Contains(modelType));
            return binder == null ? null : binder.Value.Value;
        }
    }
}
