using Newtonsoft.Json;
using System;

namespace RoseExporter.Auth
{
    /// <summary>
    /// Maps the token endpoint's snake_case JSON; ExpiresIn is given in seconds.
    /// </summary>
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        /// <summary>
        /// This property is not part of the server's reply; AuthProvider sets it from ExpiresIn.
        /// </summary>
        [JsonProperty("expiration_date_time")]
        public DateTime ExpirationDateTime { get; set; }
    }
}
