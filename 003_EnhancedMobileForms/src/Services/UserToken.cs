/*
 * Plain data holder for identity, access and refresh tokens, their type and lifetime, plus a flag
 * marking the refresh token invalid.
 */
using Newtonsoft.Json;

namespace Enhanced.Mobile.Forms.Services
{
    public class UserToken
    {
        public string IdToken { get; set; }
        public string AccessToken { get; set; }
        public int ExpiresIn { get; set; }
        public string TokenType { get; set; }
        public string RefreshToken { get; set; }

        public bool RefreshTokenIsInvalid { get; set; }
    }
}
