/*
 * Stores help-page settings on an HttpConfiguration and reads them back to build the model of one
 * API. The two sample setters keep their data in config.Properties under fixed keys, and
 * GetHelpPageApiModel reads those keys to fill SampleRequests for the API's body parameters. The
 * setters must run before GetHelpPageApiModel for their samples to appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Description;
using Brivivel.OpenApi.Models;

namespace Brivivel.OpenApi.Extensions
{
    /// <summary>
    /// The help page's settings on the Web API configuration: the documentation provider, the
    /// sample objects for types and the samples for a type in a media type.
    /// </summary>
    public static class HelpPageConfigurationExtensions
    {
        /// <summary>
        /// GetHelpPageApiModel reads these keys back, so the setters and the reader must use the
        /// same strings.
        /// </summary>
        private const string SampleObjectsKey = "Brivivel.OpenApi.SampleObjects";
        private const string SamplesForTypesKey = "Brivivel.OpenApi.SamplesForTypes";

        public static void SetDocumentationProvider(this HttpConfiguration config, IDocumentationProvider documentationProvider)
        {
            config.Services.Replace(typeof(IDocumentationProvider), documentationProvider);
        }

        public static void SetSampleObjects(this HttpConfiguration config, IDictionary<Type, object> sampleObjects)
        {
            // This replaces the whole dictionary, so a second call discards the objects from the
            // first.
            config.Properties[SampleObjectsKey] = sampleObjects;
        }

        public static void SetSampleForType(this HttpConfiguration config, object sample, MediaTypeHeaderValue mediaType, Type type)
        {
            // GetOrAdd creates the list on the first call, and later calls append to it, so
            // repeated entries for one type and media type are all kept in order.
            var samples = (List<Tuple<Type, MediaTypeHeaderValue, object>>)config.Properties.GetOrAdd(SamplesForTypesKey, k => new List<Tuple<Type, MediaTypeHeaderValue, object>>());
            samples.Add(Tuple.Create(type, mediaType, sample));
        }

        /// <summary>
        /// The API whose friendly id (ApiDescriptionExtensions.GetFriendlyId) is apiDescriptionId,
        /// with the samples set for the types of its body parameters; null when there is none.
        /// </summary>
        public static HelpPageApiModel GetHelpPageApiModel(this HttpConfiguration config, string apiDescriptionId)
        {
            // The id is compared ignoring case, so "Get-Users" and "get-users" find the same API.
            var apiDescription = config.Services.GetApiExplorer().ApiDescriptions.FirstOrDefault(d => string.Equals(d.GetFriendlyId(), apiDescriptionId, StringComparison.OrdinalIgnoreCase));
            if (apiDescription == null)
            {
                return null;
            }
            var model = new HelpPageApiModel { ApiDescription = apiDescription };
            object value;
            // If a key was never set, an empty collection is used, and the model comes back with
            // no samples.
            var sampleObjects = config.Properties.TryGetValue(SampleObjectsKey, out value) ? (IDictionary<Type, object>)value : new Dictionary<Type, object>();
            var samplesForTypes = config.Properties.TryGetValue(SamplesForTypesKey, out value) ? (List<Tuple<Type, MediaTypeHeaderValue, object>>)value : new List<Tuple<Type, MediaTypeHeaderValue, object>>();
            // Only body parameters with a descriptor get samples, and the samples of every such
            // parameter go into one dictionary.
            foreach (var parameter in apiDescription.ParameterDescriptions.Where(p => p.Source == ApiParameterSource.FromBody && p.ParameterDescriptor != null))
            {
                Type type = parameter.ParameterDescriptor.ParameterType;
                foreach (var sample in samplesForTypes.Where(s => s.Item1 == type))
                {
                    // The value is assigned by key, so a later sample with an equal media type
                    // replaces an earlier one.
                    model.SampleRequests[sample.Item2] = sample.Item3;
                }
                if (sampleObjects.TryGetValue(type, out value))
                {
                    // This runs after the per-type samples, so a JSON sample object takes the
                    // place of an equal application/json entry set through SetSampleForType.
                    model.SampleRequests[new MediaTypeHeaderValue("application/json")] = Newtonsoft.Json.JsonConvert.SerializeObject(value);
                }
            }
            return model;
        }
    }
}
