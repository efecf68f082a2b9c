/*
 * Errors that AdsKit hands to its observer: one when another ad is still showing, one when the
 * placement isn't ready.
 */
using TalroRex.Monetization;
using System;

namespace TalroRex.Monetization {
    public class AdsKitAlreadyRunningException : Exception {
        public AdsKitAlreadyRunningException() : base("AdsKit is already running") { }
    }

    public class AdsKitNotReadyException : Exception {
        public AdsKitNotReadyException(string placementId) : base("Ads with ID '" + placementId + "' not ready") { }
    }
}
