/*
 * Extension that resolves AdvertisingService from the DI container on each call and returns the
 * positions linked to the advertising's Id.
 */
using System.Collections.Generic;
using Brivivel.Environment;

namespace Brivivel.Core.Components.Advertisements
{
    public static class AdvertisingExtensions
    {
        public static IEnumerable<AdvertisingPosition> AdvertisingsPositions(this Advertising advertising)
        {
            AdvertisingService advertisingService = DIContainer.Resolve<AdvertisingService>();
            return advertisingService.GetPositionsByAdvertisingId(advertising.Id);
        }
    }
}
