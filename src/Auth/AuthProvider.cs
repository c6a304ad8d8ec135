/*
 * Signs the user in with the OAuth 2.0 device authorization flow against the identity endpoint
 * from Settings, then hands out the access token or a user id read from it. GetTokenAsync drives
 * the work: it first requests a device code, which opens the verification page in a browser, and
 * then polls the token endpoint until the user approves. Once the cached token has expired, it
 * trades the refresh token for a new one. The device reply and the token sit in static fields
 * shared by every instance, along with one static HttpClient, and a failed request clears them so
 * the next call starts over. Failures are logged through LoggerService and rethrown.
 */
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using RoseExporter.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.IdentityModel.Tokens.Jwt;


namespace RoseExporter.Auth
{
    public class AuthProvider
    {
        private const string ClientId = "client_id";
        private const string GrantType = "grant_type";
        private const string DeviceCode = "device_code";
        private const string RefreshToken = "refresh_token";
        private const string AuthorizationPending = "authorization_pending";
        private const string SlowDown = "slow_down";
        private const string DeviceAuthorization = "/connect/deviceauthorization";
        private const string ConnectToken = "/connect/token";
        private const string GrantTypeDeviceCode = "urn:ietf:params:oauth:grant-type:device_code";

        /// <summary>
        /// One client is reused by every instance and every request.
        /// </summary>
        private static HttpClient HttpClient = new HttpClient();
        /// <summary>
        /// Null means no device code yet, or the last one was dropped after a failure.
        /// </summary>
        private static DeviceAuthorizationResponse DeviceAuthorizationResponse;
        /// <summary>
        /// Null until the first sign-in succeeds; also reset to null when a refresh fails.
        /// </summary>
        private static TokenResponse TokenResponse;

        /// <summary>
        /// Can start a sign-in or a refresh through GetTokenAsync. Returns the value of the claim
        /// named by Settings.UserIdTokenParam, null when the token lacks that claim, and an empty
        /// string when the access token is not a well-formed JWT.
        /// </summary>
        public async Task<string> GetUserIdAsync()
        {
            TokenResponse authResponse = await this.GetTokenAsync();

            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();

            // Only the token's format is checked here; ReadJwtToken decodes the claims without
            // validating the signature.
            if (handler.CanReadToken(authResponse.AccessToken))
            {
                var token = handler.ReadJwtToken(authResponse.AccessToken);
                var uniqueIdClaim = token.Claims.FirstOrDefault(c => c.Type == Settings.UserIdTokenParam);

                return uniqueIdClaim?.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same caching and sign-in behaviour as GetTokenAsync, but returns just the bearer string.
        /// </summary>
        public async Task<string> GetAccessTokenAsync()
        {
            TokenResponse authResponse = await this.GetTokenAsync();

            return authResponse.AccessToken;
        }

        /// <summary>
        /// Device authorization runs again only after a sign-in or a refresh has failed, and the
        /// token is cached in static fields, so every AuthProvider instance shares one sign-in and
        /// one token.
        /// </summary>
        public async Task<TokenResponse> GetTokenAsync()
        {
            if (DeviceAuthorizationResponse == null)
                DeviceAuthorizationResponse = await this.RequestDeviceAuthorizationAsync(HttpClient);

            if (TokenResponse == null)
            {
                TokenResponse = await this.RequestAccessTokenAsync(HttpClient, DeviceAuthorizationResponse);
            }
            else if (TokenResponse.ExpirationDateTime <= DateTime.Now)
            {
                // ExpirationDateTime was set from DateTime.Now plus expires_in when the token
                // arrived, so a 3600-second token is refreshed on the first call made an hour or
                // more after it was received.
                TokenResponse = await this.RefreshAccessTokenAsync(HttpClient, DeviceAuthorizationResponse);
            }

            return TokenResponse;
        }

        /// <summary>
        /// Reads the refresh token from the static TokenResponse, not from a parameter;
        /// authResponse only supplies the starting poll interval. Success returns a new token; any
        /// error other than the two retryable codes ends in a logged InvalidOperationException.
        /// </summary>
        private async Task<TokenResponse> RefreshAccessTokenAsync(HttpClient client, DeviceAuthorizationResponse authResponse)
        {
            try
            {

                var endpoint = new Uri(Settings.GetIdentityEndpoint());
                var tokenEndpointUri = new Uri(endpoint, ConnectToken);
                // Delay in seconds. With an interval of 5, a pending reply waits 5 seconds, and
                // two slow_down replies make the waits 10 and then 15.
                var pollingDelay = authResponse.Interval;
                TokenErrorResponse errorData;
                while (true)
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, tokenEndpointUri)
                    {
                        Content = new FormUrlEncodedContent(new Dictionary<string, string>
                        {
                            { ClientId, Settings.GetRoseClientId() },
                            { GrantType, RefreshToken },
                            { RefreshToken, TokenResponse.RefreshToken }
                        })
                    };

                    var response = await client.SendAsync(request);
                    string content = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(content);
                        // Expiry is worked out locally: expires_in of 3600 gives now plus one
                        // hour.
                        tokenResponse.ExpirationDateTime = DateTime.Now.AddSeconds(tokenResponse.ExpiresIn);
                        return tokenResponse;
                    }

                    errorData = JsonConvert.DeserializeObject<TokenErrorResponse>(content);
                    var error = errorData.Error;
                    // Any other error code, including a missing one, leaves the loop and fails.
                    if (error != AuthorizationPending && error != SlowDown) break;

                    // slow_down asks for 5 more seconds between polls from then on.
                    if (error == SlowDown) pollingDelay += 5;
                    await Task.Delay(TimeSpan.FromSeconds(pollingDelay));
                }
                LoggerService.LogError($"Token request failed with error: {errorData.Error}.", "", true);
                throw new InvalidOperationException($"Token request failed with error: {errorData.Error}.");
            }
            catch (Exception)
            {
                // An expired or revoked refresh token is dropped, so the next call signs in anew.
                DeviceAuthorizationResponse = null;
                // Both caches are cleared, so GetTokenAsync goes back to requesting a device code.
                TokenResponse = null;
                throw;
            }
        }

        /// <summary>
        /// Polls the device_code grant while the user completes the browser page. It returns the
        /// first successful token, waits on authorization_pending, and backs off further on
        /// slow_down.
        /// </summary>
        private async Task<TokenResponse> RequestAccessTokenAsync(HttpClient client, DeviceAuthorizationResponse authResponse)
        {
            try
            {
                var endpoint = new Uri(Settings.GetIdentityEndpoint());
                var tokenEndpointUri = new Uri(endpoint, ConnectToken);
                // Uses the same seconds-based delay rule as the refresh loop.
                var pollingDelay = authResponse.Interval;
                TokenErrorResponse errorData;
                while (true)
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, tokenEndpointUri)
                    {
                        Content = new FormUrlEncodedContent(new Dictionary<string, string>
                                {
                                    { GrantType, GrantTypeDeviceCode },
                                    { DeviceCode, authResponse.DeviceCode },
                                    { ClientId, Settings.GetRoseClientId() },
                                })
                    };

                    var response = await client.SendAsync(request);
                    string content = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(content);
                        // ExpirationDateTime is what GetTokenAsync later compares with
                        // DateTime.Now.
                        tokenResponse.ExpirationDateTime = DateTime.Now.AddSeconds(tokenResponse.ExpiresIn);

                        return tokenResponse;
                    }

                    errorData = JsonConvert.DeserializeObject<TokenErrorResponse>(content);
                    var error = errorData.Error;
                    // access_denied, expired_token or any unknown code stops polling here.
                    if (error != AuthorizationPending && error != SlowDown) break;

                    if (error == SlowDown) pollingDelay += 5;
                    await Task.Delay(TimeSpan.FromSeconds(pollingDelay));
                }
                LoggerService.LogError($"Token request failed with error: {errorData.Error}.", "", true);
                throw new InvalidOperationException($"Token request failed with error: {errorData.Error}.");
            }
            catch (Exception)
            {
                // A denied or expired device code is dropped, so the next call asks for a new one.
                DeviceAuthorizationResponse = null;
                // TokenResponse is left as it was; this method only runs while it is null.
                throw;
            }
        }

        /// <summary>
        /// Sends only the client id and returns the parsed reply after launching the browser. It
        /// does not wait for the user; the polling in RequestAccessTokenAsync covers that.
        /// </summary>
        private async Task<DeviceAuthorizationResponse> RequestDeviceAuthorizationAsync(HttpClient client)
        {
            try
            {
                var apiEndpoint = new Uri(Settings.GetIdentityEndpoint());
                var deviceAuthorizationEndpointUri = new Uri(apiEndpoint, DeviceAuthorization);
                var request = new HttpRequestMessage(HttpMethod.Post, deviceAuthorizationEndpointUri)
                {
                    Content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { ClientId, Settings.GetRoseClientId() }
                    })
                };

                var response = await client.SendAsync(request);
                // Throws HttpRequestException on a non-success status, which the catch logs and
                // rethrows.
                response.EnsureSuccessStatusCode();

                string content = await response.Content.ReadAsStringAsync();
                // DeviceCode and Interval from this reply drive the token polling that follows.
                DeviceAuthorizationResponse authResponse = JsonConvert.DeserializeObject<DeviceAuthorizationResponse>(content);

                // Opens the verification page in the default browser; UseShellExecute is required
                // for a URL to open through the shell on .NET 8. Mono's shell cannot open a URL on
                // Unix, so xdg-open opens it there.
                System.Diagnostics.Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                    ? new System.Diagnostics.ProcessStartInfo("xdg-open", authResponse.VerificationUriComplete) { UseShellExecute = false }
                    : new System.Diagnostics.ProcessStartInfo(authResponse.VerificationUriComplete) { UseShellExecute = true });

                return authResponse;
            }
            catch (Exception ex)
            {
                LoggerService.LogError($"Request device authorization failed with error: {ex.Message}.", "", true);
                throw;
            }
        }
    }
}
