/*
 * JSON shapes of the identity server's device authorization reply and its token error reply,
 * mapped from snake_case names by Newtonsoft attributes. AuthProvider uses DeviceCode,
 * VerificationUriComplete and Interval from the first, and Error from the second.
 */
using Newtonsoft.Json;
using System;

namespace RoseExporter.Auth
{
    public class DeviceAuthorizationResponse
    {
        [JsonProperty("device_code")]
        public string DeviceCode { get; set; }

        [JsonProperty("user_code")]
        public string UserCode { get; set; }

        [JsonProperty("verification_uri")]
        public string VerificationUri { get; set; }

        [JsonProperty("verification_uri_complete")]
        public string VerificationUriComplete { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        /// <summary>
        /// Seconds to wait between token polls; AuthProvider starts its delay here and adds 5 on
        /// each slow_down.
        /// </summary>
        [JsonProperty("interval")]
        public int Interval { get; set; }

        [JsonProperty("expiration_date_time")]
        public DateTime ExpirationDateTime { get; set; }
    }

    public class TokenErrorResponse
    {
        /// <summary>
        /// Compared with authorization_pending and slow_down to decide whether polling continues.
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }

    }
}
