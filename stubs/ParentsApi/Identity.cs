// Stand-in for the provider's identity gateway: an OAuth 2.0 authorization-code flow for the seeded
// parents. The authorize address serves a plain sign-in form (#logonIdentifier, #password); a
// right password redirects to the app's redirect_uri with code and state; the token endpoint
// exchanges a code or a refresh token; end-session ends a sign-in's refresh token (its access
// tokens run to their expiry) and revocation ends all its tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ParentsApi
{
    public sealed class Gateway
    {
        public const string BasePath = "/identity";

        private sealed class Code
        {
            public ParentRecord Parent;
            public string RedirectUri, Challenge, ChallengeMethod, Nonce;
            public DateTime Expires;
        }

        private sealed class Session
        {
            public string Id = NewToken();
            public ParentRecord Parent;
        }

        private readonly Store _store;
        private readonly TimeSpan _lifetime;
        private readonly Dictionary<string, Code> _codes = new Dictionary<string, Code>();
        private readonly Dictionary<string, (Session Session, DateTime Expires)> _accessTokens = new Dictionary<string, (Session, DateTime)>();
        private readonly Dictionary<string, Session> _refreshTokens = new Dictionary<string, Session>();

        public Gateway(Store store, TimeSpan lifetime)
        {
            _store = store;
            _lifetime = lifetime;
        }

        private static string NewToken() => WebEncoders.Base64UrlEncode(RandomNumberGenerator.GetBytes(32));

        private static string Html(string text) => WebUtility.HtmlEncode(text ?? string.Empty);

        /// <summary>The parent an API call's bearer token stands for, or null.</summary>
        public ParentRecord Authenticate(string authorization)
        {
            const string Bearer = "Bearer ";
            if (authorization == null || !authorization.StartsWith(Bearer, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            lock (_store.Gate)
            {
                return _accessTokens.TryGetValue(authorization.Substring(Bearer.Length).Trim(), out var token) && token.Expires > DateTime.UtcNow
                    ? token.Session.Parent
                    : null;
            }
        }

        public void Map(WebApplication app)
        {
            string Issuer(HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}{BasePath}";

            app.MapGet(BasePath + "/.well-known/openid-configuration", (HttpContext context) => Api.Json(new Dictionary<string, object>
            {
                ["issuer"] = Issuer(context),
                ["authorization_endpoint"] = Issuer(context) + "/connect/authorize",
                ["token_endpoint"] = Issuer(context) + "/connect/token",
                ["end_session_endpoint"] = Issuer(context) + "/connect/endsession",
                ["revocation_endpoint"] = Issuer(context) + "/connect/revocation",
                ["jwks_uri"] = Issuer(context) + "/.well-known/jwks",
                ["response_types_supported"] = new[] { "code" },
                ["grant_types_supported"] = new[] { "authorization_code", "refresh_token" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "none" },
                ["code_challenge_methods_supported"] = new[] { "plain", "S256" },
            }));

            // Publishes no keys, because the ID tokens issued here are unsigned (alg none),
            // whereas a real OpenID provider publishes the public keys that verify its signed ID
            // tokens.
            app.MapGet(BasePath + "/.well-known/jwks", () => Api.Json(new { keys = new object[0] }));

            app.MapGet(BasePath + "/connect/authorize", (HttpContext context) => Authorize(context, null, null));

            app.MapPost(BasePath + "/connect/authorize", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                return Authorize(context, form["logonIdentifier"].ToString().Trim(), form["password"].ToString());
            });

            app.MapGet(BasePath + "/terms", () => Results.Content(
                "<html><body><h1>Terms and conditions</h1><p>This sign-in page is a stand-in for the provider's.</p></body></html>", "text/html"));

            app.MapPost(BasePath + "/connect/token", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                lock (_store.Gate)
                {
                    return Token(context, form);
                }
            });

            app.MapMethods(BasePath + "/connect/endsession", new[] { "GET", "POST" }, async (HttpContext context) =>
            {
                var values = context.Request.HasFormContentType ? (IEnumerable<KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues>>)await context.Request.ReadFormAsync() : context.Request.Query;
                var parameters = values.ToDictionary(v => v.Key, v => v.Value.ToString());
                parameters.TryGetValue("id_token_hint", out var idToken);
                lock (_store.Gate)
                {
                    // The id_token_hint is only base64url-decoded for its sid. Its signature,
                    // issuer, audience and expiry are not checked, as they would be at a real
                    // provider. An unreadable or missing hint gives a null sid, so no session
                    // matches and nothing ends.
                    var sid = ReadIdToken(idToken)?["sid"]?.ToString();
                    EndSession(s => s.Id == sid, false);
                }

                // Any well-formed absolute post_logout_redirect_uri is followed. OpenID Connect
                // RP-Initiated Logout honours only a URI registered for the client.
                if (parameters.TryGetValue("post_logout_redirect_uri", out var redirect) && Uri.IsWellFormedUriString(redirect, UriKind.Absolute))
                {
                    return Results.Redirect(parameters.TryGetValue("state", out var state) ? QueryHelpers.AddQueryString(redirect, "state", state) : redirect);
                }

                return Results.Content("<html><body><p>You have signed out.</p></body></html>", "text/html");
            });

            app.MapPost(BasePath + "/connect/revocation", async (HttpContext context) =>
            {
                var token = (await context.Request.ReadFormAsync())["token"].ToString();
                lock (_store.Gate)
                {
                    var session = _refreshTokens.TryGetValue(token, out var s) ? s : _accessTokens.TryGetValue(token, out var a) ? a.Session : null;
                    EndSession(x => x == session);
                }

                return Results.Ok();
            });
        }

        private IResult Authorize(HttpContext context, string user, string password)
        {
            var query = context.Request.Query;
            var redirectUri = query["redirect_uri"].ToString();
            // Any well-formed absolute redirect_uri is accepted here, unlike OpenID Connect, where
            // redirect_uri must exactly match one of the client's pre-registered redirection URIs.
            // The token endpoint checks only that the same address comes back.
            if (query["client_id"] != _store.Seed.Client.Id || query["response_type"] != "code" || !Uri.IsWellFormedUriString(redirectUri, UriKind.Absolute))
            {
                return Results.Content("<html><body><p>The sign-in request is not valid (client_id, response_type=code and redirect_uri are needed).</p></body></html>",
                    "text/html", Encoding.UTF8, 400);
            }

            string error = null;
            if (user != null)
            {
                lock (_store.Gate)
                {
                    var parent = _store.Parent(user);
                    if (parent != null && parent.Seed.Password == password)
                    {
                        var code = NewToken();
                        _codes[code] = new Code
                        {
                            Parent = parent, RedirectUri = redirectUri, Challenge = query["code_challenge"], ChallengeMethod = query["code_challenge_method"],
                            Nonce = query["nonce"], Expires = DateTime.UtcNow.AddMinutes(5),
                        };
                        var callback = QueryHelpers.AddQueryString(redirectUri, "code", code);
                        return Results.Redirect(query.ContainsKey("state") ? QueryHelpers.AddQueryString(callback, "state", query["state"]) : callback);
                    }
                }

                error = "Your email address or password is incorrect.";
            }

            var action = Html(context.Request.Path + context.Request.QueryString);
            return Results.Content($@"<!DOCTYPE html>
<html><head><meta charset=""utf-8""><meta name=""viewport"" content=""width=device-width, initial-scale=1""><title>Sign in</title></head>
<body><h1>Sign in</h1>
<form id=""localAccountForm"" method=""post"" action=""{action}"">
{(error == null ? string.Empty : $@"<p class=""error"" id=""error"" role=""alert"">{Html(error)}</p>")}
<label for=""logonIdentifier"">Email address</label> <input type=""email"" id=""logonIdentifier"" name=""logonIdentifier"" value=""{Html(user)}"">
<label for=""password"">Password</label> <input type=""password"" id=""password"" name=""password"">
<button type=""submit"" id=""next"">Sign in</button>
</form>
<p><a id=""terms"" href=""{BasePath}/terms"">Terms and conditions</a></p>
</body></html>", "text/html", Encoding.UTF8);
        }

        private IResult Token(HttpContext context, IFormCollection form)
        {
            // The client authenticates with HTTP Basic (IdentityModel's default) or in the form.
            var (clientId, secret) = (form["client_id"].ToString(), form["client_secret"].ToString());
            var header = context.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(':', 2);
                (clientId, secret) = (WebUtility.UrlDecode(pair[0]), pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty);
            }

            if (clientId != _store.Seed.Client.Id || secret != _store.Seed.Client.Secret)
            {
                return Results.Json(new { error = "invalid_client" }, statusCode: 401);
            }

            Session session;
            string nonce = null, refreshToken;
            switch (form["grant_type"].ToString())
            {
                case "authorization_code":
                    if (!_codes.Remove(form["code"].ToString(), out var code) || code.Expires < DateTime.UtcNow || code.RedirectUri != form["redirect_uri"]
                        || !Verifies(code, form["code_verifier"]))
                    {
                        return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
                    }

                    session = new Session { Parent = code.Parent };
                    nonce = code.Nonce;
                    _refreshTokens[refreshToken = NewToken()] = session;
                    break;
                case "refresh_token":
                    refreshToken = form["refresh_token"].ToString();
                    if (!_refreshTokens.TryGetValue(refreshToken, out session))
                    {
                        return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
                    }

                    break;
                default:
                    return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
            }

            var accessToken = NewToken();
            _accessTokens[accessToken] = (session, DateTime.UtcNow.Add(_lifetime));
            context.Response.Headers.CacheControl = "no-store";
            return Api.Json(new Dictionary<string, object>
            {
                ["access_token"] = accessToken,
                ["token_type"] = "Bearer",
                ["expires_in"] = (int)_lifetime.TotalSeconds,
                ["refresh_token"] = refreshToken,
                ["id_token"] = IdToken(context, session, clientId, nonce),
                ["scope"] = "openid offline_access",
            });
        }

        private static bool Verifies(Code code, string verifier)
        {
            if (string.IsNullOrEmpty(code.Challenge))
            {
                return true;
            }

            return code.ChallengeMethod == "S256"
                ? WebEncoders.Base64UrlEncode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier ?? string.Empty))) == code.Challenge
                : verifier == code.Challenge;
        }

        /// <summary>An unsigned JWT (alg none) naming the parent; its sid identifies the sign-in at end-session.</summary>
        private string IdToken(HttpContext context, Session session, string clientId, string nonce)
        {
            var parent = session.Parent.Seed;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var claims = new Dictionary<string, object>
            {
                ["iss"] = $"{context.Request.Scheme}://{context.Request.Host}{BasePath}",
                ["sub"] = parent.User,
                ["aud"] = clientId,
                ["iat"] = now,
                ["exp"] = now + (long)_lifetime.TotalSeconds,
                ["sid"] = session.Id,
                ["email"] = parent.User,
                ["emails"] = new[] { parent.User },
                ["name"] = $"{parent.Given} {parent.Surname}",
                ["given_name"] = parent.Given,
                ["family_name"] = parent.Surname,
                ["enrol_access"] = _store.FamiliesOf(session.Parent).Any(),
            };
            if (nonce != null)
            {
                claims["nonce"] = nonce;
            }

            string Part(object value) => WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
            // The third segment is empty because alg is none. A real provider signs the ID token,
            // so clients that require a signature would reject this one.
            return Part(new { alg = "none", typ = "JWT" }) + "." + Part(claims) + ".";
        }

        private static JObject ReadIdToken(string idToken)
        {
            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(idToken.Split('.')[1])));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Ends the refresh tokens of the sessions named, and with accessTokens their access tokens
        /// too (end-session leaves those to run to their expiry, as real gateways do).
        /// </summary>
        private void EndSession(Func<Session, bool> which, bool accessTokens = true)
        {
            foreach (var token in _accessTokens.Where(t => accessTokens && which(t.Value.Session)).Select(t => t.Key).ToList())
            {
                _accessTokens.Remove(token);
            }

            foreach (var token in _refreshTokens.Where(t => which(t.Value)).Select(t => t.Key).ToList())
            {
                _refreshTokens.Remove(token);
            }
        }
    }
}
