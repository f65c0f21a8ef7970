// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System;
using System.Collections.Generic;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// Names the model types that a model binder registered by RegisterModelBinders binds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModelBinderTypeAttribute : Attribute
    {
        public ModelBinderTypeAttribute(params Type[] targetTypes)
        {
            TargetTypes = targetTypes;
        }

        public IEnumerable<Type> TargetTypes { get; private set; }
    }
}
