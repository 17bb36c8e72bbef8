/*
 * Newtonsoft.Json binds snake_case keys such as access_token and expires_in to these properties;
 * keys missing from the JSON leave the property null, or 0 for ExpiresIn.
 */
using Newtonsoft.Json;

namespace ShareXayDung.Models
{
    public class TokenAccessModel
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }
    }
}
