/*
 * Encodes a payload dictionary as an HMAC-SHA256 signed JWT with the library's JSON.NET
 * serializer, and decodes such a token back to its JSON payload text; both sides must use the same
 * secret.
 */
using JWT;
using JWT.Algorithms;
using JWT.Serializers;
using System.Collections.Generic;

namespace Bralario.Infrastructure
{
    public class JWTHelper
    {
        public static string Encode(Dictionary<string,object> payload, string secret)
        {
            IJwtAlgorithm algorithm = new HMACSHA256Algorithm(); // symmetric
            IJsonSerializer serializer = new JsonNetSerializer();
            IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();

            IJwtEncoder encoder = new JwtEncoder(algorithm, serializer, urlEncoder);

            var json = encoder.Encode(payload, secret);

            return json;
        }

        public static string Decode(string payload, string secret)
        {
            IJsonSerializer serializer = new JsonNetSerializer();
            var provider = new UtcDateTimeProvider();
            IJwtValidator validator = new JwtValidator(serializer, provider);
            IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();
            IJwtAlgorithm algorithm = new HMACSHA256Algorithm(); // symmetric

            IJwtDecoder decoder = new JwtDecoder(serializer, validator, urlEncoder, algorithm);
            // With verify on, the signature is checked against the secret and the time claims
            // against the current UTC time, and a failed check throws instead of returning.
            var json = decoder.Decode(payload, secret, verify: true);

            return json;
        }
    }
}
